/*
 * Loads the AR content for a recognised target from the JSON metadata in metaData and places it
 * under tr. LoadARObj picks the asset bundle path for the current platform. It then either
 * downloads the bundle from the server into persistentDataPath or loads the cached copy,
 * instantiates the prefab, applies rotation, scale, position and shaders, sets downloadDone[0] and
 * calls the overridable CheckDownloadDone. Subclasses share downloadDone and metaData to add their
 * own loading, and StopDownload cancels whichever load is running.
 */
using UGUIEventModule;
using LitJson;
using WTFramework;
using System.Globalization;
using System.IO;
using UnityEngine;
using Assets.Script;
using Assets.Script.Modules.ImageTrackinModule;
using Assets.Script.NetWorkManagerModule;
using Assets.Script.Modules.RescourcesListModule;

public class ScriptModelBase : MonoBehaviour {

    /// <summary>
    /// When true the bundle is fetched from the product resource path instead of the scan path.
    /// </summary>
    public bool isAdaptModel = false;

    /// <summary>
    /// JSON array of targetData; only the first element is read.
    /// </summary>
    public string metaData;

    protected string abPath;

    /// <summary>
    /// Set in Start to this object's transform; loaded content becomes its child.
    /// </summary>
    public Transform tr;

    /// <summary>
    /// Kept so StopDownload can cancel them: the network load runs on ACoroutineManager, the local
    /// load on this component.
    /// </summary>
    protected System.Collections.IEnumerator DownloadFromNet;
    protected System.Collections.IEnumerator DownloadFromLocal;

    /// <summary>
    /// Set by DownloadAndCache so that UnloadDownload can release the bundle after the model is
    /// instantiated.
    /// </summary>
    protected WWW downloadFromNetWWW;//从服务器下载

    private targetData[] myObject;

    protected bool[] downloadDone = new bool[2];//0 模型下载是否成功 1 音频是否下载成功

    public virtual void StopDownload()
    {
        if (DownloadFromNet != null)
        {
            // Each coroutine is stopped through the same runner that started it.
            ACoroutineManager.StopCoroutineTask(DownloadFromNet);
        }
        if (DownloadFromLocal != null)
        {
            StopCoroutine(DownloadFromLocal);
        }
    }

    protected virtual void Start()
    {
        tr = transform;
        LoadARObj();
    }

    /// <summary>
    /// 加载AR内容
    /// </summary>
    protected virtual void LoadARObj()
    {
        myObject = JsonMapper.ToObject<targetData[]>(metaData);
        // Platform must be "ios", "and" or "pc"; any other value leaves abPath unset.
        if (GlobalData.Platform == "ios")
        {
            abPath = myObject[0].iosAddr;
        }
        else if (GlobalData.Platform == "and")
        {
            abPath = myObject[0].andAddr;
        }
        else if (GlobalData.Platform == "pc")
        {
            abPath = myObject[0].winAddr;
        }
        // True means the bundle is not cached yet and must be downloaded.
        if (CheakExitFile(abPath))//ab包拉取  
        {
            Debug.Log("开始下载任务:" + abPath);
            PromptModuleController.Instance.PromptMessage.Enqueue("AR内容加载中");
            PromptModuleController.Instance.ShowPromptMethodNoTime(Vector3.zero,false);
            if (!isAdaptModel)
            {
                DownloadFromNet = DownloadAndCache(abPath, Protocol.RPC_C2G_ARScan);
            }
            else
            {//适配
                DownloadFromNet = DownloadAndCache(abPath, Protocol.RPC_C2G_Products);//产品列表资源的下载	
            }
            ACoroutineManager.StartCoroutineTask(DownloadFromNet, obj =>
            {
                WWW www = obj as WWW;
                // A failed download gives no bundle and places nothing.
                if (www.assetBundle == null)
                {
                    return;
                }
                // The prefab is the asset named like the bundle up to its first dot: a bundle
                // named "chair.unity3d" gives "chair".
                GameObject go = Instantiate(www.assetBundle.LoadAsset(www.assetBundle.name.Split('.')[0])) as GameObject;
                // Rotation and scale are set before SetParent, which keeps the world pose by
                // default, so both hold in world space; position is set after parenting and so is
                // relative to tr.
                go.transform.rotation = Quaternion.Euler(0, 180, 0);
                if (myObject[0].ar_target_width != null)
                {
                    // ar_target_width is a uniform scale: "0.5" halves the model on every axis.
                    float scale = float.Parse(myObject[0].ar_target_width, CultureInfo.InvariantCulture);
                    go.transform.localScale = new Vector3(scale, scale, scale);
                }
                Transform[] childs = go.transform.GetComponentsInChildren<Transform>();
                for (int i = 0; i < childs.Length; i++)
                {
                    ResourcesListModuleController.ResetShader(childs[i].gameObject);
                }
                go.transform.SetParent(tr);
                if (myObject[0].ar_position != string.Empty && myObject[0].ar_position != null)
                {
                    string[] po = myObject[0].ar_position.Split(',');
                    // ar_position is "x,y,z" scaled by 0.01: "10,0,-5" becomes (0.1, 0, -0.05).
                    go.transform.localPosition = new Vector3(float.Parse(po[0], CultureInfo.InvariantCulture) * 0.01f, float.Parse(po[1], CultureInfo.InvariantCulture) * 0.01f, float.Parse(po[2], CultureInfo.InvariantCulture) * 0.01f);
                }               
                downloadDone[0] = true;
                CheckDownloadDone();
                Debug.Log("实例化成功");
                // Delayed half a second so the bundle is released after instantiation;
                // Unload(false) keeps the instantiated objects.
                Invoke("UnloadDownload", 0.5f);
            });
        }
        else//ab包不需要更新
        {
            // The cached branch parses ar_target_width for all three axes and loads the bundle
            // from disk; without a width it keeps the prefab's scale, as the network branch does.
            DownloadFromLocal = InitAB(abPath, myObject[0].ar_target_width == null ? Vector3.zero : new Vector3(float.Parse(myObject[0].ar_target_width, CultureInfo.InvariantCulture), float.Parse(myObject[0].ar_target_width, CultureInfo.InvariantCulture), float.Parse(myObject[0].ar_target_width, CultureInfo.InvariantCulture)), myObject[0].script_name);
            StartCoroutine(DownloadFromLocal);
        }
    }

