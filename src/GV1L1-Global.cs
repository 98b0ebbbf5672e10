/*
 * Loads a fixed set of core assets into LM_AssetList one at a time, driven by repeated DoFrame
 * calls. Each call walks the list in order, starts a load for the first asset whose slot is still
 * null, then polls the single AssetRequestMonitor and stores its object on completion. It returns
 * 1 while a load is in flight, 0 when none is, and -1 after reporting an error through
 * LM_ErrorManager. LM_AssetList.Restart must run first, since GetAssetRef indexes the array it
 * allocates. L1_GetPutGameSession builds an L1_GameSession at construction, and its frame methods
 * return 1.
 */
using UnityEngine;

class L1_CoreManifest
{
   /// <summary>
   /// Non-null exactly while one asset load is in flight; it acts as the lock that keeps loads
   /// sequential.
   /// </summary>
   protected AssetRequestMonitor          monitor;
   /// <summary>
   /// Asset the monitor is fetching; it chooses the slot that is filled and names the asset in the
   /// error message.
   /// </summary>
   protected LM_AssetList.AssetsEnum      currAsset;


   public L1_CoreManifest ()
   {
      _L1_CoreManifest ();
   }

   public int DoFrame ()
   {
      return (_DoFrame ());
   }


   // protected functions

   protected void _L1_CoreManifest ()
   {
      monitor = null;
      currAsset = LM_AssetList.AssetsEnum.PRESPLASH1; 
   }

   protected bool InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum asset)
   {
      // Starts nothing when a load is already running or the slot is filled, so the repeated calls
      // made every frame do nothing once an asset is present.
      if (monitor == null &&
          LM_AssetList.GetAssetRef (asset) == null)
      {
         currAsset = asset;
         monitor = new AssetRequestMonitor (currAsset);
         return (true);
      }

      return (false);
   }

   protected int _DoFrame ()
   {
      // all assets loaded here, one at a time: once a load has started,
      // the remaining calls do nothing until it has completed

      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.FONT_ARIALNB16);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.FONT_ARIALNB16_WIDTHS);

      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.PRESPLASH1);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.PRESPLASH2);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.PRESPLASH3a);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.PRESPLASH3b);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.POSTSPLASH1);

      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.MUSIC_SHELL);

      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.FONT_TA_FULL);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.FONT_TA_FULL_WIDTHS);

      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.FONT_TA_HALF);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.FONT_TA_HALF_WIDTHS);

      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.FONT_COMICSANSB12);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.FONT_COMICSANSB12_WIDTHS);

      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.FONT_ARIALNB24);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.FONT_ARIALNB24_WIDTHS);

      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.FONT_ARIALNB32);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.FONT_ARIALNB32_WIDTHS);

      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.FONT_ARIALNB48);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.FONT_ARIALNB48_WIDTHS);

      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.AUDIO_SCRATCH_BREATHE);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.AUDIO_SCRATCH_JUMP_GRUNT);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.AUDIO_SCRATCH_JUMP_LAND_CONCRETE);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.AUDIO_SCRATCH_JUMP_LAND_METAL);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.AUDIO_SCRATCH_RUN_LEFT_CONCRETE);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.AUDIO_SCRATCH_RUN_LEFT_GRAVEL);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.AUDIO_SCRATCH_RUN_LEFT_METAL);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.AUDIO_SCRATCH_RUN_RIGHT_CONCRETE);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.AUDIO_SCRATCH_RUN_RIGHT_GRAVEL);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.AUDIO_SCRATCH_RUN_RIGHT_METAL);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.AUDIO_SCRATCH_SCRATCHING);
      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.AUDIO_SCRATCH_OUCH);

      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.POSTSPLASH1);

      if (monitor != null)
      {
         int retVal = monitor.DoFrame ();
       
         // After an error the monitor is kept, so a further call polls the same request again
         // rather than moving on.
         if (retVal == AssetRequestMonitor.CODE_POSSIBLE_ERROR)
         {
            LM_ErrorManager.FatalError ("L1_CoreManifest", "error downloading " + currAsset);
            return (-1);
         }
         else if (retVal == AssetRequestMonitor.CODE_COMPLETED)
         {
            // If the completed object is null, the slot stays empty and the same asset is
            // requested again on the next call.
            LM_AssetList.SetAssetRef (currAsset, monitor.obj);
            monitor = null;
         }
      }

      //////////////////////////////////////////////////////////

      if (monitor != null)
      {
         return (1);
      }

      // 0 also comes back on the frame a load completes, even while later assets are unloaded; the
      // next call starts the next one. Example: when MUSIC_SHELL completes this returns 0, and the
      // following call begins FONT_TA_FULL.
      return (0);
   }
};

//############################################################################

class L1_GetPutGameSession
{
   protected L1_GameSession         gameSession;

   public L1_GetPutGameSession ()
   {
      _L1_GetPutGameSession ();
   }

   public int DoFrame_GetSession ()
   {
      return (_DoFrame_GetSession ());
   }

   public L1_GameSession GetGameSession ()
   {
      return (gameSession);
   }

   public int DoFrame_PutSession ()
   {
      return (_DoFrame_PutSession ());
   }


   // protected methods

   protected void _L1_GetPutGameSession ()
   {      
      // Created once here; GetGameSession returns this instance, and nothing shown replaces it.
      gameSession = new L1_GameSession ();
   }

   protected int _DoFrame_GetSession ()
   {
      // Returns 1 at once; no session is fetched.
      return (1);
   }

   protected int _DoFrame_PutSession ()
   {
      return (1);
   }
};
