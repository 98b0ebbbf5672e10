/*
 * Fetches an asset bundle into a local cache file, checks that file against a length and MD5
 * trailer in its last 29 bytes, then loads the bundle and instantiates its main asset. DoFrame is
 * a state machine meant to be called every frame; each call does at most one step, and steps are
 * spaced at least 0.1 seconds apart. Its return value reports progress: 0 while a server download
 * runs, 1 while local work goes on, 2 when the object is ready, and 3 or more for an error. A code
 * of 2 or more stays latched until Restart. The file read runs on a LoadFromFileUsingThread worker
 * that DoFrame polls, and a cached file that fails the hash check is downloaded again once.
 */
using UnityEngine;

using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System;
using System.Diagnostics;

using Object = UnityEngine.Object;

internal class LM_DownloadableAsset {

    ///////////
	// MEMBERS
    ///////////

    // non-MSF

    protected string serverSideAssetCacheURL;
    protected string clientSideAssetCacheURL;
    protected string clientSideAssetCacheFilename;
    /// <summary>
    /// Index of the next DoFrame step, 0 through 11; success leaves it at 12.
    /// </summary>
    protected int state;
    /// <summary>
    /// Time.time of the last step; DoFrame does no work until 0.1 seconds have passed since this.
    /// </summary>
    protected float startTime;
    protected bool doFrameCalledThisGame;
    /// <summary>
    /// Value DoFrame returns; see _DoFrame for what each code means.
    /// </summary>
    protected int frameRetVal;
    protected LM_DownloadManagerMethod method;

    // MSF

    protected WWW www;
    /// <summary>
    /// Set once a server download has started, either because no cache file existed or after a hash
    /// mismatch; a second mismatch while it is set ends with error 8.
    /// </summary>
    protected bool startedFreshDownload;
    /// <summary>
    /// Byte length of the cache file, or 0 when the file does not exist; state 1 treats 0 as the
    /// signal to download.
    /// </summary>
    protected int fileSize;
    /// <summary>
    /// Big-endian 32-bit value read from the file's last 4 bytes, which must equal fileSize minus
    /// 29.
    /// </summary>
    protected int storedFileLength;
    /// <summary>
    /// Whole file contents from the worker thread, kept only from state 6 to state 8.
    /// </summary>
    protected byte[] buffer;
    /// <summary>
    /// Base64 text of the MD5 of the payload; 16 hash bytes encode to 24 characters, the width of
    /// the stored hash.
    /// </summary>
    protected string computedMD5Hash;
    protected bool hashesEqual;
    protected AssetBundle assetBundle;
    /// <summary>
    /// Instance of the bundle's main asset; it leaves this class through _RetrieveObject, or is
    /// destroyed by _RetrieveObjectList.
    /// </summary>
    protected Object obj;
    protected Object[] objList;
    protected SaveToFileUsingThread saveToFileUsingThread;
    protected LoadFromFileUsingThread loadFromFileUsingThread;

    //////////////
	// CONTRUCTOR
    //////////////

    public LM_DownloadableAsset( string _serverSideAssetCacheURL, string _clientSideAssetCacheURL, string _clientSideAssetCacheFilename )
    {
        _LM_DownloadableAsset( _serverSideAssetCacheURL, _clientSideAssetCacheURL, _clientSideAssetCacheFilename );
    }
    
    ///////////////////
	// PUBLIC METHODS
    ///////////////////

    public void Restart()
    {
        // Starts the pipeline again from state 0 and drops any loaded object references.
        InitMembers();
    }
    
    public int DoFrame()
    {
        return _DoFrame();
    }

    public Object RetrieveObject()
    {
        return _RetrieveObject();
    }

    public Object[] RetrieveObjectList()
    {
        return _RetrieveObjectList();
    }

    public bool HasDoFrameBeenCalledThisGame()
    {
        return( doFrameCalledThisGame );
    }

    ///////////////////////
	// PROTECTED METHODS
    ///////////////////////

    // non-MSF

    // call this from the constructor

