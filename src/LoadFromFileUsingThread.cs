using UnityEngine;
using System.IO;
using System.Threading;

/////////////////////////////////////////////////////////////////////////////
// A class for reading a file to memory on a separate thread from the 
// main game thread.
/////////////////////////////////////////////////////////////////////////////

internal class LoadFromFileUsingThread {
    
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
    private string filename;
    private int fileSize;
    
    // results
    public byte[] data;
       
    //////////////
	// CONTRUCTOR
    //////////////

    // creates the worker thread and starts load of file from disk
    
    public LoadFromFileUsingThread( string _filename, int _fileSize )
    {
        filename = _filename;
        fileSize = _fileSize;
        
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
            LM_ErrorManager.Error( "LM_DownloadManager", "in LoadFromFileUsingThread, new ThreadStart(DoJob) failed with exception " + exc.ToString() );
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
            // Once IsDone is true the worker has finished, so Join returns at once. Later calls
            // skip the Join because thread is cleared.
            thread.Join();
        }
        thread = null;
    }
    
    //////////////////////
	// PRIVATE MEMBERS
    //////////////////////

    // drives the main load process; sets the done flag when complete
    
    private void DoJob()
    {
        try
        {
            var fs = new FileStream( filename, FileMode.Open );
            var br = new BinaryReader( fs );
            // ReadBytes returns fewer bytes if the file is shorter than fileSize.
            data = br.ReadBytes( fileSize );
            br.Close();
            fs.Close();
        }
        catch
        {
            // data stays null on failure, but done is still set below, so callers must check data.
            LM_ErrorManager.Error( "LM_DownloadManager", "in LoadFromFileUsingThread, new FileStream(" + filename + ") failed" );
        }
        
        // data is written before done is set under the lock, so a caller that sees IsDone true
        // also sees data.
        lock ( varLock )
        {
            done = true;
        }
    }
}
