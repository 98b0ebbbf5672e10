using UnityEngine;

/// <summary>
/// Loads one asset of LM_AssetList (its bundle file LM_AssetList.GetAssetFilename) through
/// LM_DownloadableAsset, fetched from the asset server as LM_DownloadManager fetches bundles.
/// DoFrame returns 0 or 1 while loading, CODE_COMPLETED once loaded and CODE_POSSIBLE_ERROR on a
/// failure. Once loaded, either obj (a copy of the bundle's main object) or objList (the bundle's
/// objects; the copy is then destroyed) may be taken, once.
/// </summary>
internal class AssetRequestMonitor
{
	public const int CODE_COMPLETED = 2;
	public const int CODE_POSSIBLE_ERROR = 3;

	protected LM_DownloadableAsset asset;

	public AssetRequestMonitor(LM_AssetList.AssetsEnum _asset)
	{
		asset = LM_DownloadManager.NewDownloadableAsset(LM_AssetList.GetAssetFilename(_asset));
	}

	public int DoFrame()
	{
		int retVal = asset.DoFrame();
		if (retVal >= CODE_POSSIBLE_ERROR) return CODE_POSSIBLE_ERROR;
		return retVal;
	}

	public Object obj
	{
		get { return asset.RetrieveObject(); }
	}

	public Object[] objList
	{
		get { return asset.RetrieveObjectList(); }
	}
}
