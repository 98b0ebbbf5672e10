/*
 * Keeps a static table of loaded asset objects indexed by AssetsEnum, with each enum name also
 * giving that asset's bundle file name. The manifests read a slot to decide whether to load and
 * write it when a load completes; DestroyAssetRef clears a slot so that the next manifest pass
 * loads it again. Restart must run before any other member, because the array is null until then.
 */
using UnityEngine;

class LM_AssetList
{
   // NOTE: the enum specifies the physical asset list number
   public enum AssetsEnum
   {     
      NONE = 0,
      SCRATCH,      
      PRESPLASH1,
      PRESPLASH2,
      PRESPLASH3a,
      PRESPLASH3b,
      POSTSPLASH1,
      FONT_TA_FULL,
      FONT_TA_HALF,
      FONT_COMICSANSB12,
      FONT_ARIALNB16,
      FONT_ARIALNB24,
      FONT_ARIALNB32,
      FONT_ARIALNB48,
      FONT_TA_FULL_WIDTHS,
      FONT_TA_HALF_WIDTHS,
      FONT_COMICSANSB12_WIDTHS,
      FONT_ARIALNB16_WIDTHS,
      FONT_ARIALNB24_WIDTHS,
      FONT_ARIALNB32_WIDTHS,
      FONT_ARIALNB48_WIDTHS,
      CELL,
      DUNGEON1,
      DUNGEON2,
      DUNGEON3,
      DUNGEON4,
      DUNGEON5,
      MACHINE1,
      MACHINE2,
      MACHINE3,
      MACHINE4,
      MACHINE5,
      LAVA1,
      LAVA2,
      LAVA3,
      LAVA4,
      LAVA5,
      RUINS1,
      RUINS2,
      RUINS3,
      RUINS4,
      RUINS5,
      DESERT1,
      DESERT2,
      DESERT3,
      DESERT4,
      DESERT5,
      ATLANTIS1,
      ATLANTIS2,
      ATLANTIS3,
      ATLANTIS4,
      ATLANTIS5,
      SWAMP1,
      SWAMP2,
      SWAMP3,
      SWAMP4,
      SWAMP5,
      TECH1,
      TECH2,
      TECH3,
      TECH4,
      TECH5,
      SKEET1,
      SKEET2,
      SKEET3,
      SKEET4,
      SKEET5,
      ARENA1,
      ARENA2,
      ARENA3,
      ARENA4,
      ARENA5,
      LOBBY,
      WHACKAMOLE,
      DIGDUG,
      STOMACH,
      DODGEBALL,
      TRON,
      LAB,
      RECYCLER,
      ENDGAME,
      SCRATCH_TEXTURE,
      DUNGEON_TEXTURES,
      MUSIC_SHELL,
      AUDIO_SCRATCH_BREATHE,
      AUDIO_SCRATCH_JUMP_GRUNT,
      AUDIO_SCRATCH_JUMP_LAND_CONCRETE,
      AUDIO_SCRATCH_JUMP_LAND_METAL,
      AUDIO_SCRATCH_RUN_LEFT_CONCRETE,
      AUDIO_SCRATCH_RUN_LEFT_GRAVEL,
      AUDIO_SCRATCH_RUN_LEFT_METAL,
      AUDIO_SCRATCH_RUN_RIGHT_CONCRETE,
      AUDIO_SCRATCH_RUN_RIGHT_GRAVEL,
      AUDIO_SCRATCH_RUN_RIGHT_METAL,
      AUDIO_SCRATCH_SCRATCHING,
      AUDIO_SCRATCH_OUCH,
      /// <summary>
      /// LAST sizes the table in Restart, so it must stay the final member; inserting a member
      /// earlier shifts every later index.
      /// </summary>
      LAST
   };

   protected static Object[]       objList;

   public static string GetAssetFilename (AssetsEnum asset)
   {
      string  fileName;

      // Uses the enum name, so DUNGEON1 becomes DUNGEON1_V1.assetbundle; renaming a member renames
      // its file.
      fileName = asset + "_V1.assetbundle";

      switch (asset)
      {
         // LOBBY is the only member whose file name is not derived from its enum name.
         case AssetsEnum.LOBBY:
            fileName = "LobbyTexture_V1.assetbundle";
            break;
      }

      return (fileName);
   }

   public static Object GetAssetRef (AssetsEnum asset)
   {
      return (objList [(int) asset]);
   }

   public static void SetAssetRef (AssetsEnum asset, Object obj)
   {
      objList [(int) asset] = obj;
   }

   public static void DestroyAssetRef (AssetsEnum asset)
   {
      // Object.Destroy accepts any Unity object; the slot is then nulled so GetAssetRef reports
      // the asset as not loaded.
      GameObject.Destroy (objList [(int) asset]);
      objList [(int) asset] = null;
   }

   public static void Restart ()
   {
      // Replaces the whole table; earlier references are dropped without being destroyed here.
      objList = new Object [(int) AssetsEnum.LAST ];

      for (int i = 0; i < objList.Length; i++)
      {
         objList [i] = null;
      }
   }
};

//############################################################################


class LM_DownloadManagerMethod
{
   public LM_DownloadManagerMethod ()
   {
   }
   
   /// <summary>
   /// Default does no work and returns 0.
   /// </summary>
   virtual public int DoFrame ()
   {
      return (0);
   }
};
