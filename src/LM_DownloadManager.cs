using UnityEngine;
using System.Collections;

/// <summary>
/// Loads asset bundles one at a time and registers each in LM_AssetBundleList under the type name
/// of its DropBox component. At the start it loads the bundles that the start itself waits for
/// (PRESPLASH, SPLASH and GAME) by itself; a caller's request waits until these are done.
///
/// A bundle NAME is fetched by LM_DownloadableAsset from the asset server, into the cache file
/// Application.dataPath/AssetCache/NAME.assetbundle. The asset server is the URL of a folder,
/// taken from the environment variable TA_ASSET_SERVER; without it, the folder
/// Application.dataPath/AssetBundles that ships with the program.
///
/// GetRequestStatus: 0 no request, 1 waiting or loading, 2 loaded (it goes back to 0 once it has
/// been reported), 3 and above the failure code of LM_DownloadableAsset.
/// </summary>
internal class LM_DownloadManager
{
	protected static int status;
	protected static bool callerRequest;
	protected static bool requestWaiting;
	protected static LM_AssetBundleList.AssetBundleEnum requestedBundle;
	protected static LM_AssetBundleList.AssetBundleEnum bundle;
	protected static LM_DownloadableAsset asset;
	protected static WWW www;
	protected static ArrayList startBundles;

	public static void Restart()
	{
		LM_AssetBundleList.Restart();
		LM_AssetList.Restart();
		System.IO.Directory.CreateDirectory(Application.dataPath + "/AssetCache");

		status = 0;
		requestWaiting = false;
		asset = null;
		www = null;
		startBundles = new ArrayList();
		startBundles.Add(LM_AssetBundleList.AssetBundleEnum.PRESPLASH);
		startBundles.Add(LM_AssetBundleList.AssetBundleEnum.SPLASH);
		startBundles.Add(LM_AssetBundleList.AssetBundleEnum.GAME);
	}

	public static int GetRequestStatus()
	{
		int retVal = status;
		if (status == 2) status = 0;
		return retVal;
	}

	public static void RequestAssetBundle(LM_AssetBundleList.AssetBundleEnum _bundle)
	{
		requestedBundle = _bundle;
		requestWaiting = true;
		status = 1;
	}

	public static void DoFrame()
	{
		if (asset == null && www == null && startBundles.Count > 0)
		{
			Start((LM_AssetBundleList.AssetBundleEnum)startBundles[0], false);
			startBundles.RemoveAt(0);
		}
		else if (asset == null && www == null && requestWaiting)
		{
			requestWaiting = false;
			Start(requestedBundle, true);
		}
		if (asset == null && www == null) return;

		// The cached bundle file is fetched if need be, checked and loaded once by
		// LM_DownloadableAsset, which keeps only a copy of the bundle's main object; the bundle
		// itself is then opened again from that checked file, for the registry.
		if (asset != null)
		{
			int retVal = asset.DoFrame();
			if (retVal >= 3)
			{
				Finish(retVal);
			}
			else if (retVal == 2)
			{
				asset.RetrieveObjectList();
				asset = null;
				www = new WWW(CacheURL(BundleFilename(bundle)));
			}
			return;
		}

		if (!www.isDone) return;
		if (www.error != null || www.assetBundle == null)
		{
			LM_ErrorManager.Error("LM_DownloadManager", "cannot open the asset bundle " + www.url + ": " + www.error);
			Finish(9);
			return;
		}
		LM_AssetBundleList.SetAssetBundleRef(bundle, MonoTypeName(bundle), www.assetBundle);
		LM_ErrorManager.Info("LM_DownloadManager", "asset bundle registered: " + bundle);
		Finish(2);
	}

	/// <summary>
	/// The worker for one bundle file, with the asset server's URL, the cache file and its URL.
	/// </summary>
	public static LM_DownloadableAsset NewDownloadableAsset(string filename)
	{
		string server = System.Environment.GetEnvironmentVariable("TA_ASSET_SERVER");
		if (server == null || server == "") server = "file://" + Application.dataPath + "/AssetBundles";
		return new LM_DownloadableAsset(server + "/" + filename, CacheURL(filename), CacheFilename(filename));
	}

