/*
 * Plays a video on an AR target and lets the user cache that video for offline playback.
 * OnMovieDetected hides the mesh and picks a source: if no file named after the GameObject is in
 * persistentDataPath, it streams from the server and shows a cache button. Otherwise it plays the
 * local file. The cache button runs LoadARObj, whose coroutine downloads from the streaming URL,
 * writes the bytes to disk and calls OnDownloadDone. Update shows the mesh again once playback is
 * ready, and isDownloading carries the download state between these calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.Script;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using WTFramework;

public class ScriptMovieBase : MonoBehaviour
{
    /// <summary>
    /// String-only record whose ToString joins the fields in a fixed order; among the size fields
    /// it includes iosSize but not andSize or winSize.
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
        public string ar_name { set; get; }
        public string ar_position { get; set; }
        public string ar_pwidth { get; set; }
        public string ar_pheight { get; set; }

        public override string ToString()
        {
            return string.Format(
                "iosAddr:{0};androidAddr:{1};winAddr:{2};iosSize:{3};ar_target_width:{4};script_name:{5};vid_width:{6};vid_height:{7};vid_location:{8}; ar_name:{9}; ar_position:{10}; ar_pwidth:{11}; ar_pheight:{12}",
                iosAddr, andAddr, winAddr, iosSize, ar_target_width, script_name, vid_width, vid_height, vid_location,
                ar_name, ar_position, ar_pwidth, ar_pheight);
        }
    }

    /// <summary>
    /// Applied as localScale only when the video streams from the server, not when it plays from
    /// the local file.
    /// </summary>
    public Vector3 fixedScale = Vector3.one;
    VideoPlayer videoPlayer;
    GameObject BtnCache;
    /// <summary>
    /// Set true by LoadARObj and false when the download finishes or fails; OnMovieDetected reads
    /// it to choose between offering the cache button and showing the caching prompt.
    /// </summary>
    public bool isDownloading = false;

    void Start()
    {

        // Start must run before OnMovieDetected, Update or LoadARObj, since all of them
        // dereference videoPlayer or BtnCache.
        videoPlayer = this.gameObject.GetComponent<VideoPlayer>();
        videoPlayer.playOnAwake = false;
        videoPlayer.isLooping = true;
        BtnCache = GameObject.Find("2D_UI/Layer_1/ScanPhotoPanel").transform.Find("TakephotoReturn/Btn_Cache").gameObject;
    }


    void OnApplicationPause(bool pause)
    {
        Debug.Log("OnApplicationPause(" + pause + ") called.");
    }

    void OnApplicationFocus(bool focus)
    {
    }

    /// <summary>
    /// Bound to the cache button's click and hides the button so it cannot start a second download
    /// while this one runs.
    /// </summary>
    void LoadARObj()
    {
        BtnCache.SetActive(false);
        Debug.Log("开始缓存视频:" + gameObject.name);
        WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("视频缓存中");
        WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethodNoTime(Vector3.zero, false);
        isDownloading = true;
        // DownloadAndCache reads videoPlayer.url, so this works only after OnMovieDetected has set
        // the remote URL.
        StartCoroutine(DownloadAndCache(gameObject.name));


    }
    public void OnMovieDetected()
    {
        this.gameObject.GetComponent<MeshRenderer>().enabled = false;
        WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("AR内容加载中");
        WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethodNoTime(Vector3.zero, false);


        // CheakExitFile returns true when the file is absent, so this branch streams from the
        // server.
        if (CheakExitFile(gameObject.name))
        {
            if (isDownloading == false)
            {
                //替换缓存的按钮
                BtnCache.GetComponent<Button>().onClick.RemoveAllListeners();
                // RemoveAllListeners first, so repeated detections leave exactly one LoadARObj
                // handler on the button.
                BtnCache.GetComponent<Button>().onClick.AddListener(LoadARObj);
                BtnCache.SetActive(true);

            }
            else
            {
                WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("视频缓存中");
                WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethodNoTime(Vector3.zero, false);
                BtnCache.SetActive(false);
            }
            // The server path ends with the GameObject name, and DownloadAndCache later writes to
            // persistentDataPath under that same name, which lets the else branch find it next
            // time.
            videoPlayer.url = GlobalData.StorageAddress + Assets.Script.NetWorkManagerModule.Protocol.RPC_C2G_ARScan + gameObject.name;
            Debug.Log("videoPlayer.url: " + videoPlayer.url);

            gameObject.transform.localScale = fixedScale;
        }
        else
        {
            BtnCache.SetActive(false);
            // A cached copy exists, so playback reads the local file and no cache button is
            // offered.
            videoPlayer.url = "file:///" + Application.persistentDataPath + "/" + gameObject.name;
            Debug.Log("videoPlayer.url: " + videoPlayer.url);
        }
        videoPlayer.Play();

    }


    void Update()
    {
        // The renderer was disabled in OnMovieDetected; it comes back only once a frame is
        // prepared and playing, and the loading prompt closes at the same time.
        if (videoPlayer.isPlaying && videoPlayer.isPrepared && this.gameObject.GetComponent<MeshRenderer>().enabled == false)
        {
            this.gameObject.GetComponent<MeshRenderer>().enabled = true;
            WTMonoSingleton<PromptModuleController>.Instance.TurnOffPrompt();
        }
    }

    void LoadMovie()
    {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// 下载并缓存AR资源包
    /// </summary>
    /// <param name="FileName">File name.</param>
    IEnumerator DownloadAndCache(string FileName)
    {
        // Reuses the URL that OnMovieDetected assigned to the player instead of rebuilding it from
        // the object name.
        string url = videoPlayer.url;



        Debug.Log("Download From:" + url);
        WWW w = new WWW(url);

        yield return w;

        //下载成功才缓存
        if (w.isDone && w.error == null)
        {
            byte[] model = w.bytes;
            int length = model.Length;

            // The doubled separator is part of the path string used both here and in
            // CheakExitFile.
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
            // Runs before the half-second wait and the disposal of w, so the prompt closes and
            // playback resumes without that delay.
            OnDownloadDone();

            yield return new WaitForSeconds(0.5f);
            w.Dispose();
        }
        else
        {
            Debug.Log("DownLoad Progress:" + w.progress);
            //下载失败：结束缓存状态，不写文件
            isDownloading = false;
            WTMonoSingleton<PromptModuleController>.Instance.TurnOffPrompt();
        }

    }


    /// <summary>
    /// 检查本地是否存在
    /// </summary>
    /// <returns>The exit file.</returns>
    /// <param name="FileName">File name.</param>
    bool CheakExitFile(string FileName)
    {
        // Example: with no file under the object name, Exists is false and the method returns
        // true, meaning a download is needed.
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
    void OnDownloadDone()
    {
        isDownloading = false;
        Debug.Log("实例化成功");
        WTMonoSingleton<PromptModuleController>.Instance.TurnOffPrompt();
        // Only when the root object is named CloudRecoTarget does playback continue and the photo
        // button appear; under any other root the player stops after caching.
        if (this.gameObject.transform.root.name != "CloudRecoTarget")
        {
            videoPlayer.Stop();
        }
        else
        {
            videoPlayer.Play();
            BtnCache.SetActive(false);
            GameObject.Find("2D_UI/Layer_1/ScanPhotoPanel/TakephotoReturn/Btn_Takephoto").SetActive(true);
        }
    }

}