    protected void UnloadDownload()
    {
        // Relies on downloadFromNetWWW, which DownloadAndCache sets.
        downloadFromNetWWW.assetBundle.Unload(false);
        downloadFromNetWWW.Dispose();
    }

    protected virtual System.Collections.IEnumerator InitAB(string FileName, Vector3 scale, string ScriptName)
    {
        yield return new WaitForEndOfFrame();
        Debug.Log("实例化AB包模型:" + FileName);
        PromptModuleController.Instance.PromptMessage.Enqueue("AR内容加载中");
        PromptModuleController.Instance.ShowPromptMethodNoTime(Vector3.zero,false);
        string URL = "file:///" + Application.persistentDataPath + "/" + FileName;
        Debug.Log("LoadPath:" + URL);
        WWW www = new WWW(URL);
        yield return www;
        // Waits a further second after the file load before instantiating.
        yield return new WaitForSeconds(1f);
        GameObject augmentation = Instantiate(www.assetBundle.LoadAsset(www.assetBundle.name.Split('.')[0])) as GameObject;
        // The instance is named after the bundle file.
        augmentation.name = FileName;
        augmentation.transform.rotation = Quaternion.Euler(0, 180, 0);
        // A zero scale vector keeps the prefab's own scale.
        if (scale != Vector3.zero)
        {
            augmentation.transform.localScale = scale;
        }
        augmentation.transform.SetParent(tr);
        Transform[] childs = augmentation.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < childs.Length; i++)
        {
            ResourcesListModuleController.ResetShader(childs[i].gameObject);
        }
        if (myObject[0].ar_position != string.Empty && myObject[0].ar_position != null)
        {
            string[] po = myObject[0].ar_position.Split(',');
            augmentation.transform.localPosition = new Vector3(float.Parse(po[0], CultureInfo.InvariantCulture) * 0.01f, float.Parse(po[1], CultureInfo.InvariantCulture) * 0.01f, float.Parse(po[2], CultureInfo.InvariantCulture) * 0.01f);
        }
        Debug.Log("实例化成功");
        downloadDone[0] = true;
        CheckDownloadDone();
        yield return new WaitForSeconds(0.5f);
        // Released half a second after CheckDownloadDone; Unload(false) keeps the instance.
        www.assetBundle.Unload(false);
        www.Dispose();
    }

    protected System.Collections.IEnumerator DownloadAndCache(string FileName, string downloadAddress)
    {
        string url = string.Empty;
        if (GlobalData.Platform == "pc")
        {
            url = GlobalData.StorageAddress + downloadAddress + FileName;
        }
        else
        {
            url = GlobalData.StorageAddress + downloadAddress + FileName;
        }
        Debug.Log("Download From:" + url);
        WWW w = new WWW(url);
        // Stored before yielding so that UnloadDownload can reach it after the callback has run.
        downloadFromNetWWW = w;
        yield return w;
        //如果下载成功
        if (w.isDone && w.error == null)
        {
            byte[] results = w.bytes;
            int receivedBytesLength = results.Length;
            Stream sw;
            // The whole response is written to persistentDataPath under FileName, but only if that
            // path resolves inside the directory.
            FileInfo t = new FileInfo(Application.persistentDataPath + "//" + FileName);
            Debug.Log(Application.persistentDataPath + "/" + FileName);
            if (IsInsideDataPath(t.FullName))
            {
                if (!t.Exists)
                {
                    sw = t.Create();
                }
                else
                {
                    sw = t.OpenWrite();
                }
                sw.Write(results, 0, receivedBytesLength);
                Debug.Log("下載sw.Length：" + sw.Length);
                sw.Close();
                sw.Dispose();
            }
            else
            {
                Debug.Log("Invalid cache path:" + FileName);
            }
        }
        else
        {
            Debug.Log("DownLoad Progress:" + w.progress);
        }
        // The WWW is yielded as the final value; the callback in LoadARObj reads the bundle from
        // it (none when the download failed, and then nothing was cached).
        yield return w;
    }

    protected bool CheakExitFile(string FileName)
    {
        // Returns true when the file is missing, meaning it must be downloaded; an existing file
        // is used as it is.
        string path = Application.persistentDataPath + "//" + FileName;
        Debug.Log("检查本地资源ing：" + Application.persistentDataPath + "//" + FileName);
        FileInfo t = new FileInfo(path);
        bool NeedDownload;
        if (!t.Exists)
        {
            NeedDownload = true;
        }
        else
        {
            NeedDownload = false;
        }
        Debug.Log("本地资源是否需要下载" + t.Exists);
        return NeedDownload;
    }

    private static bool IsInsideDataPath(string fullPath)
    {
        // Trimming and then adding back one separator makes the prefix check match whole directory
        // names only.
        string basePath = Path.GetFullPath(Application.persistentDataPath)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Path.GetFullPath(fullPath).StartsWith(basePath, System.StringComparison.Ordinal);
    }

    protected virtual void CheckDownloadDone()
    {
        // Once the model is placed the prompt closes, the flag resets for the next target and the
        // photo return control appears.
        if (downloadDone[0])
        {
            PromptModuleController.Instance.TurnOffPrompt();
            downloadDone[0] = false;
            ImageTrackingModuleController.Instance.TakephotoReturn.SetActive(true);
        }
        if (myObject[0].script_name == "ScriptAdaptModel")
        {
            // The model was the last child added to tr, so the last child gets ScriptAdaptModel,
            // which then reparents the model and grows it.
            gameObject.transform.GetChild(gameObject.transform.childCount - 1).gameObject.AddComponent<ScriptAdaptModel>();
        }
    }

    /// <summary>
    /// One entry of the metadata array, filled by LitJson from matching property names. All values
    /// are strings; numeric ones are parsed where they are used.
    /// </summary>
    public class targetData
    {
        /// <summary>
        /// ios下载地址
        /// </summary>
        public string iosAddr
        {
            get;
            set;
        }
        /// <summary>
        /// android下载地址
        /// </summary>
        public string andAddr
        {
            get;
            set;
        }
        /// <summary>
        /// win下载地址
        /// </summary>
        public string winAddr
        {
            get;
            set;
        }
        /// <summary>
        /// iosSize
        /// </summary>
        public string iosSize
        {
            get;
            set;
        }
        /// <summary>
        /// andSize
        /// </summary>
        public string andSize
        {
            get;
            set;
        }
        /// <summary>
        /// winSize
        /// </summary>
        public string winSize
        {
            get;
            set;
        }
        /// <summary>
        /// ARw
        /// </summary>
        public string ar_target_width
        {
            get;
            set;
        }
        /// <summary>
        /// 脚本名称
        /// </summary>
        public string script_name
        {
            get;
            set;
        }
        /// <summary>
        /// vid_width
        /// </summary>
        public string vid_width
        {
            get;
            set;
        }
        /// <summary>
        /// vid_height
        /// </summary>
        public string vid_height
        {
            get;
            set;
        }
        /// <summary>
        /// vid_location
        /// </summary>
        public string vid_location
        {
            get;
            set;
        }
        /// <summary>
        /// audio_location
        /// </summary>
        public string audio_location
        {
            get;
            set;
        }
        /// <summary>
        /// ar_position定位点坐标
        /// </summary>
        public string ar_position
        {
            get;
            set;
        }

        /// <summary>
        /// 海报定位标记 宽（cm）
        /// </summary>
        public string ar_pwidth
        {
            get;
            set;
        }

        /// <summary>
        /// 海报定位标记 高（cm）
        /// </summary>
        public string ar_pheight
        {
            get;
            set;
        }

        public override string ToString()
        {
            // The text covers every property except andSize and winSize.
            return string.Format(
                "iosAddr:{0};androidAddr:{1};winAddr:{2};iosSize:{3};ar_target_width:{4};script_name:{5};vid_width:{6};vid_height:{7};vid_location:{8};audio_location:{9};ar_position:{10};ar_pwidth:{11};ar_pheight:{12}",
                iosAddr, andAddr, winAddr, iosSize, ar_target_width, script_name, vid_width, vid_height, vid_location,
                audio_location, ar_position, ar_pwidth, ar_pheight);
        }
    }

}
