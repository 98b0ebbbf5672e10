using UnityEngine;
using System.IO;
using System.Threading;

/////////////////////////////////////////////////////////////////////////////
// A class for writing a file to disk on a separate thread from the 
// main game thread.
/////////////////////////////////////////////////////////////////////////////

internal class SaveToFileUsingThread {
    
    ///////////
	// MEMBERS
    ///////////

    // states
    private bool done;
    /// <summary>
    /// Guards done, which the worker sets and the main thread polls.
    /// </summary>
    private readonly object varLock;
    
    // jobyness output
    private ThreadStart job;
    private Thread thread;
    
    // input
    private byte[] data;
    private string filename;
       
    //////////////
	// CONTRUCTOR
    //////////////

    // creates the worker thread and starts save of file to disk
    
    public SaveToFileUsingThread( string _filename, byte[] _data )
    {
        filename = _filename;
        data = _data;
        
        done = false;
        
        varLock = new object();
        
        try
        {
            job = new ThreadStart( DoJob );
            thread = new Thread( job );
            thread.Start();
        }
        catch ( System.Exception exc )
        {
            LM_ErrorManager.Error( "LM_DownloadManager", "in SaveToFileUsingThread, new ThreadStart(DoJob) failed with exception " + exc.ToString() );
        }
    }

    ///////////////////
	// PUBLIC METHODS
    ///////////////////

    // allow external poll of progress state
    
    public bool IsDone()
    {
        var retVal = false;
        lock ( varLock )
        {
            retVal = done;
        }
        return( retVal );
    }

    // used to strip out and .Join() the threads.
    public void CleanUp()
    {
        if ( thread != null )
        {
            // Once IsDone is true this returns at once. Later calls skip the Join because thread
            // is cleared.
            thread.Join();
        }
        thread = null;
    }
    
    //////////////////////
	// PRIVATE MEMBERS
    //////////////////////

    // drives the main save process; sets the done flag when complete
    
    private void DoJob()
    {
        try
        {
            // Create truncates an existing file, so the old contents are lost even if the write
            // then fails.
            var fs = new FileStream( filename, FileMode.Create );
            var bw = new BinaryWriter( fs );
            bw.Write( data );
            bw.Close();
            fs.Close();
        }
        catch
        {
            // done is still set below, so IsDone cannot tell success from failure.
            LM_ErrorManager.Error( "LM_DownloadManager", "in SaveToFileUsingThread, new FileStream(" + filename + ") failed" );
        }
        
        // done is set only after the streams are closed, so a true IsDone means the write has
        // finished or failed.
        lock ( varLock )
        {
            done = true;
        }
    }
}
