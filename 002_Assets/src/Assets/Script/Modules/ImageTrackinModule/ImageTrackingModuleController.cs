/*
 * Runs the cloud image-recognition scan mode. Init builds the scan UI from prefabs, and Start
 * waits for it before wiring the entry buttons. OnStartImageTracking loads VuforiaScene
 * additively; RemoveVuforiaScene unloads it and restores the entry screen.
 * HandleTargetFinderResult parses each recognised target's JSON metadata, reports the scan to the
 * server, and then either reuses a cached augmentation or instantiates one from a Resources prefab
 * chosen by script_name, swapping it under CloudTarget. The photo flow stops the camera, captures
 * the screen to a PNG, shows a rotated preview with save and share actions, and ShareReturn undoes
 * all of it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using LitJson;
using System.Net.Sockets;
using System.IO;
using Assets.Script.NetWorkManagerModule;
using Assets.Script.Modules.JSSDKModule;
using Assets.Script.Modules;
using Assets.Script.Core;
using Assets.Script.Configuration;
using UGUIEventModule;
using UnityEngine.Video;
using Assets.Script.Modules.UserModule;
using Assets.Script.Modules.SceneConstModule;
using Assets.Script.Modules.ClientStartManager;
using Assets.Script.Modules.SLamModule;
using Assets.Script.Modules.CommonModule;
using Assets.Script.Modules.ScenesModule;
using Vuforia;
using Image = UnityEngine.UI.Image;

namespace Assets.Script.Modules.ImageTrackinModule
{
    /// <summary>
    /// Singleton controller whose fields are filled at runtime by Init and Start rather than in the
    /// Inspector, so Init must run before Start's wait loop can finish and before any button
    /// callback fires.
    /// </summary>
    public class ImageTrackingModuleController : WTFramework.WTMonoSingleton<ImageTrackingModuleController>
    {
        #region 二维码扫描模块相关变量和方法
        /// <summary>
        /// Root of the whole 2D scan module. ShowModule toggles it and registers it in
        /// ClientStartManager.panelListAnd while it is visible.
        /// </summary>
        public GameObject ScanPhotoPanel;

        public GameObject TakephotoReturn;//拍照和返回原UI

        public GameObject ReturnDownloadShare;//拍照后的返回下载分享按钮

        /// <summary>
        /// Preview texture of the last captured photo, created in Photo. It is destroyed in
        /// ShareReturn, or replaced in Photo when a rotated copy is made.
        /// </summary>
        private Texture2D imgPhoto;

        /// <summary>
        /// Full path of the PNG written by Photo. ShareSave and ShareShare pass it to native code,
        /// and ShareReturn resets it to null, so those actions only have a file between a capture
        /// and the next return.
        /// </summary>
        private string imageUrl;

        public GameObject ShowPhotoResult;

        public GameObject ShowPhotoResultBG;

        public DeviceOrientation ScreenState;

        public GameObject ScanPanel;  //扫描Panel

        public GameObject Btn_Scanning;  //开始扫描按钮

        public GameObject Btn_QR;  //扫码按钮

        public GameObject CamerawaitingLoading;

        public GameObject ShareListPanel;

        public GameObject BackgroundPlane;

        /// <summary>
        /// True from AddVuforiaScene until RemoveVuforiaScene, marking whether the additive
        /// VuforiaScene was requested.
        /// </summary>
        public bool _isInitVuforiaScene;

        /// <summary>
        /// Shape of one entry in a cloud target's metadata JSON. LitJson fills these properties by
        /// matching key names, so renaming a property breaks parsing. Every value is a string, and
        /// HandleNewTargetResult converts sizes and positions with float.Parse when it uses them.
        /// </summary>
        public class targetData
        {
            public string iosAddr { get; set; }
            public string andAddr { get; set; }
            public string winAddr { get; set; }
            public string iosSize { get; set; }
            public string andSize { get; set; }
            public string winSize { get; set; }
            public string ar_target_width { get; set; }
            public string script_name { get; set; }
            public string vid_width { get; set; }
            public string vid_height { get; set; }
            public string vid_location { get; set; }

            public string ar_name { get; set; }
            public string ar_position { get; set; }
            public string ar_pwidth { get; set; }
            public string ar_pheight { get; set; }

            public override string ToString()
            {
                return string.Format("iosAddr:{0};androidAddr:{1};winAddr:{2};iosSize:{3};ar_target_width:{4};script_name:{5};vid_width:{6};vid_height:{7};vid_location:{8}; ar_name:{9}; ar_position:{10}; ar_pwidth:{11}; ar_pheight:{12}", iosAddr, andAddr, winAddr, iosSize, ar_target_width, script_name, vid_width, vid_height, vid_location, ar_name, ar_position, ar_pwidth, ar_pheight);
            }
        }

        /// <summary>
        /// Instantiates the photo panel and the scan panel and attaches them under 2D_UI/Layer_1.
        /// If that container is not found, both panels stay at the scene root without being
        /// stretched. Finishes by leaving ScanPanel active inside the still-inactive
        /// ScanPhotoPanel, so ShowModule(true) reveals the scan entry screen directly.
        /// </summary>
        public void Init()
        {
            GameObject scanphotopanel = Resources.Load("UI/3_2DScanModule/ScanPhotoPanel") as GameObject;
            scanphotopanel = Instantiate(scanphotopanel);
            scanphotopanel.name = "ScanPhotoPanel";

            GameObject layer1UI = GameObject.Find("2D_UI/Layer_1");
            if (layer1UI != null)
            {
                scanphotopanel.transform.SetParent(layer1UI.transform);
                UITools.FullParent(scanphotopanel);
            }

            ScanPhotoPanel = scanphotopanel;
            ScanPhotoPanel.SetActive(false);

            // The return and cache buttons start hidden, and the whole photo toolbar stays hidden
            // until something outside this class shows it. ShareReturn reshows it only while an
            // augmentation exists.
            TakephotoReturn = ScanPhotoPanel.transform.Find("TakephotoReturn").gameObject;
            TakephotoReturn.transform.Find("Btn_Return").gameObject.SetActive(false);
            TakephotoReturn.transform.Find("Btn_Cache").gameObject.SetActive(false);
            TakephotoReturn.SetActive(false);

            ReturnDownloadShare = ScanPhotoPanel.transform.Find("ReturnDownloadShare").gameObject;
            ReturnDownloadShare.SetActive(false);

            //拍照后按钮
            ShowPhotoResultBG = ScanPhotoPanel.transform.Find("ReturnDownloadShare/BG").gameObject;
            ShowPhotoResult = ScanPhotoPanel.transform.Find("ReturnDownloadShare/BG/Photoshow").gameObject;

            //拍照
            UGUIEventListener.Get(TakephotoReturn.transform.Find("Btn_Takephoto").gameObject).onClick = TakePhoto;
            //back
            UGUIEventListener.Get(ReturnDownloadShare.transform.Find("TakephotoResult/BtnReturn").gameObject).onClick = ShareBack;
            //拍照后的保存按钮
            UGUIEventListener.Get(ReturnDownloadShare.transform.Find("TakephotoResult/BtnDownload").gameObject).onClick = ShareSave;
            //分享界面
            UGUIEventListener.Get(ReturnDownloadShare.transform.Find("TakephotoResult/BtnShare").gameObject).onClick = OpenShareOptionPanel;

            //back
            UGUIEventListener.Get(ScanPhotoPanel.transform.Find("TopBar/TopBar/Btn_Back").gameObject).onClick = OnBackBtnClick;

            // The scan panel is nested inside the photo panel, not beside it. Hiding
            // ScanPhotoPanel therefore also hides the scan entry screen.
            GameObject scanpanel = Resources.Load("UI/3_2DScanModule/ScanPanel") as GameObject;
            scanpanel = Instantiate(scanpanel);
            scanpanel.name = "ScanPanel";

            layer1UI = GameObject.Find("2D_UI/Layer_1");
            if (layer1UI != null)
            {
                scanpanel.transform.SetParent(scanphotopanel.transform);
                UITools.FullParent(scanpanel);

                UITools.FullParent(scanpanel.transform.Find("2DScanGuide").gameObject);
            }

            ScanPanel = scanpanel;
            ScanPanel.SetActive(true);
            //back
            UGUIEventListener.Get(ScanPanel.transform.Find("TopBar/TopBar/Btn_Back").gameObject).onClick = OnBackBtnClick;
        }

        #region 返回上一个场景

        // <summary>
        /// 返回上一个场景
        /// </summary>
        private void OnBackBtnClick(GameObject go)
        {
            // On notched devices the first four children of 2D_UI get a 102-unit bottom inset and
            // a 72-unit top inset for portrait. CloseScanPanel clears the bottom inset when
            // entering the AR view, and this restores it.
            if (GlobalData.isIphoneX)
            {
                RectTransform[] rects = new RectTransform[4];
                rects[0] = GameObject.Find("2D_UI").transform.GetChild(0).GetComponent<RectTransform>();
                rects[1] = GameObject.Find("2D_UI").transform.GetChild(1).GetComponent<RectTransform>();
                rects[2] = GameObject.Find("2D_UI").transform.GetChild(2).GetComponent<RectTransform>();
                rects[3] = GameObject.Find("2D_UI").transform.GetChild(3).GetComponent<RectTransform>();

                foreach (RectTransform rect in rects)
                {
                    rect.offsetMin = new Vector2(0, 102);
                    rect.offsetMax = new Vector2(0, -72);
                }
            }
            // Locks to portrait only. Every autorotate flag except portrait is cleared so the
            // device cannot rotate the 2D screens.
            Screen.orientation = ScreenOrientation.Portrait;

            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = false;
            // The same back button serves two screens. If the scan entry panel is showing, the
            // user leaves the module for the asset store tab; otherwise the user is in the AR view
            // and is sent back to the entry panel.
            if (ScanPanel.activeInHierarchy)
            {
                ScenesModuleController.Instance.SceneTableBar.SetActive(true);
                ScenesModuleController.Instance.SceneTableBar.transform.parent.gameObject.SetActive(true);
                ScenesModuleController.Instance.ToggleAssetStoreisOn = true;
                ScenesModuleController.Instance.OnAssetStoreClick(null);
            }
            else
            {
                // Re-attaches the entry button handlers that OnStartImageTracking removed, so the
                // user can start scanning again. VuforiaScene is not unloaded here.
                ScanPanel.SetActive(true);
                CamerawaitingLoading.SetActive(false);
                UGUIEventListener.Get(Btn_Scanning).onClick += OnStartImageTracking;
                UGUIEventListener.Get(Btn_QR).onClick += UserModuleController.Instance.OnAddBusiness;
            }
        }

        #endregion 返回上一个场景

        #region 拍照

        /// <summary>
        ///点击拍照
        /// </summary>
        public void TakePhoto(GameObject go)
        {
            //记录拍摄前设备方向
            ScreenOrientation screenState = Screen.orientation;
            // currentAugmentation must already be set by replaceAugmentationObj, because it is
            // read here without a check. Its audio sources, including inactive children, are
            // disabled and its video is paused so nothing plays while the photo is reviewed.
            // ShareReturn turns them back on.
            AudioSource[] audios = currentAugmentation.GetComponentsInChildren<AudioSource>(true);
            if (audios.Length > 0)
            {
                foreach (var audio in audios)
                {
                    audio.enabled = false;
                }
            }
            if (currentAugmentation.GetComponent<VideoPlayer>())
            {
                currentAugmentation.GetComponent<VideoPlayer>().Pause();
            }

            // The orientation before the capture was stored in screenState above. That value is
            // handed to Photo so the preview can be rotated to match the way the device was held.
            Screen.orientation = ScreenOrientation.Portrait;

            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = false;

            // Stopping the camera freezes the AR background before Photo reads the frame.
            // ShareReturn starts it again.
            CameraDevice.Instance.Stop();
            StartCoroutine(Photo(screenState));
        }

        /// <summary>
        /// Captures the current frame, saves it, and shows the preview. Expects TakePhoto to have
        /// stopped the camera and locked the screen to portrait first.
        /// </summary>
        IEnumerator Photo(ScreenOrientation so)
        {
            // A downloading movie shows a persistent caching prompt. That prompt is closed here so
            // it does not appear in the capture, and ShareReturn shows it again if the download is
            // still running.
            if (currentAugmentation.GetComponent<ScriptMovieBase>())
            {
                if (currentAugmentation.GetComponent<ScriptMovieBase>().isDownloading)
                {
                    PromptModuleController.Instance.TurnOffPrompt();
                }
            }
            ScenesModuleController.Instance.isTakingPhoto = true;
            TakephotoReturn.SetActive(false);
            // Waiting for the end of the frame means rendering has finished, so ReadPixels copies
            // the completed screen. Because TakephotoReturn was hidden just before, the photo
            // buttons are not in the shot.
            yield return new WaitForEndOfFrame();
            int width = Screen.width;
            int height = Screen.height;
            // RGB24 with no mipmaps: the capture is opaque and covers the whole screen at its
            // current pixel size.
            imgPhoto = new Texture2D(width, height, TextureFormat.RGB24, false);
            imgPhoto.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            imgPhoto.Apply();
            byte[] byt = imgPhoto.EncodeToPNG();
            //图片保存路径
            imageUrl = Application.persistentDataPath + "/" + Time.time + ".png";
            Debug.Log(imageUrl);
            FileInfo file = new FileInfo(imageUrl);
            //以只写方式打开或创建一个文件
            Stream sw;
            // Creates the file if it is missing and otherwise opens the existing one for writing
            // from position 0.
            if (!file.Exists)
            {
                sw = file.Create();
            }
            else
            {
                sw = file.OpenWrite();
            }
            //区块写入数据 写入1个区块 开始位置为0 长度为byt的长度
            sw.Write(byt, 0, byt.Length);
            sw.Close();
            sw.Dispose();
            //修改手机拍摄照片方向
            Texture2D shot = imgPhoto;
            // Maps the orientation at capture time to a preview rotation. LandscapeLeft and
            // LandscapeRight use the 90-degree copy in opposite directions, upside-down uses a
            // 180-degree copy, and portrait keeps the original texture.
            if (so == ScreenOrientation.LandscapeLeft)
            {
                imgPhoto = Rotate(imgPhoto, true); //旋转90度
            }
            else if (so == ScreenOrientation.LandscapeRight)
            {
                imgPhoto = Rotate(imgPhoto, false); //旋转-90度
            }
            else if (so == ScreenOrientation.PortraitUpsideDown)
            {
                imgPhoto = RotateTexture(imgPhoto, 180);
            }
            //旋转后释放原图
            if (imgPhoto != shot)
            {
                // Each rotation returns a new texture, so the unrotated capture is destroyed here.
                // When no rotation happened, imgPhoto and shot are the same object and it is kept.
                Destroy(shot);
            }

            ShowPhotoResultBG.SetActive(true);
            ShowPhotoResult.GetComponent<RawImage>().texture = imgPhoto;
            // The preview is sized to the 2D_UI root, so it fills the UI canvas whatever the
            // texture's own dimensions are.
            ShowPhotoResult.GetComponent<RectTransform>().sizeDelta = GameObject.Find("2D_UI").GetComponent<RectTransform>().sizeDelta;
            ScreenState = Input.deviceOrientation;
            // The success message is queued first, and ShowPromptMethod then displays queued text
            // for 2 seconds at the screen centre.
            PromptModuleController.Instance.PromptMessage.Enqueue("拍摄成功");

            PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);

            ReturnDownloadShare.SetActive(true);
        }

        /// <summary>
        /// Returns a new height-by-width texture rotated a quarter turn by copying pixel by pixel.
        /// For a 4x3 source with isLeft, pixel (i,j) goes to (j, 3-i), so (0,0) lands at (0,3) and
        /// (3,2) at (2,0). Without isLeft it goes to (2-j, i), so (0,0) lands at (2,0). The source
        /// must be CPU-readable for GetPixel.
        /// </summary>
        public Texture2D Rotate(Texture2D texture, bool isLeft)
        {
            int width = texture.width; //长
            int height = texture.height; //宽
            Texture2D rotationImg = new Texture2D(height, width); //宽*长
            for (int i = 0; i < width; ++i)
            {
                for (int j = 0; j < height; ++j)
                {
                    Color pix = texture.GetPixel(i, j);//依次得到每个点的颜色
                    if (isLeft)
                    {
                        rotationImg.SetPixel(j, width - 1 - i, pix);//翻转坐标。网上教程没有-1
                    }
                    else
                    {
                        rotationImg.SetPixel(height - 1 - j, i, pix);//翻转坐标。网上教程没有-1
                    }
                }
            }
            rotationImg.Apply();
            return rotationImg;
        }

        /// <summary>
        /// Rotates by an arbitrary angle around the texture centre using inverse mapping. Each
        /// destination pixel looks up the source pixel it came from, and the result has the same
        /// width and height as the input. Photo uses it only for 180 degrees.
        /// </summary>
        Texture2D RotateTexture(Texture2D texture, float eulerAngles)
        {
            int x;
            int y;
            int i;
            int j;
            // Converts degrees to radians. For 180, phi is about pi, sn is about 0 and cs is about
            // -1, so the lookups below become roughly x = 2*xc - i and y = 2*yc - j, which mirrors
            // both axes.
            float phi = eulerAngles / (180 / Mathf.PI);
            float sn = Mathf.Sin(phi);
            float cs = Mathf.Cos(phi);
            Color32[] arr = texture.GetPixels32();
            Color32[] arr_2 = new Color32[arr.Length];
            int W = texture.width;
            int H = texture.height;
            int xc = W / 2;
            int yc = H / 2;

            for (j = 0; j < H; j++)
            {
                for (i = 0; i < W; i++)
                {
                    // Every destination pixel starts as transparent black. Pixels whose source
                    // falls outside the texture keep that value; for example, with W = 4 and xc =
                    // 2, column i = 0 maps to x = 4, which is out of range.
                    arr_2[j * W + i] = new Color32(0, 0, 0, 0);

                    x = (int)(cs * (i - xc) + sn * (j - yc) + xc);
                    y = (int)(-sn * (i - xc) + cs * (j - yc) + yc);

                    if ((x > -1) && (x < W) && (y > -1) && (y < H))
                    {
                        // Pixels are stored row by row from the bottom, so index y*W + x addresses
                        // column x of row y in both arrays.
                        arr_2[j * W + i] = arr[y * W + x];
                    }
                }
            }
            Texture2D new_tex = new Texture2D(W, H);
            new_tex.SetPixels32(arr_2);
            new_tex.Apply();
            return new_tex;
        }

        /// <summary>
        /// 从返回按钮退出分享界面
        /// </summary>
        public void ShareBack(GameObject go)
        {
            // Started by name, so it could also be stopped by name with StopCoroutine.
            StartCoroutine("ShareReturn");
        }

        /// <summary>
        /// Undoes the photo state in reverse order: restart the camera, wait, resume the
        /// augmentation's media, discard the capture and restore auto-rotation.
        /// </summary>
        IEnumerator ShareReturn()
        {
            CameraDevice.Instance.Start();

            // The 1.5-second wait gives the restarted camera time to deliver frames before audio
            // and video resume.
            yield return new WaitForSeconds(1.5f);
            // Media is resumed only when the scan line material's _ScanMode reads 0 after
            // truncating to int. Otherwise the audio and video stay off and the photo toolbar is
            // not shown again.
            if ((int)FindObjectOfType<VuforiaCloudRecoTrackableEventHandler>().m_ScanLine.GetFloat("_ScanMode") == 0)
            {
                if (currentAugmentation != null)
                {
                    AudioSource[] audios = currentAugmentation.GetComponentsInChildren<AudioSource>(true);
                    if (audios.Length > 0)
                    {
                        foreach (var audio in audios)
                        {
                            audio.enabled = true;
                        }
                    }
                    TakephotoReturn.SetActive(true);
                }
                if (currentAugmentation && currentAugmentation.GetComponent<VideoPlayer>())
                {
                    currentAugmentation.GetComponent<VideoPlayer>().Play();
                    // Repeats the caching prompt that Photo closed. ShowPromptMethodNoTime keeps
                    // it on screen without a timeout.
                    if (currentAugmentation.GetComponent<ScriptMovieBase>().isDownloading)
                    {
                        PromptModuleController.Instance.PromptMessage.Enqueue("视频缓存中");//点击返回

                        PromptModuleController.Instance.ShowPromptMethodNoTime(Vector3.zero, false);
                    }
                }
            }
            // This flag was set in Photo. Clearing it here marks the end of the photo session for
            // ScenesModuleController.
            ScenesModuleController.Instance.isTakingPhoto = false;

            ReturnDownloadShare.SetActive(false);
            imageUrl = null;
            // The preview texture is owned by this class, and destroying it frees its memory. The
            // saved PNG file stays on disk.
            Destroy(imgPhoto);

            // Returns to the AR view's rotation rules: any orientation except upside-down.
            Screen.orientation = ScreenOrientation.AutoRotation;
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = false;
        }

        /// <summary>
        /// 保存照片
        /// </summary>
        public void ShareSave(GameObject go)
        {
            // The saving prompt is shown for 2 seconds no matter which platform branch runs. On
            // platforms other than "and" and "ios" nothing is saved.
            PromptModuleController.Instance.PromptMessage.Enqueue("保存中.....");
            //弹出提示语
            PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);

            //保存照片
            if (GlobalData.Platform == "and")
            {
                // Passes the path of the PNG written by Photo. After ShareReturn this path is
                // null.
                AndUnityInteractive.SaveImage(imageUrl);
            }
            else if (GlobalData.Platform == "ios")
            {
                IOSAndUnityInteractive.SaveImage(imageUrl);
            }
        }

        /// <summary>
        ///打开分享选项菜单
        /// </summary>
        public void OpenShareOptionPanel(GameObject go)
        {
            InitShareListPanel(ScanPhotoPanel);
        }

        /// <summary>
        /// 加载分享列表界面
        /// </summary>
        public void InitShareListPanel(GameObject parent)
        {
            // Instantiates a new share sheet on every call and keeps only the latest one in
            // ShareListPanel. That instance is the one ExitShareInformationPanel destroys.
            GameObject prefab = Resources.Load("UI/0_CommonModule/SharePanelItem") as GameObject;
            ShareListPanel = Instantiate(prefab) as GameObject;
            ShareListPanel.transform.SetParent(parent.transform);
            UITools.FullParent(ShareListPanel);

            // Registering in panelListAnd lets ClientStartManager treat the sheet as an open
            // panel. ExitShareInformationPanel removes it again.
            ClientStartManager.ClientStartManager.panelListAnd.Add(ShareListPanel);
            //关闭列表界面
            UGUIEventListener.Get(ShareListPanel).onClick = ExitShareInformationPanel;

            // The first two share buttons are greyed and get no handler here. Only Btnshare3 and
            // Btnshare4 are wired, and both go to ShareShare, which tells them apart by GameObject
            // name.
            ShareListPanel.transform.Find("SharePanel/Btnshare1").GetComponent<Image>().color = Color.grey;
            ShareListPanel.transform.Find("SharePanel/Btnshare2").GetComponent<Image>().color = Color.grey;
            //分享至朋友圈
            UGUIEventListener.Get(ShareListPanel.transform.Find("SharePanel/Btnshare3").gameObject).onClick = ShareShare;
            //分享给微信好友
            UGUIEventListener.Get(ShareListPanel.transform.Find("SharePanel/Btnshare4").gameObject).onClick = ShareShare;
        }

        /// <summary>
        /// 关闭分享界面
        /// </summary>
        public void ExitShareInformationPanel(GameObject go)
        {
            // Destroy takes effect at the end of the frame, so the reference is still valid for
            // the Remove call that follows.
            Destroy(ShareListPanel);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(ShareListPanel);
        }

        /// <summary>
        /// 分享图片
        /// </summary>
        /// <param name="go"></param>
        public void ShareShare(GameObject go)
        {
            // Picks the ShareController channel argument from the clicked button's name: Btnshare3
            // passes 1 and Btnshare4 passes 0. Any other name does nothing.
            switch (go.name)
            {
                case "Btnshare3":
                    ShareController.Instance.ShareImage(imageUrl, 1);
                    break;
                case "Btnshare4":
                    ShareController.Instance.ShareImage(imageUrl, 0);
                    break;
            }
        }

        #endregion 拍照

        #endregion

        #region 图像识别相关变量和方法
        /// <summary>
        /// Anchor under which the active augmentation is placed. HandleTargetFinderResult also
        /// reads its third child (index 2) to decide whether to resend a scan.
        /// </summary>
        public Transform CloudTarget;

        /// <summary>
        /// Augmentation currently parented under CloudTarget. TakePhoto and ShareReturn read its
        /// audio and video components.
        /// </summary>
        public Transform currentAugmentation;
        /// <summary>
        /// Parent that currentAugmentation had before it was moved under CloudTarget, so it can be
        /// put back when another target replaces it. For freshly instantiated augmentations this is
        /// null, meaning the scene root.
        /// </summary>
        Transform contentManagerParent = null;
        public string currentTargetName;
        public string lastTargetName;
        /// <summary>
        /// Cache from cloud target name to its instantiated augmentation, so a target seen again is
        /// reused instead of reloaded. Start creates it, so results must not arrive before Start
        /// has run.
        /// </summary>
        public Dictionary<string, GameObject> Augmentations;

        /// <summary>
        /// Runs as a coroutine because the panels do not exist until Init runs. It polls once per
        /// frame until ScanPanel is set, then looks up the entry buttons and loading indicator
        /// inside it.
        /// </summary>
        IEnumerator Start()
        {
            while (ScanPanel == null)
            {
                yield return null;
            }
            Btn_Scanning = ScanPanel.transform.Find("Btn_Scanning").gameObject;
            // Assigning with = replaces any earlier handlers. OnStartImageTracking later removes
            // these with -=, and OnBackBtnClick or RemoveVuforiaScene add them back.
            UGUIEventListener.Get(Btn_Scanning).onClick = OnStartImageTracking;

            Btn_QR = ScanPanel.transform.Find("Btn_QR").gameObject;
            UGUIEventListener.Get(Btn_QR).onClick = UserModuleController.Instance.OnAddBusiness;
            Augmentations = new Dictionary<string, GameObject>();
            CamerawaitingLoading = ScanPanel.transform.Find("Loading").gameObject;
            CamerawaitingLoading.SetActive(false);
        }

        /// <summary>
        /// Returns the cached augmentation for a target name, or null when the key is absent. Only
        /// the missing-key case yields null, because a found value is used right away.
        /// </summary>
        GameObject GetValuefromDictionary(Dictionary<string, GameObject> dictionary, string key)
        {
            Debug.Log("<color=blue>GetValuefromDictionary() called.</color>");
            if (dictionary == null)
            {
                Debug.Log("dictionary is null");
            }
            if (dictionary.ContainsKey(key))
            {
                Debug.Log("key: " + key);
                GameObject value;
                dictionary.TryGetValue(key, out value);
                Debug.Log("value: " + value.name);
                return value;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Moves an augmentation under CloudTarget and hands the previous one back to its old
        /// parent. If the augmentation is already under CloudTarget, nothing changes, so repeated
        /// detections of the same target are cheap.
        /// </summary>
        void replaceAugmentationObj(GameObject augmentation)
        {
            // This code can be called each time a target is found, not just the first time.
            // So, let's only call the instantiate the first time.
            if (augmentation == null)
            {
                return;
            }
            if (augmentation.transform.parent != CloudTarget.transform)
            {
                // The old augmentation is detached only if it still sits under CloudTarget. Its
                // renderers are moved to the UI layer and disabled, so it stops drawing in the AR
                // view while staying cached in Augmentations.
                if (currentAugmentation != null)
                {
                    if (currentAugmentation.parent == CloudTarget)
                    {
                        currentAugmentation.SetParent(contentManagerParent);
                        // This checks the incoming augmentation, not the outgoing one. The
                        // outgoing object's local position is reset only when the new one has no
                        // VideoPlayer.
                        if (!augmentation.GetComponent<VideoPlayer>())
                        {
                            currentAugmentation.transform.localPosition = Vector3.zero;
                        }
                        Renderer[] rendererComponents = currentAugmentation.GetComponentsInChildren<Renderer>();
                        foreach (Renderer component in rendererComponents)
                        {
                            component.gameObject.layer = (LayerMask.NameToLayer("UI"));
                            component.enabled = false;
                        }
                    }
                }

                // The original parent is recorded before reparenting, because the next call uses
                // it to return this object.
                contentManagerParent = augmentation.transform.parent;
                currentAugmentation = augmentation.transform;
                augmentation.transform.SetParent(CloudTarget);
                // Local position and scale are reset only for objects that are neither videos nor
                // adaptive models. Those two kinds get their scale and position from metadata in
                // HandleNewTargetResult.
                if (!augmentation.GetComponent<VideoPlayer>())
                {
                    if (!augmentation.GetComponentInChildren<ScriptAdaptModel>())
                    {

                        augmentation.transform.localPosition = Vector3.zero;
                        augmentation.transform.localScale = Vector3.one;
                    }
                }

                // Renderers move to the Default layer but start disabled. The new augmentation is
                // therefore attached but invisible until something enables its renderers.
                Renderer[] rendererComponentsArray = augmentation.GetComponentsInChildren<Renderer>();
                foreach (Renderer component in rendererComponentsArray)
                {
                    component.gameObject.layer = (LayerMask.NameToLayer("Default"));
                    component.enabled = false;
                }
            }
        }

        /// <summary>
        /// Entry point for each cloud recognition result. The metadata must be a JSON array, and
        /// only its first element is used.
        /// </summary>
        public void HandleTargetFinderResult(Vuforia.TargetFinder.TargetSearchResult targetSearchResult)
        {

            Debug.Log("<color=red>HandleTargetFinderResult(): </color>" + targetSearchResult.TargetName);

            targetData[] myObject = JsonMapper.ToObject<targetData[]>(targetSearchResult.MetaData);

            // A new target name shifts the old one into lastTargetName and reports the scan right
            // away. Detecting the same target again reports it only under the condition checked
            // below.
            if (currentTargetName != targetSearchResult.TargetName)
            {
                lastTargetName = currentTargetName;
                currentTargetName = targetSearchResult.TargetName;
                //发送扫描结果
                SendNewScanResult(myObject, targetSearchResult);
            }
            else
            {
                // ar扫描中判断消费点是否还有消费次数
                //如果已隐藏，重新请求扫到消费点
                Renderer[] all = CloudTarget.transform.GetChild(2).GetComponentsInChildren<Renderer>(true);
                // Looks at renderers under CloudTarget's third child, including inactive ones. If
                // any is disabled, the scan is reported again and the method returns before the
                // cached augmentation is reattached. The code's own note ties this to checking
                // whether the spot still has uses left.
                foreach (Renderer gBase in all)
                {
                    if (gBase.enabled == false)
                    {
                        //发送扫描结果
                        SendNewScanResult(myObject, targetSearchResult);

                        return;
                    }
                }
            }

            Debug.Log(targetSearchResult.MetaData);

            // The cache is checked first. Only a target with no entry reaches
            // HandleNewTargetResult, so its Augmentations.Add never sees a duplicate key.
            GameObject value = GetValuefromDictionary(Augmentations, targetSearchResult.TargetName);
            if (value != null)
            {
                replaceAugmentationObj(value);
            }
            else
            {
                HandleNewTargetResult(targetSearchResult, myObject);
            }
        }

        /// <summary>
        /// Starts two network requests for the first metadata entry's ar_name: a fire-and-forget
        /// scan report, then a consumption check that also sends the device identifier. The
        /// consumption response is only logged, and canShowResult is set inside the callback after
        /// this method has already returned.
        /// </summary>
        void SendNewScanResult(targetData[] myObject, Vuforia.TargetFinder.TargetSearchResult targetSearchResult)
        {
            // WriteData entries are set immediately before each WriteSend, so each request carries
            // the values written just before it.
            NetWorkManagerModuleController.Instance.WriteData("ar_name",myObject[0].ar_name);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_SendARScanResult));

            bool canShowResult = true;
            Debug.Log("设备的唯一标识符: " + SystemInfo.deviceUniqueIdentifier + " ; 识别物ar_name: " + myObject[0].ar_name);
            NetWorkManagerModuleController.Instance.WriteData("device_num", SystemInfo.deviceUniqueIdentifier);
            NetWorkManagerModuleController.Instance.WriteData("ar_name", myObject[0].ar_name);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_ScanConsumption), (Obj) =>
            {
                WWW www = Obj as WWW;
                Debug.Log("RPC_C2G_ScanConsumption:" + www.text);
                // A response of "noPoint" sets the flag to false and returns early. A response of
                // "200" sets it to true. Any other text leaves it true.
                if (www.text == "noPoint")   //线下
                {
                    canShowResult = false;
                    return;
                }
                else if (www.text == "200")   //线下
                {
                    canShowResult = true;
                }
                Debug.Log("是否可以显示识别物体：" + canShowResult);
            });
        }

        /// <summary>
        /// Builds a new augmentation from the Resources prefab named by script_name and caches it
        /// under the target name. A script_name with no matching branch creates nothing and caches
        /// nothing.
        /// </summary>
        void HandleNewTargetResult(Vuforia.TargetFinder.TargetSearchResult targetSearchResult, targetData[] myObject)
        {
            // Video augmentation sized to fit inside the AR picture while keeping the video's
            // aspect ratio. The mesh is flattened to 0.0001 on Y, and the result is stored as
            // ScriptMovieBase.fixedScale.
            if (myObject[0].script_name == "ScriptMovieBase")
            {
                GameObject prefab = Resources.Load("CloudRecoTarget/ScriptMovieBase") as GameObject;
                GameObject augmentation = Instantiate(prefab) as GameObject;
                Augmentations.Add(targetSearchResult.TargetName, augmentation);

                // The object's name carries the video location from the metadata, not the target
                // name.
                augmentation.name = myObject[0].vid_location;
                float fenziar;
                float fenzivid;

                // fenziar and fenzivid are the longer side of the picture and of the video.
                // Dividing by them normalises each side to at most 1, so every shape is compared
                // within a unit box.
                if (float.Parse(myObject[0].ar_pwidth) >= float.Parse(myObject[0].ar_pheight))
                {
                    fenziar = float.Parse(myObject[0].ar_pwidth);
                }
                else
                {
                    fenziar = float.Parse(myObject[0].ar_pheight);
                }
                if (float.Parse(myObject[0].vid_width) >= float.Parse(myObject[0].vid_height))
                {
                    fenzivid = float.Parse(myObject[0].vid_width);
                }
                else
                {
                    fenzivid = float.Parse(myObject[0].vid_height);
                }
                // For positive sizes one of the three branches always matches, because each
                // normalised pair has a side equal to 1. Example: picture 400x300 gives (1, 0.75)
                // and video 1920x1080 gives (1, 0.5625). The video fits on both sides, so the
                // first branch sets scale X = 0.1 and Z = 0.05625.
                if (float.Parse(myObject[0].ar_pwidth) / fenziar >= float.Parse(myObject[0].vid_width) / fenzivid &&
                    float.Parse(myObject[0].ar_pheight) / fenziar >= float.Parse(myObject[0].vid_height) / fenzivid)
                {
                    augmentation.transform.localScale = new Vector3(float.Parse(myObject[0].vid_width) / fenzivid / 10, 0.0001f, float.Parse(myObject[0].vid_height) / fenzivid / 10);
                }
                else if (float.Parse(myObject[0].ar_pwidth) / fenziar >= float.Parse(myObject[0].vid_width) / fenzivid &&
                         float.Parse(myObject[0].ar_pheight) / fenziar < float.Parse(myObject[0].vid_height) / fenzivid)
                {
                    // The video is taller than the picture, so it is fitted to the picture's
                    // height. Example: picture 400x300 with a 1000x1000 video gives X =
                    // 1000*300/400/1000/10 = 0.075 and Z = 300/400/10 = 0.075.
                    augmentation.transform.localScale = new Vector3((float.Parse(myObject[0].vid_width) * float.Parse(myObject[0].ar_pheight)) / fenziar / fenzivid / 10,
                                                                     0.0001f, float.Parse(myObject[0].ar_pheight) / fenziar / 10);
                }
                else if (float.Parse(myObject[0].ar_pwidth) / fenziar < float.Parse(myObject[0].vid_width) / fenzivid &&
                         float.Parse(myObject[0].ar_pheight) / fenziar >= float.Parse(myObject[0].vid_height) / fenzivid)
                {
                    // The video is wider than the picture, so it is fitted to the picture's width.
                    // Example: picture 300x400 with a 1000x1000 video gives X = 300/400/10 = 0.075
                    // and Z = 300*1000/400/1000/10 = 0.075.
                    augmentation.transform.localScale = new Vector3(float.Parse(myObject[0].ar_pwidth) / fenziar / 10, 0.0001f, (float.Parse(myObject[0].ar_pwidth) * float.Parse(myObject[0].vid_height)) / fenziar / fenzivid / 10);
                }

                replaceAugmentationObj(augmentation);

                // ar_position is a comma-separated "x,y,z" scaled by 0.01, so "10,0,-5" becomes
                // (0.1, 0, -0.05). Here it sets the world position; the ScriptAlphaMovie branch
                // sets the local position instead.
                if (!String.IsNullOrEmpty(myObject[0].ar_position))
                {
                    string[] strTemplates = myObject[0].ar_position.Split(',');
                    augmentation.transform.position = new Vector3(float.Parse(strTemplates[0]) * 0.01f,
                                                                  float.Parse(strTemplates[1]) * 0.01f,
                                                                  float.Parse(strTemplates[2]) * 0.01f);

                }
                // The scale is stored after sizing so ScriptMovieBase keeps the fitted size.
                augmentation.GetComponent<ScriptMovieBase>().fixedScale = augmentation.transform.localScale;
            }
            else if (myObject[0].script_name == "ScriptAlphaMovie")
            {
                // Same fitting rules as ScriptMovieBase, but this object is reparented under
                // CloudTarget before it is scaled. Its position is then applied as a local offset
                // from the target.
                GameObject prefab = Resources.Load("CloudRecoTarget/ScriptAlphaMovie") as GameObject;
                GameObject augmentation = Instantiate(prefab) as GameObject;
                Augmentations.Add(targetSearchResult.TargetName, augmentation);

                augmentation.name = myObject[0].vid_location;
                replaceAugmentationObj(augmentation);

                float fenziar;
                float fenzivid;

                if (float.Parse(myObject[0].ar_pwidth) >= float.Parse(myObject[0].ar_pheight))
                {
                    fenziar = float.Parse(myObject[0].ar_pwidth);
                }
                else
                {
                    fenziar = float.Parse(myObject[0].ar_pheight);
                }
                if (float.Parse(myObject[0].vid_width) >= float.Parse(myObject[0].vid_height))
                {
                    fenzivid = float.Parse(myObject[0].vid_width);
                }
                else
                {
                    fenzivid = float.Parse(myObject[0].vid_height);
                }
                
                if (float.Parse(myObject[0].ar_pwidth)/fenziar >= float.Parse(myObject[0].vid_width) / fenzivid&&
                    float.Parse(myObject[0].ar_pheight) / fenziar >= float.Parse(myObject[0].vid_height) / fenzivid)
                {
                    augmentation.transform.localScale = new Vector3(float.Parse(myObject[0].vid_width)/fenzivid / 10, 0.0001f,
                                                                      float.Parse(myObject[0].vid_height) / fenzivid/ 10);
                }
                else if(float.Parse(myObject[0].ar_pwidth) / fenziar >= float.Parse(myObject[0].vid_width) / fenzivid&&
                        float.Parse(myObject[0].ar_pheight) / fenziar < float.Parse(myObject[0].vid_height) / fenzivid)
                {
                    augmentation.transform.localScale = new Vector3((float.Parse(myObject[0].vid_width) * float.Parse(myObject[0].ar_pheight)) / fenziar/ fenzivid / 10,
                                                                     0.0001f, float.Parse(myObject[0].ar_pheight) / fenziar / 10);
                }
                else if (float.Parse(myObject[0].ar_pwidth) / fenziar < float.Parse(myObject[0].vid_width) / fenzivid &&
                         float.Parse(myObject[0].ar_pheight) / fenziar >= float.Parse(myObject[0].vid_height) / fenzivid)
                {
                    augmentation.transform.localScale = new Vector3(float.Parse(myObject[0].ar_pwidth) / fenziar / 10, 0.0001f, (float.Parse(myObject[0].ar_pwidth) * float.Parse(myObject[0].vid_height)) / fenziar/ fenzivid / 10);
                }

                if (!String.IsNullOrEmpty(myObject[0].ar_position))
                {
                    string[] strTemplates = myObject[0].ar_position.Split(',');

                    augmentation.transform.localPosition= new Vector3(float.Parse(strTemplates[0]) * 0.01f,
                                                                      float.Parse(strTemplates[1])* 0.01f,
                                                                      float.Parse(strTemplates[2]) * 0.01f);
                }
                // The ScriptAlphaMovie prefab is read through its ScriptMovieBase component to
                // store the fitted scale.
                augmentation.GetComponent<ScriptMovieBase>().fixedScale = augmentation.transform.localScale;
            }
            else if (myObject[0].script_name == "ScriptButtonSound")
            {
                GameObject prefab = Resources.Load("CloudRecoTarget/ScriptButtonSound") as GameObject;
                GameObject augmentation = Instantiate(prefab) as GameObject;
                augmentation.name = myObject[0].ar_name;
                // Button, model and product-info augmentations receive the raw metadata string and
                // keep their prefab scale. replaceAugmentationObj then resets their local position
                // and scale.
                augmentation.GetComponent<ScriptButtonSound>().metaData = targetSearchResult.MetaData;
                Augmentations.Add(targetSearchResult.TargetName, augmentation);
                replaceAugmentationObj(augmentation);

            }
            else if (myObject[0].script_name == "ScriptModelBase")
            {
                GameObject prefab = Resources.Load("CloudRecoTarget/ScriptModelBase") as GameObject;
                GameObject augmentation = Instantiate(prefab) as GameObject;
                augmentation.name = myObject[0].ar_name;
                augmentation.GetComponent<ScriptModelBase>().metaData = targetSearchResult.MetaData;
                Augmentations.Add(targetSearchResult.TargetName, augmentation);
                replaceAugmentationObj(augmentation);

            }
            else if (myObject[0].script_name == "ScriptShowProductInfo")
            {
                GameObject prefab = Resources.Load("CloudRecoTarget/ScriptShowProductInfo") as GameObject;
                GameObject augmentation = Instantiate(prefab) as GameObject;
                augmentation.name = myObject[0].ar_name;
                augmentation.GetComponent<ScriptShowProductInfo>().metaData = targetSearchResult.MetaData;
                Augmentations.Add(targetSearchResult.TargetName, augmentation);
                replaceAugmentationObj(augmentation);

            }
            else if (myObject[0].script_name == "ScriptAdaptModel")
            {
                GameObject prefab = Resources.Load("CloudRecoTarget/ScriptAdaptModel") as GameObject;
                GameObject augmentation = Instantiate(prefab) as GameObject;
                augmentation.name = myObject[0].ar_name;
                augmentation.GetComponent<ScriptModelBase>().metaData = targetSearchResult.MetaData;
                // Uses the ScriptModelBase component with isAdaptModel set. Because it contains a
                // ScriptAdaptModel component, replaceAugmentationObj skips the pose reset, leaving
                // the scaling below in effect.
                augmentation.GetComponent<ScriptModelBase>().isAdaptModel = true;
                Augmentations.Add(targetSearchResult.TargetName, augmentation);
                replaceAugmentationObj(augmentation);
                if (!String.IsNullOrEmpty(myObject[0].ar_pwidth) && !String.IsNullOrEmpty(myObject[0].ar_pheight))
                {
                    // Normalises the longer picture side to 1. For 400x300, scale becomes (1, 1,
                    // 0.75); for 400x500, it becomes (0.8, 1, 1).
                    if (float.Parse(myObject[0].ar_pwidth) >= float.Parse(myObject[0].ar_pheight))
                    {
                        augmentation.transform.localScale = new Vector3(1, 1, float.Parse(myObject[0].ar_pheight) / float.Parse(myObject[0].ar_pwidth));
                    }

                    else
                    {
                        augmentation.transform.localScale = new Vector3(float.Parse(myObject[0].ar_pwidth) / float.Parse(myObject[0].ar_pheight), 1, 1);

                    }
                    // Sets world Y to half the scale's Y, which is 0.5 in both branches, and X and
                    // Z to 0.
                    augmentation.transform.position = new Vector3(0, augmentation.transform.localScale.y / 2, 0);
                }
            }


        }
        #endregion

        #region 打开/关闭2D扫描相关

        /// <summary>
        /// 打开/关闭2D扫描模式
        /// </summary>
        public void ShowModule(bool isShow)
        {
            // Does nothing until Init has created the panels.
            if (ScanPhotoPanel == null)
            {
                return;
            }

            // Hiding an active panel deactivates and unregisters it at once. Every other call,
            // whether showing or hiding an already inactive panel, goes through the cleanup and
            // ARKit checks below.
            if (!isShow && ScanPhotoPanel.activeInHierarchy)
            {
                ScanPhotoPanel.SetActive(isShow);
                ClientStartManager.ClientStartManager.panelListAnd.Remove(ScanPhotoPanel);

            }
            else
            {
                // Releases unloaded assets and runs a full garbage collection before the module
                // opens. Both can stall for a moment.
                Resources.UnloadUnusedAssets();
                //释放掉没用的资源
                System.GC.Collect();
                //gc垃圾回收。对程序没有引用的对象以及没用的对象进行释放内存。

                if (ARKitSLamModuleController.Instance.SavePanelItem != null)
                {
                    // While the ARKit module still has a SavePanelItem, the toggle is deferred to
                    // ShowScanPhotoPanel. That coroutine waits for the item to clear and then does
                    // the same steps as the else branch.
                    StartCoroutine("ShowScanPhotoPanel", isShow);
                }
                else
                {
                    ScanPhotoPanel.SetActive(isShow);
                    if (isShow)
                    {
                        ScenesModuleController.Instance.SceneTableBar.SetActive(false);
                        ClientStartManager.ClientStartManager.panelListAnd.Add(ScanPhotoPanel);
                    }
                    else
                    {
                        //作为一个2d扫描的入口，列表打开时背景不消失
                        ClientStartManager.ClientStartManager.panelListAnd.Remove(ScanPhotoPanel);
                    }

                    //退出ARkit模块
                    if (GlobalData.CurrentState == "Scan" && ARKitSLamModuleController.Instance.IsInitARKitScene)
                    {
                        // Leaving the ARKit scene happens only while GlobalData.CurrentState is
                        // "Scan" and the ARKit scene is marked initialised.
                        Debug.Log("移除Slam场景");
                        ARKitSLamModuleController.Instance.RemoveARKitScene();
                    }
                }
            }
        }

        /// <summary>
        /// Polls once per frame until the ARKit controller's SavePanelItem is null, then applies
        /// the same show or hide steps as ShowModule's immediate path.
        /// </summary>
        IEnumerator ShowScanPhotoPanel(bool isShow)
        {
            while (ARKitSLamModuleController.Instance.SavePanelItem != null)
            {
                yield return null;
            }
            ScanPhotoPanel.SetActive(isShow);
            if (isShow)
            {
                ScenesModuleController.Instance.SceneTableBar.SetActive(false);
                ClientStartManager.ClientStartManager.panelListAnd.Add(ScanPhotoPanel);
            }
            else
            {
                //作为一个2d扫描的入口，列表打开时背景不消失
                ClientStartManager.ClientStartManager.panelListAnd.Remove(ScanPhotoPanel);


            }

            //退出ARkit模块
            if (GlobalData.CurrentState == "Scan" && ARKitSLamModuleController.Instance.IsInitARKitScene)
            {
                Debug.Log("移除Slam场景");
                ARKitSLamModuleController.Instance.RemoveARKitScene();
            }
        }


        #endregion

        #region 2D扫描

        private void OnStartImageTracking(GameObject go)
        {
            CamerawaitingLoading.SetActive(true);
            // The entry button handlers are removed so repeated taps during loading cannot start
            // tracking twice. OnBackBtnClick and RemoveVuforiaScene add them back.
            UGUIEventListener.Get(Btn_Scanning).onClick -= OnStartImageTracking;
            UGUIEventListener.Get(Btn_QR).onClick -= UserModuleController.Instance.OnAddBusiness;

            //加载vuforiascene
            AddVuforiaScene();
            //关闭此界面
            StartCoroutine("CloseScanPanel");
        }
        /// <summary>
        /// 延时1秒关闭载入界面
        /// </summary>
        IEnumerator CloseScanPanel()
        {
            // Closes the entry screen after one second, giving the additive scene time to load
            // behind the loading indicator. RemoveVuforiaScene stops this coroutine by name if the
            // scene is removed first.
            yield return new WaitForSeconds(1f);
            ScanPanel.SetActive(false);
            // Switches to the AR view's rules: auto-rotate to any orientation except upside-down.
            Screen.orientation = ScreenOrientation.AutoRotation;
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = false;
            if (GlobalData.isIphoneX)
            {
                RectTransform[] rects = new RectTransform[4];
                rects[0] = GameObject.Find("2D_UI").transform.GetChild(0).GetComponent<RectTransform>();
                rects[1] = GameObject.Find("2D_UI").transform.GetChild(1).GetComponent<RectTransform>();
                rects[2] = GameObject.Find("2D_UI").transform.GetChild(2).GetComponent<RectTransform>();
                rects[3] = GameObject.Find("2D_UI").transform.GetChild(3).GetComponent<RectTransform>();

                foreach (RectTransform rect in rects)
                {
                    // Clears the 102-unit bottom inset on notched devices for the AR view. The
                    // 72-unit top inset from OnBackBtnClick is kept.
                    rect.offsetMin = new Vector2(0, 0);
                }
            }

        }

        /// <summary>
        /// add VuforiaScene
        /// </summary>
		void AddVuforiaScene()
        {
            // Loads VuforiaScene additively, only when it is not already loaded, so the current
            // scenes stay open. Sets ScenesModuleController.isCountTime.
            ScenesModuleController.Instance.isCountTime = true;
            if (!SceneManager.GetSceneByName("VuforiaScene").isLoaded)
            {
                SceneManager.LoadScene("VuforiaScene", LoadSceneMode.Additive);
            }
           
            // The entry panel stays visible with its loading indicator until CloseScanPanel hides
            // it.
            ScanPanel.SetActive(true);
            _isInitVuforiaScene = true;
            Debug.Log("AddVuforiaScene");

        }

        /// <summary>
        /// Remove the VuforiaScene
        /// </summary>
        public void RemoveVuforiaScene()
        {
           

            // The pending close is stopped first, so it cannot hide the entry panel after the
            // scene has been removed.
            StopCoroutine("CloseScanPanel");
            // Unloading is asynchronous. The scene may still be resident for a few frames after
            // this method returns.
            SceneManager.UnloadSceneAsync("VuforiaScene");
            _isInitVuforiaScene = false;
            ScanPanel.SetActive(true);
            CamerawaitingLoading.SetActive(false);
            // Uses = instead of +=, replacing any handlers left on the buttons, so each button
            // ends up with exactly one handler.
            UGUIEventListener.Get(Btn_Scanning).onClick = OnStartImageTracking;
            UGUIEventListener.Get(Btn_QR).onClick = UserModuleController.Instance.OnAddBusiness;
        }
        #endregion
    }

}
