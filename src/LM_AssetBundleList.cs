/// <summary>
/// Keeps a static registry of loaded Unity AssetBundles, one slot per enum value, each paired with
/// the name of a component type. Restart creates the empty slots, SetAssetBundleRef fills a slot
/// and DestroyAssetBundleRef unloads it. GetAssetBundleRef follows a stored bundle's main asset to
/// its child named DropBox. It fetches the component there by type name, and CastMonoType turns
/// that component into its DropBox0_Base. Every lookup returns null when a step fails, and all
/// steps after the empty-slot check log an error.
/// </summary>
internal class LM_AssetBundleList {
    // Constructors
    public LM_AssetBundleList() {
    }


    public enum AssetBundleEnum {
        PRESPLASH,
        SPLASH,
        GAME,
        GUI,
        DUNGEON_COMMON,
        CELL,
        DUNGEON1,
        DUNGEON2,
        DUNGEON3,
        DUNGEON4,
        DUNGEON5,
        MACHINE_COMMON,
        MACHINE1,
        MACHINE2,
        MACHINE3,
        MACHINE4,
        MACHINE5,
        LAVA_COMMON,
        LAVA1,
        LAVA2,
        LAVA3,
        LAVA4,
        LAVA5,
        RUINS_COMMON,
        RUINS1,
        RUINS2,
        RUINS3,
        RUINS4,
        RUINS5,
        DESERT_COMMON,
        DESERT1,
        DESERT2,
        DESERT3,
        DESERT4,
        DESERT5,
        ATLANTIS_COMMON,
        ATLANTIS1,
        ATLANTIS2,
        ATLANTIS3,
        ATLANTIS4,
        ATLANTIS5,
        SWAMP_COMMON,
        SWAMP1,
        SWAMP2,
        SWAMP3,
        SWAMP4,
        SWAMP5,
        TECH_COMMON,
        TECH1,
        TECH2,
        TECH3,
        TECH4,
        TECH5,
        SKEET_COMMON,
        SKEET1,
        SKEET2,
        SKEET3,
        SKEET4,
        SKEET5,
        ARENA_COMMON,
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
        /// <summary>
        /// LAST only gives the number of slots for the arrays; it does not name a bundle.
        /// </summary>
        LAST
    }


    /// <summary>
    /// These are parallel arrays indexed by the enum value, holding the bundle and the component
    /// type name for each slot.
    /// </summary>
    protected static UnityEngine.AssetBundle[] prefabList;
    protected static string[] monoTypeList;


    // Member Functions
    public static DropBox0_Base GetAssetBundleRef(AssetBundleEnum assetBundle) {
        // An empty slot returns null without logging anything.
        if (prefabList[(int)assetBundle] == null) {
            return null;
        }

        string monoType = monoTypeList[(int)assetBundle];
        if (monoType == null) {
            LM_ErrorManager.Error("LM_AssetBundleList", "mono type is null for "+assetBundle);
            return null;
        }

        // Only a direct child named DropBox of the main asset's transform is searched.
        UnityEngine.Transform t = (prefabList[(int)assetBundle].mainAsset as UnityEngine.GameObject).transform.FindChild("DropBox");
        if (t == null) {
            LM_ErrorManager.Error("LM_AssetBundleList", "mainAsset.transform == null for dropbox of "+assetBundle);
            return null;
        }

        // The component is looked up by its type name, so monoType must match the class name on
        // the DropBox object.
        UnityEngine.Component component = t.gameObject.GetComponent(monoType);
        if (component == null) {
            LM_ErrorManager.Error("LM_AssetBundleList", "DropBox0_Base component is null for "+assetBundle);
            return null;
        }

        return CastMonoType(component, monoType);
    }


    /// <summary>
    /// Both slots are overwritten, and an earlier bundle in the slot is not unloaded here.
    /// </summary>
    public static void SetAssetBundleRef(AssetBundleEnum assetBundle, string monoType, UnityEngine.AssetBundle prefab) {
        prefabList[(int)assetBundle] = prefab;
        monoTypeList[(int)assetBundle] = monoType;
    }


