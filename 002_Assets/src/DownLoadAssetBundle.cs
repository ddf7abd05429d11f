/*
 * Loads an AssetBundle from a URL through a local cache in persistentDataPath. The file name is
 * the last URL segment, and older files sharing its prefix before the first '_' are deleted. The
 * bundle is downloaded and saved only when that exact file is absent. In both cases it is then
 * loaded from disk and passed to the callback.
 */
using System.Collections;
using System.IO;
using UnityEngine;
public class DownLoadAssetBundle : MonoBehaviour
{
    public string url;
    private void Start()
    {
        DownLoadAsset(url, Finish);
    }

    private void Finish(AssetBundle bundle)
    {
        Debug.Log("finish");
    }

    public void DownLoadAsset(string url, CallBack callback)
    {
        // For example, ".../car_2.unity3d" gives the file name "car_2.unity3d".
        string[] FileNames = url.Split('/');
        string FileName = FileNames[FileNames.Length - 1];
        CheakOldFile(FileName);

        // CheakExitFile returns true when the file is missing, which selects the download path.
        if (CheakExitFile(FileName))
        {
            StartCoroutine(LoadAndSaveAsset(url, FileName, callback));
        }
        else
        {
            StartCoroutine(LoadAssetBundle(FileName, callback));
        }
    }

    /// <summary>
    /// 检测是否存在旧文件,有就删除
    /// </summary>
    private void CheakOldFile(string FileName)
    {
        // The pattern is the text before the first '_' plus "*.unity3d", so "car_2.unity3d"
        // matches "car_1.unity3d", and that file is deleted because its name differs.
        string[] names = Directory.GetFiles(Application.persistentDataPath + "//", FileName.Split('_')[0] + "*.unity3d");
        for (int i = 0; i < names.Length; i++)
        {
            if (names.Length > 0 && File.Exists(names[i]))
            {
                if (Path.GetFileName(names[i]) != FileName)
                {
                    Debug.Log("删除旧包");
                    File.Delete(names[i]);
                }
            }
        }
    }

    /// <summary>
    /// 检测资源包是否存在
    /// </summary>
    /// <param name="FileName"></param>
    private bool CheakExitFile(string FileName)
    {
        string path = Application.persistentDataPath + "//" + FileName;

        FileInfo fileInfo = new FileInfo(path);
        if (fileInfo.Exists)
        {
            Debug.Log("当前版本包已存在，不需要下载");
            return false;
        }
        else
        {
            Debug.Log("当前版本包不存在，需要下载");
            return true;
        }
    }

    /// <summary>
    /// 通过url下载资源
    /// </summary>
    /// <param name="url">资源包地址</param>
    /// <param name="FileName">保存名称</param>
    /// <returns></returns>
    private IEnumerator LoadAndSaveAsset(string url, string FileName, CallBack callback)
    {
        Debug.Log("Download From:" + url);
        WWW w = new WWW(url);
        yield return w;
        if (w.isDone && string.IsNullOrEmpty(w.error))
        {
            Stream str;

            FileInfo fileInfo = new FileInfo(Application.persistentDataPath + "//" + FileName);
            if (!fileInfo.Exists)
            {
                str = fileInfo.Create();
            }
            else
            {
                str = fileInfo.OpenWrite();
            }

            str.Write(w.bytes, 0, w.bytes.Length);
            str.Close();
            str.Dispose();

            // After saving, the bundle is loaded from the cached file, so both paths share
            // LoadAssetBundle.
            StartCoroutine(LoadAssetBundle(FileName, callback));
        }
        else
        {
            Debug.Log(w.error);
            // On a download error, the callback receives null.
            callback(null);
        }
        w.Dispose();
        StopCoroutine(LoadAndSaveAsset(url, FileName, callback));
    }

    /// <summary>
    /// 从本地加载资源包
    /// </summary>
    private IEnumerator LoadAssetBundle(string FileName, CallBack callback)
    {
        WWW www = new WWW("file://" + Application.persistentDataPath + "/" + FileName);
        yield return www;
        Debug.Log("加载资源包:file://" + Application.persistentDataPath + "/" + FileName);
        // On a local load error, only a log is written and the callback is not called.
        if (www.error != null)
        {
            Debug.Log(www.error);
            www.Dispose();
            yield break;
        }
        else
        {
            callback(www.assetBundle);
            // Unload(false) runs right after the callback, so the callback must take what it needs
            // synchronously; loaded assets remain, but the bundle is released.
            www.assetBundle.Unload(false);
            www.Dispose();
        }
    }
    public delegate void CallBack(AssetBundle bundle);
}