    protected void _LM_DownloadableAsset( string _serverSideAssetCacheURL, string _clientSideAssetCacheURL, string _clientSideAssetCacheFilename )
    {
        serverSideAssetCacheURL = _serverSideAssetCacheURL;
        clientSideAssetCacheURL = _clientSideAssetCacheURL;
        clientSideAssetCacheFilename = _clientSideAssetCacheFilename;
        
        InitMembers();
        
        // Cleared only here and not in InitMembers, so Restart keeps this flag.
        doFrameCalledThisGame = false;
    }
    
    // call this from the constructor and Restart()
    
    protected void InitMembers()
    {
        state = 0;
        // Starts the 0.1 second spacing, so the first DoFrame that does work comes at least 0.1
        // seconds after construction or Restart.
        startTime = Time.time;
        frameRetVal = 1;
        method = null;
        
        // MSF

        www = null;
        startedFreshDownload = false;
        fileSize = 0;
        storedFileLength = 0;
        buffer = null;
        computedMD5Hash = "";
        hashesEqual = false;
        assetBundle = null;
        obj = null;
        objList = null;
        saveToFileUsingThread = null;
        loadFromFileUsingThread = null;
    }

    protected int _DoFrame()
    {
        doFrameCalledThisGame = true;
        
        // Codes 2 and up are final: success or an error is returned unchanged on every call until
        // Restart.
        if ( frameRetVal >= 2 )
        {
            return( frameRetVal );
        }

        // Spacing between steps: at 60 frames per second, roughly every sixth call does work.
        if ( ( Time.time - startTime ) < 0.1f )
        {
            return( frameRetVal );
        }

        if ( state == 0 )
        {
            frameRetVal = 1;
            
            // MSF

            GetFileSize();

            state++;
            startTime = Time.time;
            return( frameRetVal );
        }
        else if ( state == 1 ) // initiate download if need be
        {
            // An existing cache file skips the download and goes straight to checking it; a size
            // of 0 means either no file or a re-download forced by state 9.
            if ( fileSize > 0 )
            {
                state = 3;
            }
            else
            {
                method = new LM_DownloadManagerMethod_WWW( serverSideAssetCacheURL, clientSideAssetCacheFilename );
                
                // MSF

                startedFreshDownload = true;
                // 0 tells the caller that a server download is in progress.
                frameRetVal = 0;
                LM_ErrorManager.Info( "LM_DownloadManager", "asset download initiated: " + serverSideAssetCacheURL );
                state++;
            }
            
            startTime = Time.time;
            return( frameRetVal );
        }
        else if ( state == 2 ) // wait for download to complete
        {
            // non-MSF
        
            int retVal = method.DoFrame();
            
            // MSF
            
            if ( retVal >= 3 )
            {
                // Error codes from the download method are passed through unchanged and then stay
                // latched.
                LM_ErrorManager.Error( "LM_DownloadManager", "LM_DownloadableAsset error for : " + serverSideAssetCacheURL );
                frameRetVal = retVal;
                return( frameRetVal );
            }
            
            // 2 from the method means the download finished; the method is dropped and checking
            // begins.
            if ( retVal == 2 )
            {
                method = null;
                frameRetVal = 1;
                state++;
            }
            startTime = Time.time;
            return( frameRetVal );
        }
        else if ( state == 3 ) // get file size
        {
            // MSF

            frameRetVal = 1;
            // Size is measured again because the download may have just written the file.
            GetFileSize();
            state++;

            startTime = Time.time;
            return( frameRetVal );
        }
        else if ( state == 4 ) // compare stored length with actual length.
        {
            frameRetVal = 1;
            GetStoredFileLength();
            // Trailer layout: the last 4 bytes hold the payload length, the 24 bytes before them
            // hold the stored hash, and the byte at fileSize - 29 belongs to neither. For example,
            // a 1029-byte file must store 1000, and the hash covers bytes 0 to 999.
            if ( storedFileLength != ( fileSize - 29  ) )
            {
                LM_ErrorManager.Error( "LM_DownloadManager", "storedFileLength != fileSize - 29 for : " + clientSideAssetCacheFilename );
                // A length mismatch ends with an error here; it does not trigger a re-download.
                frameRetVal = 6;
            }
            else
            {
                state++;
            }
            startTime = Time.time;
            return( frameRetVal );
        }
        
        // actually load the file in its entirety and save it into a byte array named buffer
        
        else if ( state == 5 ) // start loading the file on a worker thread
        {
            // Refuses to start a read of a non-positive length, returning error 7.
            if ( fileSize <= 0 )
            {
                LM_ErrorManager.Error( "LM_DownloadManager", "fileSize <= 0 for : " + clientSideAssetCacheFilename );
                frameRetVal = 7;
            }
            else
            {
                // Reads fileSize bytes on a worker thread so frames keep running; state 6 polls
                // the worker.
                loadFromFileUsingThread = new LoadFromFileUsingThread( clientSideAssetCacheFilename, fileSize );
                state++;
            }
            startTime = Time.time;
            return( frameRetVal );
        }
        else if ( state == 6 ) // wait for load job to complete
        {
            if ( loadFromFileUsingThread.IsDone() )
            {
                // Joins the finished thread before its data is taken.
                loadFromFileUsingThread.CleanUp();
                buffer = loadFromFileUsingThread.data;
                loadFromFileUsingThread = null;
                state++;
            }
            startTime = Time.time;
            return( frameRetVal );
        }
        else if ( state == 7 ) // generate md5 for entire file minus md5 file at end
        {
            // The hash covers only the payload before the 29-byte trailer.
            ComputeMD5();
            state++;

            startTime = Time.time;
            return( frameRetVal );
        }
        else if ( state == 8 ) // compare hashes
        {
            CompareComputedHashToStoredHash();
            
            // Releases the file contents once both hashes have been read.
            buffer = null;
            
            state++;
            
            startTime = Time.time;
            return( frameRetVal );
        }
        else if ( state == 9 ) // based on hash compare, do appropriate thing
        {
            // On a mismatch, a cached file gets one fresh download; a mismatch right after a
            // download is final.
            if ( !hashesEqual )
            {
                if ( startedFreshDownload )
                {
                    // MSF
                    
                    LM_ErrorManager.Error( "LM_DownloadManager", "tried twice to download " + serverSideAssetCacheURL );
                    frameRetVal = 8;
                }
                else
                {
                    startedFreshDownload = true;
                    // A size of zero makes state 1 take the download branch.
                    fileSize = 0;
                    state = 1;
                    LM_ErrorManager.Warning( "LM_DownloadManager", "asset re-download initiated: " + serverSideAssetCacheURL );
                }
            }
            else
            {
                // Loads the bundle through WWW from clientSideAssetCacheURL; state 10 waits for
                // the request to finish.
                www = new WWW( clientSideAssetCacheURL );
                if ( www == null )
                {  
                    LM_ErrorManager.FatalError( "LM_DownloadManager", "in LM_DownloadableAsset, www == null for " + clientSideAssetCacheURL );
                }
                state++;
            }
            startTime = Time.time;
            return( frameRetVal );
        }
        
        // load asset bundle and save result
        
        else if ( state == 10 ) // wait for the local load to complete
        {
            // A finished request with an error ends with code 9; an unfinished request just waits
            // for another step.
            if ( www.isDone && www.error != null )
            {
                LM_ErrorManager.Error( "LM_DownloadManager", "in LM_DownloadableAsset, www != null && www.isDone && www.error != null for " + clientSideAssetCacheURL );
                frameRetVal = 9;
            }
            else if ( www.isDone )
            {
                assetBundle = www.assetBundle;

                state++;
            }
            startTime = Time.time;
            return( frameRetVal );
        }
        else if ( state == 11 )
        {
            if ( assetBundle != null )
            {
                // Instantiates a copy of the main asset and loads all bundle objects;
                // Unload(false) then frees the bundle but keeps the loaded objects alive.
                obj = Object.Instantiate( assetBundle.mainAsset );
                objList = assetBundle.LoadAll();
                assetBundle.Unload( false );
                // 2 signals that the object and the list are ready to retrieve.
                frameRetVal = 2;
                state++;
                
                // MSF
                
                LM_ErrorManager.Info( "LM_DownloadManager", "asset loaded: " + clientSideAssetCacheFilename );
            }
            else
            {
                LM_ErrorManager.Error( "LM_DownloadManager", "in LM_DownloadableAsset, assetBundle == null || assetBundle.mainAsset == null for " + clientSideAssetCacheURL );
                frameRetVal = 10;
            }
            
            assetBundle = null;
            
            startTime = Time.time;
            return( frameRetVal );
        }

        startTime = Time.time;
        return( frameRetVal );
    }
    
