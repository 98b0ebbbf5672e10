/*
 * Loads DUNGEON_TEXTURES and then CELL into LM_AssetList through one AssetRequestMonitor, polled
 * by DoFrame with the same 1, 0 and -1 results as the core manifest. When the texture bundle
 * finishes, its objects are cloned into the scene and the CELL load starts in that same call, so
 * the caller sees 1 until CELL is stored.
 */
using UnityEngine;

class L2_Cell_Manifest
{
   protected AssetRequestMonitor          monitor;
   protected LM_AssetList.AssetsEnum      currAsset;

   
   public L2_Cell_Manifest ()
   {
      _L2_Cell_Manifest ();
   }

   public int DoFrame ()
   {
      return (_DoFrame ());
   }


   // protected functions

   protected void _L2_Cell_Manifest ()
   {
      monitor = null;
      currAsset = LM_AssetList.AssetsEnum.CELL; 
   }

   protected bool InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum asset)
   {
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

      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.DUNGEON_TEXTURES);

      InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.CELL);

      if (monitor != null)
      {
         int retVal = monitor.DoFrame ();
       
         if (retVal == AssetRequestMonitor.CODE_POSSIBLE_ERROR)
         {
            LM_ErrorManager.FatalError ("L2_Cell_Manifest", "error downloading " + currAsset);
            return (-1);
         }
         else if (retVal == AssetRequestMonitor.CODE_COMPLETED)
         {
            // The texture bundle's objects are also instantiated as scene copies.
            if (currAsset == LM_AssetList.AssetsEnum.DUNGEON_TEXTURES)
            {
               Object[]  objList;

               objList = monitor.objList;
               if (objList != null)
               {
                  // Null entries are skipped; the copies Instantiate returns are neither kept nor
                  // recorded in the asset list.
                  for (int i = 0; i < objList.Length; i++)
                  {
                     if (objList[i] != null)
                     {
                        // create a copy of it
                        GameObject.Instantiate (objList[i]);
                     }
                  }
               }
            }
            LM_AssetList.SetAssetRef (currAsset, monitor.obj);
            monitor = null;
            // Starting CELL here keeps the result at 1 across the handoff; after CELL itself
            // completes, this call finds its slot filled and starts nothing.
            InitiateAssetMemoryLoad (LM_AssetList.AssetsEnum.CELL);
         }
      }

      //////////////////////////////////////////////////////////

      if (monitor != null)
      {
         return (1);
      }

      return (0);
   }
};
