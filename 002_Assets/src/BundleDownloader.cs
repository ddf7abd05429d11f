/*
 * Downloads one asset bundle from BundleURL as a coroutine and hands it to the caller's callback.
 * It then unloads the bundle's data, which keeps the assets already loaded from it, and disposes
 * the request.
 */
using UnityEngine;
using System.Collections;
using System;

public class BundleDownloader : MonoBehaviour
{
    //指定版本
    public int version = 0;

    public string BundleURL = "http://192.168.103.174//admin_panel/unity/pc/model_9aed9a28783810f66f9a9537fc4a7313.unity3d";
    public delegate void onCompleteLoad(AssetBundle bundle);
    public IEnumerator DownloadAndCache(onCompleteLoad callback)
    {
        WWW www = new WWW(BundleURL);
        yield return www;
        while (!www.isDone)
        {
            Debug.Log(Mathf.CeilToInt(www.progress * 100));
            yield return null;
        }

        // On error the request is disposed before throwing, so the callback never runs.
        if (www.error != null)
        {
            string error = www.error;
            www.Dispose();
            throw new Exception("WWW download had an error:" + error);
        }
        AssetBundle bundle = www.assetBundle;
        callback(bundle);
        bundle.Unload(false);
        www.Dispose(); 
    }

}