	protected static void Start(LM_AssetBundleList.AssetBundleEnum _bundle, bool _callerRequest)
	{
		bundle = _bundle;
		callerRequest = _callerRequest;
		asset = NewDownloadableAsset(BundleFilename(bundle));
		www = null;
	}

	/// <summary>
	/// A caller's request reports its result; a bundle of the start leaves the status alone.
	/// </summary>
	protected static void Finish(int retVal)
	{
		asset = null;
		www = null;
		if (callerRequest) status = retVal;
	}

	protected static string BundleFilename(LM_AssetBundleList.AssetBundleEnum _bundle)
	{
		return _bundle + ".assetbundle";
	}

	protected static string CacheFilename(string filename)
	{
		return Application.dataPath + "/AssetCache/" + filename;
	}

	protected static string CacheURL(string filename)
	{
		return "file://" + CacheFilename(filename);
	}

	/// <summary>
	/// The type name of the component on the bundle's DropBox object, as LM_AssetBundleList
	/// reads it; null for a bundle that has no drop box format.
	/// </summary>
	protected static string MonoTypeName(LM_AssetBundleList.AssetBundleEnum _bundle)
	{
		switch (_bundle)
		{
			case LM_AssetBundleList.AssetBundleEnum.PRESPLASH: return "DropBox1_Presplash_Mono";
			case LM_AssetBundleList.AssetBundleEnum.SPLASH: return "DropBox1_Splash_Mono";
			case LM_AssetBundleList.AssetBundleEnum.GAME: return "DropBox1_Game_Mono";
			case LM_AssetBundleList.AssetBundleEnum.GUI: return "DropBox1_GUI_Mono";
			case LM_AssetBundleList.AssetBundleEnum.DUNGEON_COMMON: return "DropBox2_Dungeon_Common_Mono";
			case LM_AssetBundleList.AssetBundleEnum.CELL: return "DropBox2_Cell_Mono";
			case LM_AssetBundleList.AssetBundleEnum.DUNGEON1: return "DropBox2_Dungeon1_Mono";
			case LM_AssetBundleList.AssetBundleEnum.DUNGEON2: return "DropBox2_Dungeon2_Mono";
			case LM_AssetBundleList.AssetBundleEnum.DUNGEON3: return "DropBox2_Dungeon3_Mono";
			case LM_AssetBundleList.AssetBundleEnum.DUNGEON4: return "DropBox2_Dungeon4_Mono";
			case LM_AssetBundleList.AssetBundleEnum.DUNGEON5: return "DropBox2_Dungeon5_Mono";
			case LM_AssetBundleList.AssetBundleEnum.LOBBY: return "DropBox3_Lobby_Mono";
			case LM_AssetBundleList.AssetBundleEnum.WHACKAMOLE: return "DropBox3_WhackAMole_Mono";
			case LM_AssetBundleList.AssetBundleEnum.DIGDUG: return "DropBox3_DigDug_Mono";
			case LM_AssetBundleList.AssetBundleEnum.STOMACH: return "DropBox3_Stomach_Mono";
			case LM_AssetBundleList.AssetBundleEnum.DODGEBALL: return "DropBox3_DodgeBall_Mono";
			case LM_AssetBundleList.AssetBundleEnum.TRON: return "DropBox3_Tron_Mono";
			case LM_AssetBundleList.AssetBundleEnum.LAB: return "DropBox3_Lab_Mono";
			case LM_AssetBundleList.AssetBundleEnum.RECYCLER: return "DropBox3_Recycler_Mono";
			case LM_AssetBundleList.AssetBundleEnum.ENDGAME: return "DropBox3_EndGame_Mono";
		}
		return null;
	}
}