    // MSF

    protected void GetFileSize()
    {
        // Reset first so that a missing or unreadable file reports 0, which state 1 treats as
        // needing a download.
        fileSize = 0;
        if ( File.Exists( clientSideAssetCacheFilename ) )
        {
            try
            {
                FileInfo fileInfo = new FileInfo( clientSideAssetCacheFilename );
                fileSize = ( int )fileInfo.Length;
            }
            catch
            {
                LM_ErrorManager.Error( "LM_DownloadManager", "in LM_DownloadableAsset, new FileInfo(" + clientSideAssetCacheFilename + ") failed" );
            
            }
        }
    }

    protected void GetStoredFileLength()
    {
        try
        {
            var fs = new FileStream( clientSideAssetCacheFilename, FileMode.Open );
            var br = new BinaryReader( fs );
            // Reads the last 4 bytes, using the fileSize measured in state 3.
            br.BaseStream.Seek( fileSize - 4, System.IO.SeekOrigin.Begin );
            var byteStream = br.ReadBytes( 4 );
            br.Close();
            fs.Close();
            
            // Assembles the bytes big-endian: 00 00 03 E8 gives 1000.
            storedFileLength = ( ( ( int )byteStream[ 0 ] ) << 24 );
            storedFileLength += ( ( ( int )byteStream[ 1 ] ) << 16 );
            storedFileLength += ( ( ( int )byteStream[ 2 ] ) << 8 );
            storedFileLength += ( ( ( int )byteStream[ 3 ] ) << 0 );
        }
        catch ( System.Exception exc )
        {
            // On failure storedFileLength keeps its previous value, 0 after InitMembers, and state
            // 4 compares that value.
            LM_ErrorManager.Error( "LM_DownloadManager", "in GetStoredFileLength, new FileStream(" + clientSideAssetCacheFilename + ") failed - " + exc.ToString() );
        }
    }