    public static void DestroyAssetBundleRef(AssetBundleEnum assetBundle) {
        if (prefabList[(int)assetBundle] == null) {
            return;
        }
        // Unload(true) also unloads objects loaded from the bundle. The type name stays in
        // monoTypeList, but GetAssetBundleRef returns null once the bundle slot is null.
        prefabList[(int)assetBundle].Unload(true);
        prefabList[(int)assetBundle] = null;
    }


    /// <summary>
    /// Must run before any other member, because the arrays are created only here; without it every
    /// index throws. Calling it again drops all stored references without unloading their bundles.
    /// </summary>
    public static void Restart() {
        prefabList = new UnityEngine.AssetBundle[(int)AssetBundleEnum.LAST];
        monoTypeList = new string[(int)AssetBundleEnum.LAST];
        for (int i = 0; i < prefabList.Length; ++i) {
            prefabList[i] = null;
            monoTypeList[i] = null;
        }
    }


    protected static DropBox0_Base CastMonoType(UnityEngine.Component component, string monoType) {
        // Maps each listed type name to its class and returns that component's dropBox.
        if (monoType == "DropBox1_Presplash_Mono") {
            return (component as DropBox1_Presplash_Mono).dropBox;
        }
        if (monoType == "DropBox1_Splash_Mono") {
            return (component as DropBox1_Splash_Mono).dropBox;
        }
        if (monoType == "DropBox1_Game_Mono") {
            return (component as DropBox1_Game_Mono).dropBox;
        }
        if (monoType == "DropBox1_GUI_Mono") {
            return (component as DropBox1_GUI_Mono).dropBox;
        }
        if (monoType == "DropBox2_Dungeon_Common_Mono") {
            return (component as DropBox2_Dungeon_Common_Mono).dropBox;
        }
        if (monoType == "DropBox2_Cell_Mono") {
            return (component as DropBox2_Cell_Mono).dropBox;
        }
        if (monoType == "DropBox2_Dungeon1_Mono") {
            return (component as DropBox2_Dungeon1_Mono).dropBox;
        }
        if (monoType == "DropBox2_Dungeon2_Mono") {
            return (component as DropBox2_Dungeon2_Mono).dropBox;
        }
        if (monoType == "DropBox2_Dungeon3_Mono") {
            return (component as DropBox2_Dungeon3_Mono).dropBox;
        }
        if (monoType == "DropBox2_Dungeon4_Mono") {
            return (component as DropBox2_Dungeon4_Mono).dropBox;
        }
        if (monoType == "DropBox2_Dungeon5_Mono") {
            return (component as DropBox2_Dungeon5_Mono).dropBox;
        }
        if (monoType == "DropBox3_Lobby_Mono") {
            return (component as DropBox3_Lobby_Mono).dropBox;
        }
        if (monoType == "DropBox3_WhackAMole_Mono") {
            return (component as DropBox3_WhackAMole_Mono).dropBox;
        }
        if (monoType == "DropBox3_DigDug_Mono") {
            return (component as DropBox3_DigDug_Mono).dropBox;
        }
        if (monoType == "DropBox3_Stomach_Mono") {
            return (component as DropBox3_Stomach_Mono).dropBox;
        }
        if (monoType == "DropBox3_DodgeBall_Mono") {
            return (component as DropBox3_DodgeBall_Mono).dropBox;
        }
        if (monoType == "DropBox3_Tron_Mono") {
            return (component as DropBox3_Tron_Mono).dropBox;
        }
        if (monoType == "DropBox3_Lab_Mono") {
            return (component as DropBox3_Lab_Mono).dropBox;
        }
        if (monoType == "DropBox3_Recycler_Mono") {
            return (component as DropBox3_Recycler_Mono).dropBox;
        }
        if (monoType == "DropBox3_EndGame_Mono") {
            return (component as DropBox3_EndGame_Mono).dropBox;
        }
        
        // Names not listed above give null, and GetAssetBundleRef passes that null on without
        // logging.
        return null;
    }
}
