/*
 * Downloads an asset bundle from ABurl plus ABName into Application.persistentDataPath and
 * instantiates it from there. The first button deletes older .unity3d files that share ABName's
 * prefix before '_'. It then downloads only if no local copy exists, and after saving, the
 * download coroutine loads the stored file. The other buttons run the cleanup or the local load on
 * their own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

public class Test : MonoBehaviour
{
    //要下载的Ab资源在服务器上的地址
    public string ABurl;
    //本地文件名
    public string ABName;
    //本地是否需要下载文件
    public bool needToDownload;
    // Use this for initialization

    void Start()
    {

    }
    /// <summary>
    /// 加载并保存AB资源到本地，然后加载
    /// </summary>
    /// <param name="FileName"></param>
    /// <returns></returns>
    IEnumerator LoadAndSaveAsset(string FileName)
    {
        string url = ABurl + FileName;
        Debug.Log("Download From:" + url);
        WWW w = new WWW(url);

        yield return w;

        // On failure nothing is written, but the local load below still runs.
        if (w.isDone && w.error == null)
        {
            //拿到byte数组

            byte[] bytes = w.bytes;
            int length = bytes.Length;

            Stream sw;

            //创建或获得文件
            FileInfo file = new FileInfo(Application.persistentDataPath + "//" + FileName);
            Debug.Log(Application.persistentDataPath + "//" + FileName);
            if (!file.Exists)
            {
                sw = file.Create();
            }
            //获得文件流
            else
            {
                sw = file.OpenWrite();
            }
            //写内容,偏移量和长度
            sw.Write(bytes, 0, length);

            sw.Close();
            sw.Dispose();
        }
        else
        {
            Debug.Log("DownLoad Progress:" + w.progress);
        }
        w.Dispose();

        // Loads ABName, which equals FileName for the call made from OnGUI.
        yield return StartCoroutine(LoadGameObjectPackedByThemselves(ABName));

        this.StopCoroutine(LoadAndSaveAsset(FileName));
    }

    //加载本地的AB包

    IEnumerator LoadGameObjectPackedByThemselves(string FileName)
    {
        string URL = "file:///" + Application.persistentDataPath + "/" + FileName;
        Debug.Log("LoadPath:" + URL);
        WWW www = new WWW(URL);
        yield return www;

        //文件不存在或不是AB包时没有assetBundle
        if (www.assetBundle != null)
        {
            // Loads the asset named after the bundle up to its first dot: a bundle named
            // "model.unity3d" yields asset "model".
            Instantiate(www.assetBundle.LoadAsset(www.assetBundle.name.Split('.')[0]));
            www.assetBundle.Unload(false);
        }
        www.Dispose();
        this.StopCoroutine(LoadGameObjectPackedByThemselves(FileName));
    }
    //检测是否存在ab包
    private bool CheakExitFile(string FileName)
    {
        // Besides returning the answer, sets the public needToDownload field.
        string path = Application.persistentDataPath + "//" + FileName;

        FileInfo file = new FileInfo(path);
        if (file.Exists == true)
        {
            needToDownload = false;

        }
        else
        {
            needToDownload = true;
        }
        return needToDownload;
    }

    /// <summary>
    /// 清除先前的AB包
    /// </summary>
    void CheakOldFile(string FileName)
    {
        string t_extName;
        // The prefix is the text before the first '_'. For "model_abc.unity3d" it is "model", so
        // every "model*.unity3d" except the named file is deleted.
        string[] t_temp = FileName.Split('_');
        t_extName = t_temp[0];
        string[] fs = Directory.GetFiles(Application.persistentDataPath + "//", t_extName + "*.unity3d");

        for (int i = 0; i < fs.Length; i++)
        {

            if (fs.Length > 0 && File.Exists(fs[i]) &&Path.GetFileName(fs[i]) != FileName)
            {
                File.Delete(fs[i]);
            }

        }
    }
    void OnGUI()
    {


        if (GUI.Button(new Rect(0, 0, 100, 50), "loadAndSaveAsset"))//***开始
        {
            CheakOldFile(ABName);

            // Downloads only when the file is missing; this button does not load an existing copy.
            if (CheakExitFile(ABName))//先判断是否存在下载文件
            {
                StartCoroutine(LoadAndSaveAsset(ABName));
            }

        }
        if (GUI.Button(new Rect(0, 50, 100, 50), "CheakFile"))
        {

            CheakOldFile(ABName);//清除旧AB包

        }
        if (GUI.Button(new Rect(0, 100, 100, 50), "LoadFile"))
        {
            StartCoroutine(LoadGameObjectPackedByThemselves(ABName));

        }



    }

}