    protected void ComputeMD5()
    {
        // With no buffer, or one shorter than the trailer, computedMD5Hash stays as InitMembers
        // left it.
        if ( buffer == null )
        {
            return;
        }
        if ( buffer.Length < 29 )
        {
            return;
        }
        try
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // Hashes bytes 0 through fileSize - 30, using fileSize rather than buffer.Length as
            // the bound.
            computedMD5Hash = Convert.ToBase64String( md5.ComputeHash( buffer, 0, fileSize - 29 ) );
        }
        catch
        {
            LM_ErrorManager.Error( "LM_DownloadManager", "in LM_DownloadableAsset, md5.ComputeHash() failed" );
        }
    }

    protected void CompareComputedHashToStoredHash()
    {
        var enc = new ASCIIEncoding();
        // Reads the 24 ASCII characters at fileSize - 28, just before the 4-byte length, as the
        // stored Base64 hash.
        var storedMD5Hash = enc.GetString( buffer, fileSize - 28, 24 );

        hashesEqual = false;
        if ( computedMD5Hash == storedMD5Hash )
        {
            hashesEqual = true;
        }
    }

    // MSF
    
    protected Object _RetrieveObject()
    {
        // Hands the instance to the caller and drops both references, so a later
        // RetrieveObjectList returns null.
        Object retVal = obj;
        obj = null;
        objList = null;
        
        return( retVal );
    }

    // MSF
    
    protected Object[] _RetrieveObjectList()
    {
        // Returns the loaded list and destroys the instance made in state 11, because only the
        // list is handed out here.
        Object[] retVal = objList;
        objList = null;

        Object.Destroy( obj );   // remember object that is part of assetBundle which is unloaded just above needs to be destroyed since we loaded it.
        obj = null;
        
        return( retVal );
    }

    protected void ChmodFile( string file )
    {
        if ( Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor )
        {
            var escapedFile = ( file ?? "" ).Replace( "\\", "\\\\" ).Replace( "\"", "\\\"" );
            System.Diagnostics.Process.Start( "chmod", " 666 \"" + escapedFile + "\"" );
        }
    }
}
