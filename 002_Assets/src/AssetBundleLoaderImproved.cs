/*
 * Clears the asset bundle cache at start; each button press downloads a bundle through the sibling
 * BundleDownloader and instantiates its "model" asset.
 */
using UnityEngine;
using System.Security.Cryptography;

public class AssetBundleLoaderImproved : MonoBehaviour
{
    private BundleDownloader bundleDownloader;
    // Use this for initialization
    void Start()
    {
        Caching.ClearCache();
        // A BundleDownloader must sit on this same GameObject.
        bundleDownloader = GetComponent<BundleDownloader>();
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(100, 100, 100, 100), "download"))
        {
            StartCoroutine(bundleDownloader.DownloadAndCache(LoadAndCallback));           
        }
    }


    public void LoadAndCallback(AssetBundle bundle)
    {
        GameObject go = Instantiate(bundle.LoadAssetAsync("model").asset) as GameObject;
    }
}
