/*
 * Loads an AR product display from JSON metadata: a model from an asset bundle, pictures from URLs
 * and captions for 3D text. LoadARObj parses metaData, reads only its first entry and chooses the
 * bundle address for the current platform. If no local copy exists, DownloadAndCache fetches and
 * saves the bundle and a callback instantiates it. Otherwise InitAB loads it from
 * persistentDataPath. Both paths then place the model, call GetChild to collect photo and text
 * children, start the picture loads and assign captions by index, so picture and caption order
 * must match the child order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Assets.Script;
using UnityEngine;
using UnityEngine.UI;
using WTFramework;

public class ScriptShowProductInfo : MonoBehaviour
{

    /// <summary>
    /// Filled by LitJson from metaData; ar_display and description hold '|'-separated lists and
    /// ar_position holds comma-separated numbers.
    /// </summary>
    public class targetData
    {
        public string iosAddr { set; get; }
        public string andAddr { set; get; }
        public string winAddr { set; get; }
        public string iosSize { set; get; }
        public string andSize { set; get; }
        public string winSize { set; get; }
        public string ar_target_width { set; get; }
        public string script_name { set; get; }
        public string vid_width { set; get; }
        public string vid_height { set; get; }
        public string vid_location { set; get; }
        public string audio_location { set; get; }
        public string description { set; get; }
        public string ar_display { set; get; }

        public string ar_position { get; set; }

        public override string ToString()
        {
            return string.Format(
                "iosAddr:{0};androidAddr:{1};winAddr:{2};iosSize:{3};ar_target_width:{4};script_name:{5};vid_width:{6};vid_height:{7};vid_location:{8};ar_display:{9};ar_position:{10}",
                iosAddr, andAddr, winAddr, iosSize, ar_target_width, script_name, vid_width, vid_height, vid_location,
                ar_display, ar_position);
        }
    }

    /// <summary>
    /// A JSON array of targetData; only element 0 is read.
    /// </summary>
    public string metaData;
    public Dictionary<string, GameObject> ButtonObject;
    public List<AudioClip> AudioObject;
    public int ButtonIndex;
    public Transform tr;
    string abPath;
    public string[] picturePath;
    public string[] pic_descriptions;
    /// <summary>
    /// Three slots only; LoadTexture stores each downloaded picture at its index in picturePath.
    /// </summary>
    public Texture2D[] textures = new Texture2D[3];
    /// <summary>
    /// Not created in Start; GetChild appends to these lists, so they must already exist, for
    /// example from serialized fields.
    /// </summary>
    public List<GameObject> photoList;
    public List<TextMesh> descTextList;
    public targetData[] myObject;

    // Use this for initialization
    void Start()
    {
        ButtonObject = new Dictionary<string, GameObject>();
        tr = this.transform;
        ButtonIndex = 0;
        LoadARObj();
    }

    void LoadARObj()
    {
        myObject = LitJson.JsonMapper.ToObject<targetData[]>(metaData);
        // Example: "a.jpg|b.jpg" gives two URLs, loaded onto photoList[0] and photoList[1].
        picturePath = myObject[0].ar_display.Split('|');
        pic_descriptions = myObject[0].description.Split('|');
        // If the platform matches none of the three values, abPath stays null.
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


        // CheakExitFile returns true when the bundle is not yet in persistentDataPath, so this
        // branch downloads it first.
        if (CheakExitFile(abPath))
        {
            Debug.Log("开始下载任务:" + abPath);
            WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("AR内容加载中");
            WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethodNoTime(Vector3.zero, true);

            ACoroutineManager.StartCoroutineTask(DownloadAndCache(abPath), (obj) =>
            {
                WWW www = obj as WWW;
                // 下载失败时没有资源包，不实例化
                if (www.assetBundle == null)
                {
                    return;
                }

                // The asset is named after the bundle up to its first dot; for example,
                // "model.unity3d" loads "model".
                GameObject go = Instantiate(www.assetBundle.LoadAsset(www.assetBundle.name.Split('.')[0])) as GameObject;
                go.transform.SetParent(tr);
                // Two specific bundle names get fixed offsets or rotations; a non-empty
                // ar_position below overrides the position set here.
                if (myObject[0].iosAddr == "shitou_e998d9cab2b377a1682ac3bed9253a34.unity3d")
                {
                    go.transform.localPosition = new Vector3(0, 0, -0.235f);
                    go.transform.localRotation = Quaternion.Euler(-90, 180, 0);
                }
                if (myObject[0].iosAddr == "muban2_3fd4f10a1853abb0d90b656c66a26641.unity3d")
                {
                    go.transform.localRotation = Quaternion.Euler(0, 180, 0);
                }

                print(go.gameObject.name + "ScriptShowProductInfo : LoadARObj : **********");
                WTMonoSingleton<PromptModuleController>.Instance.TurnOffPrompt();
                Debug.Log("实例化成功");

                // Values are in hundredths; for example, "10,0,-5" gives a local position of (0.1,
                // 0, -0.05) under tr.
                if (myObject[0].ar_position != string.Empty && myObject[0].ar_position != null)
                {
                    string[] loc = myObject[0].ar_position.Split(',');
                    go.transform.localPosition = new Vector3(float.Parse(loc[0], CultureInfo.InvariantCulture) * 0.01f, float.Parse(loc[1], CultureInfo.InvariantCulture) * 0.01f, float.Parse(loc[2], CultureInfo.InvariantCulture) * 0.01f);
                }


                // GetChild must run before the captions loop and the picture loads, because it
                // fills descTextList and photoList; calling it again would append the same
                // children a second time.
                GetChild();
                LoadPictureInfo();
                for (int j = 0; j < descTextList.Count; j++)
                {
                    print("给3d文字加文字");
                    descTextList[j].text = pic_descriptions[j];
                }
                // Unload(false) frees the bundle but keeps the instantiated model and the assets
                // it uses.
                www.assetBundle.Unload(false);
                www.Dispose();
            });
        }
        else
        {
            // The scale uses ar_target_width on all three axes, so "1.5" becomes (1.5, 1.5, 1.5);
            // a null width gives Vector3.zero.
            StartCoroutine(InitAB(abPath, myObject[0].ar_target_width == null ? Vector3.zero : new Vector3(float.Parse(myObject[0].ar_target_width, CultureInfo.InvariantCulture), float.Parse(myObject[0].ar_target_width, CultureInfo.InvariantCulture), float.Parse(myObject[0].ar_target_width, CultureInfo.InvariantCulture)), myObject[0].script_name));
        }


    }
    void GetChild()
    {
        // GetComponentsInChildren includes tr itself and matches names by substring, so the
        // hierarchy order of matches sets which picture or caption each child receives.
        foreach (Transform child in tr.GetComponentsInChildren<Transform>())
        {
            Debug.Log(child.name);
            if (child.name.Contains("photo"))
            {
                Debug.Log("child.name:" + child.name);
                photoList.Add(child.gameObject);
                print("photo list加1");
            }
            if (child.name.Contains("3DText"))//descText
            {
                Debug.Log("child.name:" + child.name);
                descTextList.Add(child.gameObject.GetComponent<TextMesh>());
                print("descText list加1");
            }
        }

    }

    void LoadPictureInfo()
    {
        Debug.Log("开始下载任务:" + picturePath.Length);
        WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("图片内容加载中");
        WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethodNoTime(Vector3.zero, true);

        StartCoroutine(LoadPictures("图片模版"));
    }


    /// <summary>
    /// FileName is only logged; the URLs come from picturePath.
    /// </summary>
    IEnumerator LoadPictures(string FileName)
    {
        yield return new WaitForEndOfFrame();
        Debug.Log("加载图片:" + FileName);
        WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("AR内容加载中");
        WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethodNoTime(Vector3.zero, true);


        string URL = System.String.Empty;
        for (int i = 0; i < picturePath.Length; i++)
        {
            URL = picturePath[i];
            Debug.Log("LoadPath:" + URL);
            StartCoroutine(LoadTexture(URL, i));
            // The prompt closes once the last load has been started, not when the textures have
            // finished downloading.
            if (i == (picturePath.Length - 1))
            {
                WTMonoSingleton<PromptModuleController>.Instance.TurnOffPrompt();
            }
        }

    }
    IEnumerator LoadTexture(string urlPath, int index)
    {
        // The using block disposes the request after the texture is assigned; the Texture2D stays
        // referenced by the material and textures.
        using (WWW www = new WWW(urlPath))
        {
            yield return www;
            // photoList must hold at least as many entries as picturePath, since index i addresses
            // photoList[i] directly.
            photoList[index].GetComponent<Renderer>().material.mainTexture = www.texture;
            textures[index] = www.texture;
        }
    }

    IEnumerator InitAB(string FileName, Vector3 scale, string ScriptName)
    {

        yield return new WaitForEndOfFrame();
        Debug.Log("实例化AB包模型:" + FileName);
        WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("AR内容加载中");
        WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethodNoTime(Vector3.zero, true);

        // Loads the bundle from the file that DownloadAndCache wrote under the same name.
        string URL = "file:///" + Application.persistentDataPath + "/" + FileName;

        Debug.Log("LoadPath:" + URL);

        WWW www = new WWW(URL);
        yield return www;

        GameObject augmentation = Instantiate(www.assetBundle.LoadAsset(www.assetBundle.name.Split('.')[0])) as GameObject;
        if (myObject[0].iosAddr == "shitou_e998d9cab2b377a1682ac3bed9253a34.unity3d")
        {
            augmentation.transform.localPosition = new Vector3(0, 0, -0.235f);
            augmentation.transform.localRotation = Quaternion.Euler(-90, 180, 0);
        }
        if (myObject[0].iosAddr == "muban2_3fd4f10a1853abb0d90b656c66a26641.unity3d")
        {
            augmentation.transform.localRotation = Quaternion.Euler(0, 180, 0);
        }
        // The instance is named after the bundle file, unlike the download path, which keeps the
        // asset's own name.
        augmentation.name = FileName;
        augmentation.transform.SetParent(tr);

        Debug.Log("实例化成功");

        //调整ar居中
        if (myObject[0].ar_position != string.Empty && myObject[0].ar_position != null)
        {
            string[] loc = myObject[0].ar_position.Split(',');
            augmentation.transform.localPosition = new Vector3(float.Parse(loc[0], CultureInfo.InvariantCulture) * 0.01f, float.Parse(loc[1], CultureInfo.InvariantCulture) * 0.01f, float.Parse(loc[2], CultureInfo.InvariantCulture) * 0.01f);
        }


        GetChild();
        LoadPictureInfo();
        for (int j = 0; j < descTextList.Count; j++)
        {
            print("给3d文字加文字");
            descTextList[j].text = pic_descriptions[j];
        }

        WTMonoSingleton<PromptModuleController>.Instance.TurnOffPrompt();
        www.assetBundle.Unload(false);
        www.Dispose();

    }
    /// <summary>
    /// 下载并缓存AR资源包
    /// </summary>
    /// <param name="FileName">File name.</param>
    IEnumerator DownloadAndCache(string FileName)
    {
        // Both platform branches build the same URL: storage address, then protocol path, then
        // file name.
        string url = System.String.Empty;
        if (GlobalData.Platform == "pc")
        {
            url = GlobalData.StorageAddress + Assets.Script.NetWorkManagerModule.Protocol.RPC_C2G_ARScan + FileName;
        }
        else
        {
            url = GlobalData.StorageAddress + Assets.Script.NetWorkManagerModule.Protocol.RPC_C2G_ARScan + FileName;
        }



        Debug.Log("Download From:" + url);
        WWW w = new WWW(url);

        yield return w;

        //下载成功才缓存
        if (w.isDone && w.error == null)
        {
            byte[] model = w.bytes;
            int length = model.Length;

            FileInfo t = new FileInfo(Application.persistentDataPath + "//" + FileName);
            Debug.Log(Application.persistentDataPath + "/" + FileName);
            Stream sw;
            if (!t.Exists)
            {
                //如果此文件不存在则创建

                sw = t.Create();

            }
            else
            {
                //如果此文件存在则打开

                sw = t.OpenWrite();
            }

            sw.Write(model, 0, length);

            Debug.Log("下載sw.Length：" + sw.Length);
            //关闭流

            sw.Close();

            //销毁流

            sw.Dispose();
        }
        else
        {
            Debug.Log("DownLoad Progress:" + w.progress);
        }

        // Yields the finished WWW again so the caller's completion callback receives it, on
        // success or failure.
        yield return w;
    }



    /// <summary>
    /// 检查本地是否存在
    /// </summary>
    /// <returns>The exit file.</returns>
    /// <param name="FileName">File name.</param>
    bool CheakExitFile(string FileName)
    {
        // Returns true when the file is absent, meaning the caller must download it, and false
        // when a cached copy exists.
        bool Isdone;
        string ResPath = Application.persistentDataPath + "//" + FileName;
        Debug.Log("检查本地资源ing：" + Application.persistentDataPath + "//" + FileName);
        FileInfo fileInfo = new FileInfo(ResPath);
        if (fileInfo.Exists)
        {
            Isdone = false;
        }
        else
        {
            Isdone = true;

        }
        Debug.Log("本地资源是否需要下载" + fileInfo.Exists);
        return (Isdone);
    }
}
