/*
 * Builds and drives a resource detail page: Show calls Init to instantiate a fresh panel prefab
 * under 2D_UI/Layer_3 and cache its widgets by child path, then parses a JSON DetailData array and
 * fills titles, publisher, banner, description images, favorite state and a server-picked
 * recommendation strip, always reading element 0. Comments load in pages through LoadEvaluate,
 * with commentFrequency as the page number and Update asking for the next page once the last row's
 * divider line has scrolled high enough. Before a reload, the rows are swapped for same-sized
 * Blank placeholders; DeletePlaceHolder later removes them and restores the saved scroll offset.
 * Network and image requests run as coroutines stored in ProductIens, keyed by URL, comment id or
 * page, so OnGet and OnExit can stop them all. Other handlers open 3D and VR views by loading the
 * 3DModule scene additively and hiding 2D_UI, send likes, favorites, comments and keyboard-typed
 * replies, and show share and contact panels.
 */
using Assets.Script.Core.Helper;
using Assets.Script.Modules.AssetStoreModule;
using Assets.Script.Modules.ClientStartManager;
using Assets.Script.Modules.CommonModule;
using Assets.Script.Modules.RescourcesListModule;
using Assets.Script.Modules.SLamModule;
using Assets.Script.Modules.UserModule;
using Assets.Script.NetWorkManagerModule;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UGUIEventModule;
using WTFramework;
using Debug = Assets.Script.Core.Helper.Debug;

namespace Assets.Script.Modules.RescourcesDetailModule
{
    /// <summary>
    /// Init rebuilds the whole panel on every Show, so most public UI references below are
    /// overwritten from the new instance by child path. Values set on them in the Inspector do not
    /// survive a Show.
    /// </summary>
    public class RescourcesDetailModuleController : WTMonoSingleton<RescourcesDetailModuleController>
    {
        /// <summary>
        /// Resource id that ResourcesDetailsCommentsUI, OnGet, sharing and RefreshScore compare or
        /// send. It is not assigned in this class; the id parsed by Show goes into productId
        /// instead.
        /// </summary>
        public string pid;
        /// <summary>
        /// Only ChangeObtainButton reads this reference, and only when it is not null.
        /// </summary>
        public GameObject ObtainButton;

        public GameObject ResourcesDetailsCommentsPanel;   //资源详情页
        public GameObject ShareListPanel;                  //分享界面

        public GameObject ContactInformationItem;          //联系方式面板

        public GameObject CommentPanel;                    //存放评论的父物体

        public GameObject ScrollBanner;                    //横向滚动banner

        public GameObject Btn_Back;                        //返回按钮
        public GameObject Toggle_Details;                  //切换按钮---详情
        public GameObject Toggle_Evaluation;               //评价按钮
        public GameObject CommentParent;                   //评论区父物体
        public GameObject DetailsParent;                   //详情资料区父物体
        public GameObject CommentRoot;                     //评论内容父物体
        public GameObject TypeRoot;                        //分享方式父物体
        public GameObject CommentAllText;                  //全部评价文字
        public GameObject Message;                         //详情内容区

        public Text DetailTitle;                           //详情页——标题
        public Text DetailScore;                           //详情页——评分
        public Text DetailDownloads;                       //详情页——主创
        public Text DetailComments;                        //详情页——评价数量
        public Text DetailText;                            //详情页——详细内容

        public Text UserName;                              //详情页——主创名称
        public RawImage UserImage;                         //详情页——主创头像
        public Text UserIndustry;                          //详情页——主创行业
        public Text UserNameBusiness;                      //详情页——商家名称
        public RawImage UserImageBusiness;                 //详情页——商家头像
        public Text UserIndustryBusiness;                  //详情页——商家行业
        public Text CreativeTime;                          //详情页——创作时间
        public Text ReadCoount;                            //详情页——阅读量
        public Text TitleCompilation1;                     //详情页——顶部导航资源名称
        public GameObject Btn_3D;                          //详情页——3D模式按钮
        public GameObject Btn_Video;                       //详情页——视频按钮
        public GameObject TagParent;                       //详情页——资源标签父物体
        public GameObject ScrollRecommend;                 //详情页——好资源推荐父物体

        public GameObject Btn_Share;                       //详情页底部栏——分享按钮
        public GameObject Toggle_Favorite;                 //详情页底部栏——收藏按钮
        public GameObject Btn_Evaluation;                  //详情页底部栏——评价按钮
        public GameObject Btn_Contact;                     //详情页底部栏——联系按钮
        public GameObject Btn_Obtain;                      //详情页底部栏——获取按钮
        public GameObject Btn_Obtain2;                     //详情页底部栏——VR按钮
        public GameObject Btn_Apply;                       //详情页底部栏——应用按钮
        public GameObject TopBar;                          //详情页顶部状态栏

        public GameObject ResourcesImagePanel;             //详情轮播图

        /// <summary>
        /// Show fills this array from the detail JSON and Refresh replaces it. Every reader uses
        /// element 0, so an empty array makes the first access throw.
        /// </summary>
        public DetailData[] myObject2;                     //详情页接口数据数组

        /// <summary>
        /// Icon that OnGet hands to DownListAdd. Show sets it from the caller's texture, from the
        /// local cache, or later from a download callback. Until that download finishes, it still
        /// holds whatever was there before.
        /// </summary>
        public Texture IconTexurte;                        //详情页接口图片
        /// <summary>
        /// Content rect of the outer scroll view. Its anchoredPosition is copied into waitpoint
        /// before each comment reload and written back by DeletePlaceHolder.
        /// </summary>
        public RectTransform allContent;                   //记录滚动条位置
        /// <summary>
        /// Page number sent as "frequency" and appended to the ProductIens key. A full reload
        /// resets it to 1, and each non-empty page raises it by one.
        /// </summary>
        int commentFrequency = 1;                          //评论加载次数，便于分页
        /// <summary>
        /// Re-entry guard for OnFavorite. It is set when a favorite request starts and cleared in
        /// the Favorite callback, so taps made in between are ignored.
        /// </summary>
        public bool isclick = false;                       //收藏点击事件
        /// <summary>
        /// Id of the resource currently shown. OnExit uses it to find list items with this name and
        /// raise their read counts.
        /// </summary>
        private string productId;                          //当前资源id

        /// <summary>
        /// Root of the 2D interface. The 3D and VR loaders hide it and Exit3D shows it again;
        /// holding the reference is required because GameObject.Find cannot return it while it is
        /// inactive.
        /// </summary>
        private GameObject clientUI;                       //2D界面根物体

       
        /// <summary>
        /// Tracks running request coroutines by key: request URL, comment id or ShowComments plus
        /// page. When a key already exists, the stored enumerator is handed to StartCoroutineTask
        /// again and no new request is built. OnGet and OnExit stop and clear every entry.
        /// </summary>
        public Dictionary<string, IEnumerator> ProductIens = new Dictionary<string, IEnumerator>();  //存储协程，用于返回时关闭该页面时停止

        public void Init()
        {
            //清理旧ui
            if (ResourcesDetailsCommentsPanel != null)
            {
                // Destroy only takes effect at the end of the frame, so the old reference is still
                // usable when it is removed from panelListAnd on the next line.
                Destroy(ResourcesDetailsCommentsPanel);
                ClientStartManager.ClientStartManager.panelListAnd.Remove(ResourcesDetailsCommentsPanel);
            }
            // Re-enables favorite clicks, since the new panel starts with no request pending.
            isclick = false;                                  //设置可点击收藏按钮
            //初始化
            GameObject prefab = Resources.Load("UI/6_ResourceDetailModule/ResourcesDetailsCommentsPanel3") as GameObject;
            // The loaded asset is replaced by its instance. The name is fixed so the clone suffix
            // does not appear.
            prefab = Instantiate(prefab);
            prefab.name = "ResourcesDetailsCommentsPanel";
            //处理挂接
            GameObject parent = GameObject.Find("2D_UI/Layer_3");
            // When Layer_3 is absent, the panel stays at the scene root and is not stretched to a
            // parent.
            if (parent != null)
            {
                prefab.transform.SetParent(parent.transform);
                // SetParent has already appended the panel, so childCount includes it. With 10
                // children, a logged-in user gets index 6 and three existing siblings stay drawn
                // above it. Otherwise the index is 7 and two stay above.
                if(UserModuleController.Instance.LoginStateCheak())
                {
                    prefab.transform.SetSiblingIndex(parent.transform.childCount - 4);
                }
                else
                {
                    prefab.transform.SetSiblingIndex(parent.transform.childCount - 3);
                }
                // Stretches the panel to fill Layer_3.
                prefab.FullParent();

            }
            ResourcesDetailsCommentsPanel = prefab;
            // The panel stays hidden until Show has set its position and activates it.
            ResourcesDetailsCommentsPanel.SetActive(false);

            //获取ui
            if(GlobalData.isIphoneX)
            {
                // On iPhone X the top bar is moved down by 124 units to clear the notch area.
                ResourcesDetailsCommentsPanel.transform.Find("TopBar").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -124);
            }
            // The content rect whose position is saved and restored around comment reloads.
            allContent = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content").GetComponent<RectTransform>();
            ScrollBanner = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/ScrollBanner/Viewport/Content").gameObject;

            Btn_3D = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/ScrollBanner/BtnObject/Btn_3D").gameObject;

            Btn_Video = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/ScrollBanner/BtnObject/Btn_Video").gameObject;

            // Turning inertia off makes the banner stop as soon as the finger lifts.
            ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/ScrollBanner").GetComponent<ScrollRect>().inertia = false;
            Btn_Back = ResourcesDetailsCommentsPanel.transform.Find("TopBar/TopBar1/Btn_Back").gameObject;

            Toggle_Details = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/DetailsEvaluation/TableBar/Toggle_Details").gameObject;

            DetailsParent = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/DetailsPage").gameObject;
            Toggle_Evaluation = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/DetailsEvaluation/TableBar/Toggle_Evaluation").gameObject;
            // CommentRoot and CommentParent resolve to the same DetailsPage/Content object.
            // Comment rows, Blank placeholders and the AllText label all live under it.
            CommentRoot = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/DetailsPage/Content").gameObject;
            CommentParent = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/DetailsPage/Content").gameObject;
            // The "all comments" label, which the comment code keeps as the last child so new rows
            // are inserted above it.
            CommentAllText = CommentParent.transform.Find("AllText").gameObject;

            DetailTitle = ResourcesDetailsCommentsPanel.transform.Find("TopBar/TopBar2/Title/Text").GetComponent<Text>();

            Message = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/DetailsPage/Message").gameObject;

            ScrollRecommend = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/DetailsPage/ScrollRecommend/Viewport/Content").gameObject;

            TopBar = ResourcesDetailsCommentsPanel.transform.Find("TopBar").gameObject;
            // Update checks whether this background is active to decide when to switch the top bar
            // style.
            topBarBG = TopBar.transform.Find("BG").gameObject;
            UserName = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/DetailsPage/ScoreDownloadsComments/Btn_User/UserMessage/Text_Name").GetComponent<Text>();
            UserImage = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/DetailsPage/ScoreDownloadsComments/Btn_User/LOGO/RawImage").GetComponent<RawImage>();
            UserIndustry = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/DetailsPage/ScoreDownloadsComments/Btn_User/Text").GetComponent<Text>();

            UserNameBusiness = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/DetailsPage/ScoreDownloadsComments/Btn_UserBusiness/UserMessage/Text_Name").GetComponent<Text>();
            UserImageBusiness = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/DetailsPage/ScoreDownloadsComments/Btn_UserBusiness/LOGO/RawImage").GetComponent<RawImage>();
            UserIndustryBusiness = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/DetailsPage/ScoreDownloadsComments/Btn_UserBusiness/Text").GetComponent<Text>();

            CreativeTime = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/DetailsPage/ReadingVolume/Time").GetComponent<Text>();
            TitleCompilation1 = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/DetailsPage/TitleCompilation1/Text").GetComponent<Text>();
            ReadCoount = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/DetailsPage/ReadingVolume/Text").GetComponent<Text>();



            Btn_Share = ResourcesDetailsCommentsPanel.transform.Find("ResourceStoreTableBar/Btn_Share").gameObject;
            Toggle_Favorite = ResourcesDetailsCommentsPanel.transform.Find("ResourceStoreTableBar/Toggle_Favorite").gameObject;
            Btn_Evaluation = ResourcesDetailsCommentsPanel.transform.Find("ResourceStoreTableBar/Btn_Evaluation").gameObject;
            Btn_Contact = ResourcesDetailsCommentsPanel.transform.Find("ResourceStoreTableBar/Btn_Contact").gameObject;
            // Apply and Obtain share the AR container. ResourcesDetailsCommentsUI chooses which
            // one is visible.
            Btn_Apply = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/DetailsPage/ScoreDownloadsComments/Btn_VRAR/AR/btn_apply").gameObject;
            Btn_Obtain = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/DetailsPage/ScoreDownloadsComments/Btn_VRAR/AR/TogAsset_Obtain").gameObject;
            Btn_Obtain2 = ResourcesDetailsCommentsPanel.transform.Find("ScrollAll/Viewport/Content/DetailsPage/ScoreDownloadsComments/Btn_VRAR/TogAsset_Obtain2").gameObject;




            // Hidden until ResourcesDetailsCommentsUI finds the model already downloaded.
            Btn_Apply.SetActive(false);
            // Runtime listeners are cleared first, so the button ends up with a single
            // Btn3DOnClick handler.
            Btn_3D.GetComponent<Button>().onClick.RemoveAllListeners();
            Btn_3D.GetComponent<Button>().onClick.AddListener(Btn3DOnClick);


            Btn_Video.GetComponent<Button>().onClick.RemoveAllListeners();
            Btn_Video.GetComponent<Button>().onClick.AddListener(BtnVideoOnClick);
            //添加监听
            Toggle_Evaluation.GetComponent<Toggle>().onValueChanged.AddListener(OnToggle_Evaluation);//评价页面开启关闭事件
            // UGUIEventListener handlers are assigned rather than added, so each assignment
            // replaces any earlier handler on that object.
            UGUIEventListener.Get(Toggle_Details).onClick = OnToggle_Details;//详情页面开启关闭事件
            UGUIEventListener.Get(Btn_Share).onClick = OnShare;//分享页面开启
            UGUIEventListener.Get(Toggle_Favorite).onClick = OnFavorite;//收藏点击事件
            UGUIEventListener.Get(Btn_Evaluation).onClick = OnEvaluation;//评价按钮单击
            // Any value change, on or off, goes through JumpTOSlam with OnGet as the callback; the
            // bool is ignored. OnGet removes and re-adds this same listener.
            Btn_Obtain.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool a)
            {
                AssetStoreModuleController.Instance.JumpTOSlam(OnGet);//获取
            });//up 编辑模式已取得时不要再能点
            // Both a single click and a double click open the VR view.
            UGUIEventListener.Get(Btn_Obtain2).onClick = OnVRPicture;//VR点击事件
            UGUIEventListener.Get(Btn_Obtain2).onDoubleClick = OnVRPicture;//VR点击事件
            UGUIEventListener.Get(Btn_Back).onClick = OnExit;//退出

            // The second top bar has its own back button, and it also exits the page.
            TopBar.transform.Find("TopBar2/Btn_Back").gameObject.AddComponent<UGUIEventListener>();
            UGUIEventListener.Get(TopBar.transform.Find("TopBar2/Btn_Back").gameObject).onClick = OnExit;//退出

            ResourcesListModuleController.Instance.ShowEntry(true);
        }

        /// <summary>
        /// Download callback passed to DownLoad3DModel. It reads the pid from myObject2[0] rather
        /// than the argument. It only spawns the model while the 3DModule scene is still loaded, so
        /// a download that finishes after Exit3D places nothing.
        /// </summary>
        public void Load3DBack(string id)
        {
            if (SceneManager.GetSceneByName("3DModule").isLoaded)
            {
                GameObject test = Instantiate(ResourcesListModuleController.Instance.ResourcesDownLoadedObjPool[myObject2[0].pid]);
                test.name = myObject2[0].pid;
                // Adds a Controller component to the spawned copy and initializes it.
                test.AddComponent<Controller>().Init();
            }
        }
        //杀场景
        public IEnumerator Laod3D;

        /// <summary>
        /// Three cases: model pooled and its material ready opens the 3D view; model pooled but
        /// material not ready shows a "material loading" prompt; model not pooled starts the load,
        /// or, when Laod3D is set, cancels it and restores the button's idle look.
        /// </summary>
        public void Btn3DOnClick()
        {
            // ResourcesDownLoadedObjPool holds downloaded models by pid, and MaterialIsOK lists
            // the pids whose materials are ready.
            if(ResourcesListModuleController.Instance.ResourcesDownLoadedObjPool.Keys.Contains(myObject2[0].pid) && ResourcesListModuleController.Instance.MaterialIsOK.Contains(myObject2[0].pid))
            {
                StartCoroutine(Load3DViewPanel());
                
            }
            else if(ResourcesListModuleController.Instance.ResourcesDownLoadedObjPool.Keys.Contains(myObject2[0].pid) && !ResourcesListModuleController.Instance.MaterialIsOK.Contains(myObject2[0].pid))
            {
                PromptModuleController.Instance.PromptMessage.Enqueue("材质加载中");
                PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
            }
            else
            {
                // These children form the button's progress look. Cancelling hides the slider and
                // brings back the text, icon and background.
                GameObject Slider_3D = Btn_3D.transform.Find("BG/Slider").gameObject;
                GameObject Text_3D = Btn_3D.transform.Find("BG/Text").gameObject;
                GameObject Icon_3D = Btn_3D.transform.Find("BG/Icon_3D").gameObject;
                Image image = Btn_3D.transform.Find("BG").GetComponent<Image>();
                if (Laod3D == null)
                {
                    StartCoroutine(Load3DViewPanel());
                }
                else
                {
                    Slider_3D.SetActive(false);
                    Text_3D.SetActive(true);
                    Icon_3D.SetActive(true);
                    image.enabled = true;
                    StopCoroutine(Laod3D);
                    Laod3D = null;
                }

            }


        }

        #region 资源下载按钮

        /// <summary>
        /// Loads the 3D scene, hides the 2D interface, then spawns the pooled model or starts its
        /// download, and finally allows rotation.
        /// </summary>
        private IEnumerator Load3DViewPanel()
        {
            Btn_3D.GetComponent<Button>().enabled = false;//场景加载完成前不再响应点击，避免重复加载
            // Additive loading keeps the client scene loaded, so Exit3D only has to unload
            // 3DModule and reactivate 2D_UI.
            AsyncOperation operation = SceneManager.LoadSceneAsync("3DModule", LoadSceneMode.Additive);
            yield return operation;
            Btn_3D.GetComponent<Button>().enabled = true;
            // 2D_UI has to be found while it is still active, because Find only returns active
            // objects.
            clientUI = GameObject.Find("2D_UI").gameObject;
            clientUI.SetActive(false);

            // The back button inside the loaded scene's FrontCanvas calls Exit3D.
            UGUIEventListener.Get(GameObject.Find("FrontCanvas/Resources3DPanel/Btn_Back").gameObject).onClick = Exit3D;

            GameObject.Find("FrontCanvas/Resources3DPanel/Btn_Recovery").GetComponent<RectTransform>().anchoredPosition = new Vector2(-40f, -121.7f);
            // For a model that is not pooled, the platform string picks the address and size.
            // "ios", "and" and "pc" are the only values handled, and any other value starts no
            // download. Load3DBack spawns the model when the download completes.
            if (!ResourcesListModuleController.Instance.ResourcesDownLoadedObjPool.ContainsKey(myObject2[0].pid))
            {
                Debug.Log("加载3D模型");
                if (GlobalData.Platform == "ios")
                {
                    ResourcesListModuleController.Instance.DownLoad3DModel(myObject2[0].iosAddr, myObject2[0].iosSize, null, myObject2[0].pid, Load3DBack);
                }
                if (GlobalData.Platform == "and")
                {
                    ResourcesListModuleController.Instance.DownLoad3DModel(myObject2[0].andAddr, myObject2[0].andSize, null, myObject2[0].pid, Load3DBack);

                }
                if (GlobalData.Platform == "pc")
                {
                    ResourcesListModuleController.Instance.DownLoad3DModel(myObject2[0].winAddr, myObject2[0].winSize, null, myObject2[0].pid, Load3DBack);

                }
            }
            else
            {

                // For a pooled model, a copy named after the pid is spawned at once.
                GameObject test = Instantiate(ResourcesListModuleController.Instance.ResourcesDownLoadedObjPool[myObject2[0].pid]);
                test.name = myObject2[0].pid;
                test.AddComponent<Controller>().Init();
            }

            #region
            // While the 3D view is open, portrait and both landscape directions are allowed, but
            // not upside-down portrait. Exit3D locks the screen back to portrait.
            Screen.orientation = ScreenOrientation.AutoRotation;
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = false;
            #endregion
        }



        #endregion

        /// <summary>
        /// Shared by the 3D and VR back buttons. It relies on clientUI having been stored by one of
        /// the loaders.
        /// </summary>
        public void Exit3D(GameObject go)
        {
            clientUI.SetActive(true);
            // Unloading the additive scene also removes the model spawned in it.
            SceneManager.UnloadSceneAsync("3DModule");
            Screen.orientation = ScreenOrientation.Portrait;
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = false;
        }


        public void BtnVideoOnClick()
        {
            #region 视频播放

            // The movie URL is StorageAddress, then the product path, then p_video. It plays full
            // screen on black with minimal controls.
            Handheld.PlayFullScreenMovie(GlobalData.StorageAddress + Protocol.RPC_C2G_Products + myObject2[0].p_video, Color.black, FullScreenMovieControlMode.Minimal);

            #endregion

        }
        //打开资源评价界面
        public void ResourcesDetailsCommentsUI(string id)
        {
            // Acts only when a panel exists and the requested id matches the pid field; otherwise
            // nothing changes.
            if ((ResourcesDetailsCommentsPanel != null) && pid == id)
            {
                // A pooled model means the resource can be applied directly, so Apply replaces
                // Obtain.
                if (ResourcesListModuleController.Instance.ResourcesDownLoadedObjPool.ContainsKey(id))
                {
                    Btn_Apply.SetActive(true);
                    Btn_Obtain.SetActive(false);
                }
                else
                {
                    Btn_Obtain.SetActive(true);
                    Btn_Apply.SetActive(false);
                    // The id is already in the downloaded data list but has no pooled model yet.
                    // Obtain is shown as checked and locked, with its background hidden. Otherwise
                    // Obtain is reset to an unchecked, clickable toggle.
                    if (ResourcesListModuleController.Instance.ResourcesDownLoadedDataList.ContainsKey(id))
                    {
                        Btn_Obtain.transform.Find("Background").GetComponent<Image>().enabled = false;
                        Btn_Obtain.GetComponent<Toggle>().isOn = true;
                        Btn_Obtain.GetComponent<Toggle>().enabled = false;
                        Btn_Obtain.GetComponent<UGUIEventListener>().enabled = false;
                    }
                    else
                    {
                        Btn_Obtain.transform.Find("Background").GetComponent<Image>().enabled = true;
                        Btn_Obtain.GetComponent<Toggle>().isOn = false;
                        Btn_Obtain.GetComponent<Toggle>().enabled = true;
                        Btn_Obtain.GetComponent<UGUIEventListener>().enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// 打开资源详情界面
        /// </summary>
        /// <param name="isShow">Is show.</param>
        /// <param name="detailData">Detail data.资源详情数据</param>
        /// <param name="tex">Tex.资源图片</param>
        public void Show(bool isShow, string detailData, Texture tex = null, bool notification = false)
        {
            // Init runs first on every call, so showing another resource throws away the previous
            // panel and its rows.
            Init();//初始化
            if (GlobalData.isIphoneX)
            {
                // On iPhone X the panel's top edge is offset by 72 units.
                ResourcesDetailsCommentsPanel.GetComponent<RectTransform>().offsetMax = new Vector2(0, 48+24);
            }
            // Comments are moved under the details section and placed last, so they appear after
            // the description. Recommend2 stays hidden until LoadEvaluate finds no comments.
            CommentParent.transform.SetParent(DetailsParent.transform);
            DetailsParent.transform.Find("Recommend2").gameObject.SetActive(false);
            CommentParent.transform.SetAsLastSibling();
            if (notification)
            {
                // For a page opened from a notification, the back button switches to the business
                // id stored in PlayerPrefs instead of calling OnExit. This replaces the handler
                // Init assigned.
                UGUIEventListener.Get(Btn_Back).onClick = delegate (GameObject go)
                {
                    UserModuleController.Instance.tempbussID = PlayerPrefs.GetString("BusinessID");
                    UserModuleController.Instance.OnSwitchBusinessComfirm(null);
                };
            }

            // After activation the panel is registered in panelListAnd and moved to childCount -
            // 2, leaving one sibling drawn above it. This overrides the position Init chose.
            ResourcesListModuleController.Instance.ChangeResourceDetailTopbarStatus(false);
            ResourcesDetailsCommentsPanel.SetActive(true);
            ClientStartManager.ClientStartManager.panelListAnd.Add(ResourcesDetailsCommentsPanel);

            ResourcesDetailsCommentsPanel.transform.SetSiblingIndex(ResourcesDetailsCommentsPanel.transform.parent.childCount - 2);
            Debug.Log(detailData);
            //加载rpc接口资料
            // 解析
            myObject2 = JsonMapper.ToObject<DetailData[]>(detailData);
            Debug.Log("///****----+++" + myObject2[0].p_name);
            Debug.Log(myObject2[0].pid);
            productId = myObject2[0].pid;
            //赋值
            DetailTitle.text = myObject2[0].p_name;
            TitleCompilation1.text = myObject2[0].p_name;

            // Stored for SendComment, which sends it as business_user_id.
            business_user_id = myObject2[0].user_id;

            //初始化縮放大小角度有數據則解析沒有則點擊商品初始化
            InitSizeAngle(myObject2[0].pid, myObject2[0].p_scale, myObject2[0].p_rotation);

            

            //视频按钮开关
            if (string.IsNullOrEmpty(myObject2[0].p_video) || myObject2[0].p_video == "null")
            {
                // The video button is hidden when p_video is empty or is the literal text "null".
                Btn_Video.SetActive(false);
            }
            //资源展示方式UI加载
            if (!string.IsNullOrEmpty(myObject2[0].p_show_way))
            {
                // p_show_way "0" hides the 3D button and the whole Obtain/Apply container. "1"
                // shows only 3D. "2" shows only Obtain. "3" shows both. Any other value keeps the
                // prefab's defaults.
                if (myObject2[0].p_show_way == "0")
                {
                    Btn_3D.SetActive(false);
                    Btn_Obtain.transform.parent.gameObject.SetActive(false);
                }
                else if (myObject2[0].p_show_way == "1")
                {
                    Btn_3D.SetActive(true);
                    Btn_Obtain.transform.parent.gameObject.SetActive(false);
                }
                else if (myObject2[0].p_show_way == "2")
                {
                    Btn_3D.SetActive(false);
                    Btn_Obtain.SetActive(true);
                }
                else if (myObject2[0].p_show_way == "3")
                {
                    Btn_3D.SetActive(true);
                    Btn_Obtain.SetActive(true);
                }

            }
            // With neither an Android nor an iOS address there is no model to show. Both the 3D
            // button and the Obtain container are hidden, overriding p_show_way.
            if (string.IsNullOrEmpty(myObject2[0].andAddr) && string.IsNullOrEmpty(myObject2[0].iosAddr))
            {
                Btn_3D.SetActive(false);
                Btn_Obtain.transform.parent.gameObject.SetActive(false);
            }
            //VR按钮显示——资源详情图—— vr WriteObject
            if (!string.IsNullOrEmpty(myObject2[0].p_vr) && myObject2[0].p_vr != "null")
            {
                // The VR button is shown only when p_vr holds a real value.
                Btn_Obtain2.gameObject.SetActive(true);
            }
            else
            {
                Btn_Obtain2.gameObject.SetActive(false);
            }

            // The bar is briefly activated and the canvases are force-updated, so TopBar2 lays out
            // with the new title before being hidden again.
            TopBar.transform.Find("TopBar2/Title/Text").GetComponent<Text>().text = myObject2[0].p_name;
            TopBar.transform.Find("TopBar2").gameObject.SetActive(true);
            Canvas.ForceUpdateCanvases();
            TopBar.transform.Find("TopBar2").gameObject.SetActive(false);

            // The view count is shown as received, without number formatting.
            ReadCoount.text = myObject2[0].p_views;


            if (!string.IsNullOrEmpty(myObject2[0].p_description) && myObject2[0].p_description != "null")
            {

                // A description block is created only for non-empty text. The only entity decoded
                // is "&quot;".
                GameObject detailsTextItem = Resources.Load("UI/0_CommonModule/DetailsTextItem") as GameObject;
                detailsTextItem = Instantiate(detailsTextItem);
                detailsTextItem.transform.SetParent(Message.transform);
                detailsTextItem.StretchBottom();
                detailsTextItem.transform.Find("DetailsText").GetComponent<Text>().text = myObject2[0].p_description.Replace("&quot;", "\"");
            }

            // The business button is renamed to user_sign because SwitchBusiness receives the
            // clicked GameObject. OnBuy passes a business id the same way, as a GameObject name.
            UserNameBusiness.transform.parent.parent.gameObject.name = myObject2[0].user_sign;
            UGUIEventListener.Get(UserNameBusiness.transform.parent.parent.gameObject).onClick = AssetStoreModuleController.Instance.SwitchBusiness;

            // Only the business card is shown; the personal author card is hidden.
            UserName.transform.parent.parent.gameObject.SetActive(false);

            // The contact handler is attached only for a real number. Otherwise the button is
            // recolored to a dim blue with half-transparent white text and icon, and no runtime
            // listener is added.
            if (!string.IsNullOrEmpty(myObject2[0].user_contact_num) && myObject2[0].user_contact_num != "null")
            {
                Btn_Contact.GetComponent<Button>().onClick.RemoveAllListeners();//移除监听
                // The lambda reads myObject2 when the button is clicked, so a Refresh done in
                // between supplies the newer number.
                Btn_Contact.GetComponent<Button>().onClick.AddListener(() => { OnContact(myObject2[0].user_contact_num); });
            }
            else
            {
                Btn_Contact.GetComponent<Image>().color = new Color(0.114f, 0.224f, 0.663f, 1);
                Btn_Contact.transform.Find("Text").GetComponent<Text>().color = new Color(1, 1, 1, 0.5f);
                Btn_Contact.transform.Find("Icon_Phone").GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            }





            // The creation date is shown as the raw string.
            CreativeTime.text = myObject2[0].p_create_date;

            //设置用户头像

            if (LoadedPicturesData.Instance.HasLoadedPicture(myObject2[0].user_img))
            {
                // A cached avatar is loaded at 150×150 into three places: author, business card
                // and top bar logo.
                UserImage.texture = LoadedPicturesData.Instance.LoadTextureFromLocal(myObject2[0].user_img, 150, 150);
                UserImageBusiness.texture = LoadedPicturesData.Instance.LoadTextureFromLocal(myObject2[0].user_img, 150, 150);
                TopBar.transform.Find("TopBar2/Title/LOGO/RawImage").GetComponent<RawImage>().texture = LoadedPicturesData.Instance.LoadTextureFromLocal(myObject2[0].user_img, 150, 150);
            }
            else
            {
                // The compressed 150-wide URL is worked out before branching. Both download
                // branches later cache the texture under it.
                string url = UserModuleController.Instance.GetCompressedPicture(myObject2[0].user_img, 150);
                // A value containing "http" is downloaded directly through Get_Headimg.
                if (myObject2[0].user_img.Contains("http"))
                {
                    if (!ProductIens.ContainsKey(myObject2[0].user_img))
                    {
                        ProductIens.Add(myObject2[0].user_img, NetWorkManagerModuleController.Instance.Get_Headimg(myObject2[0].user_img));
                    }
                    ACoroutineManager.StartCoroutineTask(ProductIens[myObject2[0].user_img], (obj) =>
                    {
                        WWW www = obj as WWW;
                        UserImage.texture = www.texture;
                        UserImageBusiness.texture = www.texture;
                        TopBar.transform.Find("TopBar2/Title/LOGO/RawImage").GetComponent<RawImage>().texture = www.texture;
                        LoadedPicturesData.Instance.SaveToLocal(url, www.texture);
                    });
                }
                else
                {
                    // A single character below 5, such as "3", selects the built-in prefab
                    // AvatarItem3. It is instantiated only to copy its RawImage texture and is
                    // then destroyed.
                    if ((myObject2[0].user_img.Length == 1) && (int.Parse(myObject2[0].user_img) < 5))
                    {
                        GameObject user = Resources.Load("UI/0_CommonModule/AvatarItem" + myObject2[0].user_img) as GameObject;
                        user = Instantiate(user);
                        UserImage.texture = user.GetComponentInChildren<RawImage>().texture;
                        UserImageBusiness.texture = user.GetComponentInChildren<RawImage>().texture;
                        TopBar.transform.Find("TopBar2/Title/LOGO/RawImage").GetComponent<RawImage>().texture = user.GetComponentInChildren<RawImage>().texture;
                        Destroy(user);
                    }
                    else
                    {
                        // Any other value is fetched from the image endpoint with the compressed
                        // URL. The ProductIens entry is created only once per URL.
                        if (!ProductIens.ContainsKey(Protocol.RPC_C2G_Image + url))
                        {
                            ProductIens.Add(Protocol.RPC_C2G_Image + url, NetWorkManagerModuleController.Instance.get_image(Protocol.RPC_C2G_Image + url));
                        }
                        ACoroutineManager.StartCoroutineTask(ProductIens[Protocol.RPC_C2G_Image + url], (textureobj) =>
                        {
                            Debug.Log("头像" + myObject2[0].user_img);
                            WWW www = textureobj as WWW;
                            UserImage.texture = www.texture;
                            UserImageBusiness.texture = www.texture;
                            TopBar.transform.Find("TopBar2/Title/LOGO/RawImage").GetComponent<RawImage>().texture = www.texture;
                            LoadedPicturesData.Instance.SaveToLocal(url, www.texture);
                        });
                    }
                }

            }
            //详情图设置
            if(tex!=null)
            {
                // A texture passed by the caller wins. Otherwise an 85×85 cached copy is used, and
                // failing that the icon arrives later from a download.
                IconTexurte = tex;
            }
            else if (LoadedPicturesData.Instance.HasLoadedPicture(myObject2[0].p_pic))
            {
                IconTexurte = LoadedPicturesData.Instance.LoadTextureFromLocal(myObject2[0].p_pic, 85, 85);
            }
            else
            {
                if (!ProductIens.ContainsKey(Protocol.RPC_C2G_Products + myObject2[0].p_pic))
                {
                    ProductIens.Add(Protocol.RPC_C2G_Products + myObject2[0].p_pic, NetWorkManagerModuleController.Instance.get_image(Protocol.RPC_C2G_Products + myObject2[0].p_pic));
                }
                ACoroutineManager.StartCoroutineTask(ProductIens[Protocol.RPC_C2G_Products + myObject2[0].p_pic], (textureobj) =>
                {
                    WWW www = textureobj as WWW;
                    IconTexurte = www.texture;
                    LoadedPicturesData.Instance.SaveToLocal(myObject2[0].p_pic, www.texture);
                });
            }



            //收藏处理
            if (myObject2[0].fav_status == "0")
            {
                // fav_status "0" leaves the favorite toggle off; any other value turns it on. This
                // toggle is driven by UGUIEventListener clicks, so setting isOn here sends no
                // request.
                Toggle_Favorite.GetComponent<Toggle>().isOn = false;
            }
            else
            {
                Toggle_Favorite.GetComponent<Toggle>().isOn = true;
            }

            //顶部横滑banner图

            for (var i = 0; i < myObject2[0].p_banner.Split('!').Length; i++)
            {
                // p_banner holds image names separated by '!'. For "a!b", two description images
                // are added to Message, and only "a" also becomes the horizontal banner item.
                if (i == 0)
                {
                    GameObject bgobj = Resources.Load("UI/6_ResourceDetailModule/Btn_BannerItem") as GameObject;
                    bgobj = Instantiate(bgobj);

                    // Without a banner container, the banner item is left unparented.
                    if (ScrollBanner != null)
                    {
                        bgobj.transform.SetParent(ScrollBanner.transform);
                        bgobj.StretchBottom();
                    }
                    if (LoadedPicturesData.Instance.HasLoadedPicture(myObject2[0].p_banner.Split('!')[0]))
                    {
                        bgobj.GetComponent<RawImage>().texture = LoadedPicturesData.Instance.LoadTextureFromLocal(myObject2[0].p_banner.Split('!')[0], 1080, 608);
                        // Update watches this first banner image to switch the top bar.
                        bannerImage = bgobj.GetComponent<RawImage>();
                        //特殊处理第一张，设置滚动长宽一致
                        RectTransform rt = ScrollBanner.transform.parent.parent.GetComponent<RectTransform>();
                        // The banner viewport keeps its width and takes a 16:9 height; a 1080
                        // width becomes 607.5. The banner item is given the same size.
                        rt.sizeDelta = new Vector2(rt.sizeDelta.x, rt.sizeDelta.x * 9f / 16);
                        bgobj.GetComponent<RectTransform>().sizeDelta = rt.sizeDelta;
                    }
                    else
                    {
                        // Banners are requested in a compressed 1080-wide form.
                        string urlBanner = UserModuleController.Instance.GetCompressedPicture(myObject2[0].p_banner.Split('!')[0], 1080);
                        if (!ProductIens.ContainsKey(Protocol.RPC_C2G_Products + urlBanner))
                        {
                            ProductIens.Add(Protocol.RPC_C2G_Products + urlBanner, NetWorkManagerModuleController.Instance.get_image(Protocol.RPC_C2G_Products + urlBanner));
                        }
                        ACoroutineManager.StartCoroutineTask(ProductIens[Protocol.RPC_C2G_Products + urlBanner], (textureobj) =>
                        {
                            WWW www = textureobj as WWW;
                            // The null check matters because a new Show or OnExit may destroy this
                            // item before the download finishes. Unity treats a destroyed object
                            // as null.
                            if (www.isDone)
                            {
                                if (bgobj != null)
                                {
                                    bgobj.GetComponent<RawImage>().texture = www.texture;
                                    bannerImage = bgobj.GetComponent<RawImage>();
                                    //特殊处理第一张，设置滚动长宽一致
                                    RectTransform rt = ScrollBanner.transform.parent.parent.GetComponent<RectTransform>();
                                    rt.sizeDelta = new Vector2(rt.sizeDelta.x, rt.sizeDelta.x * 9f / 16);
                                    bgobj.GetComponent<RectTransform>().sizeDelta = rt.sizeDelta;
                                }
                                LoadedPicturesData.Instance.SaveToLocal(urlBanner, www.texture);

                            }
                        });
                    }
                }
                // Every segment, including the first, also gets a full-width image in the
                // description area.
                GameObject detailsImageItem = Resources.Load("UI/0_CommonModule/DetailsImageItem") as GameObject;
                detailsImageItem = Instantiate(detailsImageItem);
                detailsImageItem.transform.SetParent(Message.transform);
                detailsImageItem.StretchBottom();

                // Cached images are loaded by LoadLocalFromWWW straight into the item's RawImage.
                if (LoadedPicturesData.Instance.HasLoadedPicture(myObject2[0].p_banner.Split('!')[i]))
                {
                    StartCoroutine(LoadedPicturesData.Instance.LoadLocalFromWWW(myObject2[0].p_banner.Split('!')[i], null, -1, detailsImageItem.transform.Find("Image/RawImage").GetComponent<RawImage>()));
                }
                else
                {
                    // Description images are requested in a compressed 984-wide form.
                    string url = UserModuleController.Instance.GetCompressedPicture(myObject2[0].p_banner.Split('!')[i], 984);
                    if (!ProductIens.ContainsKey(Protocol.RPC_C2G_Products + url))
                    {
                        ProductIens.Add(Protocol.RPC_C2G_Products + url, NetWorkManagerModuleController.Instance.get_image(Protocol.RPC_C2G_Products + url));
                    }
                    ACoroutineManager.StartCoroutineTask(ProductIens[Protocol.RPC_C2G_Products + url], (textureobj) =>
                    {
                        WWW www = textureobj as WWW;
                        if (www.isDone)
                        {
                            if (detailsImageItem != null)
                            {
                                detailsImageItem.transform.Find("Image/RawImage").GetComponent<RawImage>().texture = www.texture;
                                RectTransform design = detailsImageItem.GetComponent<RectTransform>();
                                // The item height follows the image's aspect over the width minus
                                // 96. A 1080-wide item showing a 1000×500 image becomes (1080 -
                                // 96) * 500 / 1000 = 492 high.
                                design.sizeDelta = new Vector2(design.sizeDelta.x, (design.sizeDelta.x - 96) * www.texture.height / www.texture.width);
                            }
                            // Cached under the compressed URL, so a later Show can take the local
                            // branch.
                            LoadedPicturesData.Instance.SaveToLocal(url, www.texture);

                        }
                    });
                }

                

                // The viewer receives whatever texture the RawImage holds when clicked. Before the
                // download finishes, that may be the prefab's placeholder.
                detailsImageItem.GetComponentInChildren<Button>().onClick.AddListener(() => { OnClickBannner(detailsImageItem.transform.Find("Image").GetComponentInChildren<RawImage>().texture); });
            }
            ScrollBanner.AddComponent<UIBeyondCanvas>();

            // The same user name fills both the business card and the hidden personal card.
            UserNameBusiness.text = myObject2[0].user_name;
            UserName.text = myObject2[0].user_name;
            // The industry is shown only when it is set, is not the "not selected" placeholder,
            // and user_sign is exactly six characters long. If it is set but the sign has another
            // length, the text keeps the prefab's default.
            if (myObject2[0].industry_name != string.Empty && myObject2[0].industry_name != "未选择" && myObject2[0].industry_name != null)
            {
                if(myObject2[0].user_sign.Length == 6)
                {
                    UserIndustryBusiness.text = myObject2[0].industry_name;
                }
            }
            else
            {
                UserIndustryBusiness.text = string.Empty;
            }

            //资源已拥有
            if (myObject2[0].fav_status == "1")//已经收藏
            {
                // A favorited resource hides the toggle's unchecked background.
                Toggle_Favorite.transform.Find("Background").GetComponent<Image>().enabled = false;
            }

            // Assignment instead of Add lets repeated Shows replace the entry without a
            // duplicate-key error. The user_id and pid fields are written after WriteSend and
            // before the coroutine is started.
            ProductIens[Protocol.RPC_C2G_ProductRandomNew] = NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_ProductRandomNew);
            NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
            NetWorkManagerModuleController.Instance.WriteData("pid", myObject2[0].pid);

            ACoroutineManager.StartCoroutineTask(ProductIens[Protocol.RPC_C2G_ProductRandomNew], (Obj) =>
            {
                WWW text = Obj as WWW;
                Debug.Log("RPC_C2G_ProductsRandom:" + text.text);
                // An "error" reply leaves the recommendation strip empty. Any other reply is
                // parsed as an array of productsRandom.
                if (text.text == "error")
                {
                }
                else
                {
                    productsRandom[] productsRandoms = JsonMapper.ToObject<productsRandom[]>(text.text);

                    if (ScrollRecommend != null)
                    {
                        // A NestedScrollRect is added to the recommendation scroll view each time
                        // a response arrives.
                        ScrollRecommend.transform.parent.parent.gameObject.AddComponent<NestedScrollRect>();
                        for (var i = 0; i < productsRandoms.Length; i++)
                        {
                            GameObject modelItem = Resources.Load("UI/0_CommonModule/ModelContentItem3") as GameObject;
                            modelItem = Instantiate(modelItem);
                            modelItem.transform.SetParent(ScrollRecommend.transform);
                            modelItem.StretchBottom();
                            // Each recommended product gets its own item, filled in by
                            // InstantiateRandomProduct.
                            InstantiateRandomProduct(modelItem, productsRandoms[i]);
                        }
                    }
                }
            });

            // Loads the first comment page, saving the scroll offset and resetting the page
            // number.
            OnToggle_Evaluation(true);//加载资源详情评论
        }

        /// <summary>
        /// 记录商品的原始大小和角度，模型摆放时按它缩放
        /// </summary>
        public static void InitSizeAngle(string pid, string p_scale, string p_rotation)
        {
            // Only the first call for a pid records values; later calls with other strings are
            // ignored. Values use the form "x|y|z", and the rotation's y gets 180 added, so
            // "10|20|30" becomes (10, 200, 30). A missing scale gives a zero vector, and a missing
            // rotation gives (0, 180, 0).
            if (!ARKitSLamModuleController.Instance.originalSizeAngle.ContainsKey(pid))
            {
                SizeAngleControl saControl = new SizeAngleControl();
                if (!string.IsNullOrEmpty(p_scale) && p_scale != "null")
                {
                    // Splitting element 1 again on '|' returns it unchanged, because the string
                    // was already split on that character.
                    saControl.oriSize = new Vector3(float.Parse(p_scale.Split('|')[0]), float.Parse(p_scale.Split('|')[1].Split('|')[0]), float.Parse(p_scale.Split('|')[2]));
                }
                else
                {
                    saControl.oriSize = Vector3.zero;
                }
                if (!string.IsNullOrEmpty(p_rotation) && p_rotation != "null")
                {
                    saControl.oriAngle = new Vector3(float.Parse(p_rotation.Split('|')[0]), float.Parse(p_rotation.Split('|')[1].Split('|')[0]) + 180, float.Parse(p_rotation.Split('|')[2]));
                }
                else
                {
                    saControl.oriAngle = new Vector3(0, 180, 0);
                }
                ARKitSLamModuleController.Instance.originalSizeAngle.Add(pid, saControl);
            }
        }

        public void OnClickBannner(Texture texture)
        {
            // Opens a full-screen image viewer on Layer_3 showing the clicked texture.
            GameObject resourcesImagePanel = Resources.Load("UI/6_ResourceDetailModule/ResourcesImagePanel") as GameObject;
            resourcesImagePanel = Instantiate(resourcesImagePanel);
            resourcesImagePanel.name = "ResourcesImagePanel";
            resourcesImagePanel.transform.SetParent(GameObject.Find("2D_UI/Layer_3").transform);
            resourcesImagePanel.FullParent();
            resourcesImagePanel.AddComponent<ImageController>().Init(resourcesImagePanel, texture);
        }

        //实例化资源推荐子物体
        public void InstantiateRandomProduct(GameObject go, productsRandom productsRandom)
        {
            //从本地读取图片
            if (LoadedPicturesData.Instance.HasLoadedPicture(productsRandom.p_pic))
            {
                // Cached recommendation images are loaded at 400×400.
                go.transform.Find("Image/RawImage").GetComponent<RawImage>().texture = LoadedPicturesData.Instance.LoadTextureFromLocal(productsRandom.p_pic, 400, 400);
            }
            else
            {
                // The key and the request both use the compressed 400-wide URL. The texture itself
                // is cached under the plain p_pic name.
                if (!ProductIens.ContainsKey(Protocol.RPC_C2G_Products + UserModuleController.Instance.GetCompressedPicture(productsRandom.p_pic, 400)))
                {
                    ProductIens.Add(Protocol.RPC_C2G_Products + UserModuleController.Instance.GetCompressedPicture(productsRandom.p_pic, 400), NetWorkManagerModuleController.Instance.get_image(Protocol.RPC_C2G_Products + UserModuleController.Instance.GetCompressedPicture(productsRandom.p_pic, 400)));
                }
                ACoroutineManager.StartCoroutineTask(ProductIens[Protocol.RPC_C2G_Products + UserModuleController.Instance.GetCompressedPicture(productsRandom.p_pic, 400)], (textureobj) =>
                {
                    WWW www = textureobj as WWW;
                    if (www.isDone)
                    {
                        // The item may be destroyed before the image arrives, so it is checked
                        // first.
                        if (go != null)
                        {
                            go.transform.Find("Image/RawImage").GetComponent<RawImage>().texture = www.texture;
                        }
                        LoadedPicturesData.Instance.SaveToLocal(productsRandom.p_pic, www.texture);
                    }
                });
            }
            go.transform.Find("Text").GetComponent<Text>().text = productsRandom.p_name;
            // The item is named after its pid, the same convention RefreshScore and OnExit rely on
            // when they look up list items by name.
            go.name = productsRandom.pid;
            Button btn = go.GetComponent<Button>();
            btn.onClick.RemoveAllListeners();
            // Listeners are cleared first, so a reused item opens only its current product.
            btn.onClick.AddListener(() => { AssetStoreModuleController.Instance.OnProductContentItemClick(go); });
        }

        //资源标签的点击
        public void OnResourcesDetailLabelClick(GameObject go)
        {
            // Runs the search, drops the detail panel to the back of its siblings, and then
            // applies the tag.
            AssetStoreModuleController.Instance.OnSearchClick(go);
            ResourcesDetailsCommentsPanel.transform.SetAsFirstSibling();
            AssetStoreModuleController.Instance.OnTagsClick(go);
        }

        //详情内页与评价切换
        public void OnToggle_Details(GameObject go)
        {
            // Tapping the details tab only re-fetches the detail data.
            Refresh();//刷新数据
        }
        //刷新详情界面
        private void Refresh()
        {
            //向服务器发送请求，返回刷新后的资源详情信息
            NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
            // All three fields are written before WriteSend here. The response replaces myObject2
            // entirely before the rating is passed on.
            NetWorkManagerModuleController.Instance.WriteData("pid", myObject2[0].pid);
            NetWorkManagerModuleController.Instance.WriteData("platform", GlobalData.Platform);

            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_ProductDetailsNew), (Obj) =>
            {
                WWW www = Obj as WWW;
                myObject2 = JsonMapper.ToObject<DetailData[]>(www.text);

                RefreshScore(myObject2[0].p_comments_rating);
            });
        }
        //创建或删除评价
        public void OnToggle_Evaluation(bool isSelect)
        {
            // Selecting the tab restarts at page 1, saves the scroll offset, swaps the current
            // rows for placeholders and requests the page. Deselecting only swaps rows for
            // placeholders.
            if (isSelect)
            {
                commentFrequency = 1;
                waitpoint = allContent.anchoredPosition;
                DestoryAllEvaluate();//删除所有评价
                LoadEvaluate();
            }
            else
            {
                DestoryAllEvaluate();//删除所有评价
            }
        }
        //销毁旧评价
        public void DestoryAllEvaluate()
        {
            // The loop starts at childCount - 2 because the last child is AllText. Walking down,
            // each row is replaced by a Blank of the same size, which keeps the content height and
            // scroll offset steady. It stops at the first Blank, since placeholders sit in front
            // of newer rows.
            for (int i = CommentParent.transform.childCount - 2; i >= 0; i--)
            {
                if (CommentParent.transform.GetChild(i).name != "Blank")
                {
                    GameObject go = new GameObject();
                    go.name = "Blank";
                    go.AddComponent<Image>();
                    Vector2 size = CommentParent.transform.GetChild(i).GetComponent<RectTransform>().sizeDelta;
                    go.GetComponent<RectTransform>().sizeDelta = size;
                    go.transform.SetParent(CommentParent.transform);
                    // The new Blank is appended at the end and AllText is moved back to last
                    // place. Index i therefore still points at the same row when it is destroyed.
                    CommentAllText.transform.SetAsLastSibling();
                    Destroy(CommentParent.transform.GetChild(i).gameObject);
                }
                else
                {
                    break;
                }
            }
        }

        //读取评论，分页加载
        public void LoadEvaluate()
        {
            // Clearing isFinish stops Update from asking for another page until this one has been
            // built.
            isFinish = false;
            // Each page gets a fresh request under ShowComments plus the page number, so an
            // earlier entry with that key is dropped first.
            if (ProductIens.ContainsKey(Protocol.RPC_C2G_ShowComments + commentFrequency))
            {
                ProductIens.Remove(Protocol.RPC_C2G_ShowComments + commentFrequency);
            }
            // The frequency, comments_sign and targetId fields are written after WriteSend and
            // before the coroutine starts.
            ProductIens.Add(Protocol.RPC_C2G_ShowComments + commentFrequency, NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_ShowComments));
            NetWorkManagerModuleController.Instance.WriteData("frequency", commentFrequency.ToString());
            NetWorkManagerModuleController.Instance.WriteData("comments_sign", "products");
            NetWorkManagerModuleController.Instance.WriteData("targetId", myObject2[0].pid);
            Debug.Log("pid" + myObject2[0].pid);
            ACoroutineManager.StartCoroutineTask(ProductIens[Protocol.RPC_C2G_ShowComments + commentFrequency], (textureobj) =>
             {
                 WWW www = textureobj as WWW;
                 Debug.Log(commentFrequency + " 资源评价数据" + www.text);
                 CommentsListData[] commentsListDatas = JsonMapper.ToObject<CommentsListData[]>(www.text);
                 // Rows are built only when the reply is non-empty and parses to at least one
                 // comment.
                 if (www.text != string.Empty && commentsListDatas.Length > 0)
                 {
                     if (CommentParent != null)
                     {
                         if (!CommentParent.activeInHierarchy)
                         {
                             CommentParent.SetActive(true);
                         }
                     }
                     // Sorts newest first before the rows are created.
                     SortInTime(ref commentsListDatas);
                     // askcount counts reply requests sent for this page and respondcount counts
                     // their callbacks. Placeholders are removed only when both match, or at once
                     // when no replies were requested.
                     int askcount = 0, respondcount = 0;
                     for (int i = 0; i < commentsListDatas.Length; i++)
                     {
                         GameObject commentobj = Resources.Load("UI/7_Information/CommentItem2") as GameObject;
                         commentobj = Instantiate(commentobj);
                         // The row name carries nc_id. GiveUp reads it four parents above the like
                         // toggle, and SendComment sends it as comments_id.
                         commentobj.name = commentsListDatas[i].nc_id;

                         //将评论挂载到评论列表下
                         if (CommentParent != null)
                         {
                             commentobj.transform.SetParent(CommentParent.transform);
                             commentobj.StretchBottom();
                         }

                         //填充内容
                         commentobj.transform.Find("Comment/T_Comment").GetComponent<Text>().text = commentsListDatas[i].comment_content;//评论内容
                         GameObject Toggle = commentobj.transform.Find("Comment/UserNameTime/Like/Toggle").gameObject;
                         Toggle.transform.parent.Find("Text").GetComponent<Text>().text = commentsListDatas[i].comment_likes;////点赞数量
                         Debug.Log("时间原始数据" + commentsListDatas[i].comment_time);
                         // GetRightTime shortens the timestamp to month and day for the current
                         // year, or to year and month otherwise.
                         commentobj.transform.Find("Comment/UserNameTime/Time/Text").GetComponent<Text>().text = GetRightTime(commentsListDatas[i].comment_time);//评论日期

                         // Each change of the like toggle sends a like or an unlike for this row.
                         Toggle.GetComponent<Toggle>().onValueChanged.AddListener((bool isSelect) =>
                         {
                             GiveUp(isSelect, Toggle); //点赞
                         });

                         string userName = string.Empty;
                         if (string.IsNullOrEmpty(commentsListDatas[i].username))//发表人名称
                         {
                             userName = commentsListDatas[i].username;
                         }
                         else
                         {
                             userName = commentsListDatas[i].username;
                         }

                         commentobj.transform.Find("User/UserName").GetComponent<Text>().text = userName;


                         if (LoadedPicturesData.Instance.HasLoadedPicture(commentsListDatas[i].user_img))
                         {
                             commentobj.transform.Find("User/Logo/RawImage").GetComponent<RawImage>().texture = LoadedPicturesData.Instance.LoadTextureFromLocal(commentsListDatas[i].user_img, 58, 58);
                         }
                         else
                         {
                             AssetStoreModuleController.Instance.GetUserLogo(commentobj.transform.Find("User/Logo/RawImage").GetComponent<RawImage>(), commentsListDatas[i].user_img, 58);
                         }

                         //character处理
                         commentobj.transform.Find("User").name = commentsListDatas[i].uid;
                         // Replying to the row itself: its name has no '|', so SendComment takes
                         // the top-level reply branch.
                         commentobj.transform.Find("Comment/UserNameTime/Btn_Comment").GetComponent<Button>().onClick.AddListener(() => { OnReplyBtnClick(commentobj); });

                         // Replies are fetched only when the reply count is not "0". The local
                         // WriteSend removes its key when done, so the next page load asks again.
                         if (commentsListDatas[i].comment_replies != "0")
                         {
                             askcount++;
                             Debug.Log(" 发送评论id" + commentsListDatas[i].nc_id);
                             if (!ProductIens.ContainsKey(commentsListDatas[i].nc_id))
                             {
                                 ProductIens.Add(commentsListDatas[i].nc_id, WriteSend(commentsListDatas[i].nc_id, Protocol.RPC_C2G_CommentsReplies));
                             }
                             ACoroutineManager.StartCoroutineTask(ProductIens[commentsListDatas[i].nc_id], (obj) =>
                             {
                                 WWW text = obj as WWW;
                                 Debug.Log("资源评价的回复数据：" + text.text);
                                 // 解析
                                 CommentsReplies[] commentsReplies = JsonMapper.ToObject<CommentsReplies[]>(text.text);

                                 if (text.text != string.Empty && commentsReplies.Length > 0)//评论内容区域扩展以显示回复
                                 {
                                     //将数据挂载到物体上
                                     for (int a = commentsReplies.Length - 1; a >= 0; a--)
                                     {
                                         // Replies are attached from the last array element to the
                                         // first.
                                         GameObject itemReply = Resources.Load("UI/7_Information/Text_CommenItem") as GameObject;
                                         itemReply = Instantiate(itemReply);
                                         if (commentobj != null)
                                         {
                                             itemReply.transform.SetParent(commentobj.transform.Find("Comment/Comment"));
                                         }
                                         itemReply.StretchBottom();
                                         // Named "nc_id|cr_id", for example "12|34". SendComment
                                         // splits this name to send both the comment id and the
                                         // reply id.
                                         itemReply.name = commentsReplies[a].nc_id + "|" + commentsReplies[a].cr_id;
                                         itemReply.transform.Find("Text").GetComponent<Text>().text = commentsReplies[a].cr_content;//评论回复的内容

                                         // When the target is the author or is empty, only the
                                         // sender is shown. Otherwise the label reads "sender 回复
                                         // target".
                                         if (commentsReplies[a].to_username == commentsReplies[a].from_username || string.IsNullOrEmpty(commentsReplies[a].to_username))
                                         {
                                             itemReply.transform.Find("Name").GetComponent<Text>().text = commentsReplies[a].from_username;
                                         }
                                         else
                                         {
                                             itemReply.transform.Find("Name").GetComponent<Text>().text = commentsReplies[a].from_username + " 回复 " + commentsReplies[a].to_username;
                                         }


                                         //给回复评论的子物体添加点击回复的事件
                                         itemReply.transform.Find("Name").name = commentsReplies[a].from_uid;
                                         // Replying to a reply: the name contains '|', so
                                         // SendComment sends comments_reply_id as well.
                                         itemReply.GetComponent<Button>().onClick.AddListener(() => { OnReplyBtnClick(itemReply); });
                                     }
                                 }
                                 // Every reply response counts, including empty ones, so the
                                 // placeholder cleanup is still reached.
                                 respondcount++;
                                 Debug.Log(askcount + "请求次数和等待次数" + respondcount);
                                 if (askcount == respondcount)
                                 {
                                     StartCoroutine(DeletePlaceHolder(commentsListDatas.Length));
                                 }
                             });
                         }
                         // On the last row, its divider line is stored for Update's scroll check,
                         // the page is marked complete and the page number advances. AllText is
                         // then moved back to last.
                         if (i == (commentsListDatas.Length - 1))
                         {
                             lastCommentImage = commentobj.transform.Find("1_line").GetComponent<Image>();
                             isFinish = true;
                             commentFrequency++;
                             if (CommentAllText != null)
                             {
                                 CommentAllText.transform.SetAsLastSibling();
                             }
                         }
                     }
                     // With no reply requests pending, placeholders can be removed right away.
                     if (askcount == 0)
                     {
                         StartCoroutine(DeletePlaceHolder(commentsListDatas.Length));
                     }
                     if (CommentParent != null)
                     {
                         // Existing comments hide the "no comments" recommendation.
                         DetailsParent.transform.Find("Recommend2").gameObject.SetActive(false);
                     }
                 }
                 else
                 {
                     // An empty reply switches to the recommendation only while the comment area
                     // holds at most one child, AllText. Later empty pages leave the rows alone,
                     // and isFinish stays false, so Update stops paging.
                     if (CommentParent != null && CommentParent.transform.childCount <= 1)
                     {
                         DetailsParent.transform.Find("Recommend2").gameObject.SetActive(true);
                         CommentParent.SetActive(false);
                     }
                 }
             });
        }

        /// <summary>
        /// Removes up to length leading Blank placeholders, one per step, stopping at the first
        /// real row. Destroy is deferred, so each step waits before looking at child 0 again. After
        /// a reload leaves 3 blanks and 10 new rows arrive, 3 are removed and the loop breaks.
        /// </summary>
        IEnumerator DeletePlaceHolder(int length)
        {
            for (int i = 0; i < length; i++)
            {
                Debug.Log("删除空白占位：" + length);
                yield return new WaitForSeconds(0.01f);
                if (CommentParent.transform.GetChild(0).name == "Blank")
                {
                    Destroy(CommentParent.transform.GetChild(0).gameObject);
                }
                else
                {
                    break;
                }
            }
            // A zero waitpoint means no offset was saved. Otherwise the layout is rebuilt first,
            // so the saved offset is restored against the new content height, and then waitpoint
            // is cleared.
            if (waitpoint != Vector2.zero)
            {
                yield return new WaitForSeconds(0.01f);
                Canvas.ForceUpdateCanvases();
                Debug.Log("停止的坐标" + waitpoint);
                allContent.anchoredPosition = waitpoint;
                waitpoint = Vector2.zero;
            }

        }

        //封装发送的方法
        public IEnumerator WriteSend(string id, string url)
        {
            // Posts comments_id to the server and logs any error. The id's ProductIens entry is
            // always removed afterwards, so the next fetch for that comment builds a new request.
            WWWForm form = new WWWForm();
            form.AddField("comments_id", id);
            WWW w = new WWW(GlobalData.SeverAddress + url, form);
            Debug.Log(Time.time + "-WriteSend:" + GlobalData.SeverAddress + url);
            yield return w;
            if (w.error != null)
            {
                Debug.LogError(w.error);
            }
            ProductIens.Remove(id);
        }

        //按评论时间对评论信息进行排序
        void SortInTime(ref CommentsListData[] datas)
        {
            // Bubble sort: a pair is swapped whenever the first entry's time is earlier than the
            // next one's, which leaves the newest comment first.
            for (int i = 0; i < datas.Length - 1; i++)
            {
                for (int j = 0; j < (datas.Length - 1 - i); j++)
                {
                    if (System.DateTime.Compare(Convert.ToDateTime(datas[j].comment_time), Convert.ToDateTime(datas[j + 1].comment_time)) < 0)
                    {
                        CommentsListData tempdata = datas[j];
                        datas[j] = datas[j + 1];
                        datas[j + 1] = tempdata;
                    }
                }
            }
        }

        /// <summary>
        /// Splits on '-' and expects a year-month-day string, with the day followed by a space and
        /// the time. For the current year the result is month 月 day 日, otherwise year 年 month 月.
        /// Null or empty input returns an empty string.
        /// </summary>
        public string GetRightTime(string times)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(times))
            {
                string[] nowtime = System.DateTime.Now.ToString("yyyy:MM:dd").Split(':');
                string[] contimes = times.Split('-');
                if (nowtime[0] == contimes[0])
                {
                    result = contimes[1] + "月" + contimes[2].Split(' ')[0] + "日";
                }
                else
                {
                    result = contimes[0] + "年" + contimes[1] + "月";
                }
            }
            return result;
        }

        #region 回复评论相关操作
        /// <summary>
        /// 回复评论功能
        /// </summary>
        /// <param name="go"></param>
        public void OnReplyBtnClick(GameObject go)
        {
            // Remembers which row or reply is being answered and opens the on-screen keyboard.
            // Update polls the keyboard's status and calls SendComment when typing is done.
            commentObj = go;   // 赋值
            Debug.Log("Open Keyboard");
            // hideInput false asks for the text field above the keyboard to stay visible.
            TouchScreenKeyboard.hideInput = false;
            keyBoard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, true);
        }

        private void SendComment(GameObject go, string text)
        {
            Debug.Log(text + "   回复评论时键盘的输入文字**************");
            // Empty text sends nothing, but the keyboard and target are still cleared below.
            if (!string.IsNullOrEmpty(text))
            {
                // A '|' marks a reply to a reply. Its parts supply comments_id and
                // comments_reply_id, and the first child's name is sent as the replied-to user.
                if (commentObj.name.Contains('|'))
                {
                    Debug.Log(text + "|" + commentObj.name.Split('|')[0] + "|" + ClientStartManager.ClientStartManager.ipAddr + "|" + GlobalData.UserId + "|" + business_user_id + "|" + commentObj.transform.GetChild(0).name + "|" + commentObj.name.Split('|')[1]);

                    // 将数据写入到object中
                    NetWorkManagerModuleController.Instance.WriteData("comment_content", text);
                    NetWorkManagerModuleController.Instance.WriteData("comments_id", commentObj.name.Split('|')[0]);
                    NetWorkManagerModuleController.Instance.WriteData("ip", ClientStartManager.ClientStartManager.ipAddr);
                    NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
                    NetWorkManagerModuleController.Instance.WriteData("business_user_id", business_user_id);
                    NetWorkManagerModuleController.Instance.WriteData("be_returned_user_id", commentObj.transform.GetChild(0).name);
                    NetWorkManagerModuleController.Instance.WriteData("comments_reply_id", commentObj.name.Split('|')[1]);
                    ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_CreateCommentsReply), (obj) =>
                     {
                         WWW text1 = obj as WWW;
                         Debug.Log("资源评价回复的回复数据：" + text1.text);
                         if (text1.text == "200")
                         {
                             // On "200", comments reload from page 1 with the current scroll
                             // offset kept, and the AllText label is shown again.
                             commentFrequency = 1;
                             waitpoint = allContent.anchoredPosition;
                             DestoryAllEvaluate();
                             LoadEvaluate();
                             if (!CommentAllText.activeInHierarchy)
                             {
                                 CommentAllText.SetActive(true);
                             }
                         }
                         else
                         {
                             PromptModuleController.Instance.PromptMessage.Enqueue("回复失败");
                             PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
                         }
                     });
                }
                else
                {
                    // For a top-level reply, go is the same object as commentObj, and its name is
                    // the comment's nc_id.
                    Debug.Log(text + "|" + go.name + "|" + ClientStartManager.ClientStartManager.ipAddr + "|" + GlobalData.UserId + "|" + business_user_id + "|" + commentObj.transform.GetChild(0).name);

                    // 将数据写入到object中
                    NetWorkManagerModuleController.Instance.WriteData("comment_content", text);
                    NetWorkManagerModuleController.Instance.WriteData("comments_id", go.name);
                    NetWorkManagerModuleController.Instance.WriteData("ip", ClientStartManager.ClientStartManager.ipAddr);
                    NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
                    NetWorkManagerModuleController.Instance.WriteData("business_user_id", business_user_id);
                    NetWorkManagerModuleController.Instance.WriteData("be_returned_user_id", commentObj.transform.GetChild(0).name);
                    ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_CreateCommentsReply), (obj) =>
                     {
                         WWW text1 = obj as WWW;
                         Debug.Log("资源评价回复数据：" + text1.text);
                         if (text1.text == "200")
                         {
                             commentFrequency = 1;
                             waitpoint = allContent.anchoredPosition;
                             DestoryAllEvaluate();
                             LoadEvaluate();
                             if (!CommentAllText.activeInHierarchy)
                             {
                                 CommentAllText.SetActive(true);
                             }
                         }
                         else
                         {
                             PromptModuleController.Instance.PromptMessage.Enqueue("回复失败");
                             PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
                         }
                     });
                }
            }
            // Clearing these stops Update from sending the same text again on later frames.
            keyBoard = null;
            commentObj = null;
        }
        #endregion

        #region 点赞（点击效果也属于点赞范围）
        public void GiveUp(bool isSelect, GameObject go)
        {
            Debug.Log("点赞事件");
            if (!go.GetComponent<Toggle>().enabled) return;//上次请求未返回（含失败还原）时不再发送
            ChangeToggleState(go, false);
            Text text = go.transform.parent.Find("Text").GetComponent<Text>();
            string type = string.Empty;
            if (isSelect)
            {
                // likes_sign is "1" for a like and "0" for an unlike.
                type = "1";
            }
            else
            {
                type = "0";
            }
            Debug.Log("++++++++++++++++++++++++++++++++++++++++++++评论内容的id" + go.transform.parent.parent.parent.parent.name + "状态" + type);
            // Four parents up from the toggle is the comment row, whose name is nc_id.
            NetWorkManagerModuleController.Instance.WriteData("comments_id", go.transform.parent.parent.parent.parent.name);
            NetWorkManagerModuleController.Instance.WriteData("likes_sign", type);
            NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
            NetWorkManagerModuleController.Instance.WriteData("ip", ClientStartManager.ClientStartManager.ipAddr);

            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_CommentsLikes), (textureobj) =>
            {
                WWW www = textureobj as WWW;
                Debug.Log("提交收藏返回結果：" + www.text);
                // A "0" reply means failure. Any other reply is read as JSON with the new like
                // count.
                if (www.text == "0")
                {
                    Debug.Log("失败");
                    // The toggle is still disabled while isOn is reverted, so the onValueChanged
                    // call this triggers hits GiveUp's early return and sends nothing.
                    go.GetComponent<Toggle>().isOn = !isSelect;
                }
                else
                {
                    FabulousNumber fabulousNumber = JsonMapper.ToObject<FabulousNumber>(www.text);
                    Debug.Log("成功");
                    text.text = fabulousNumber.likes.ToString();
                }
                ChangeToggleState(go, true);
            });
        }

        public void ChangeToggleState(GameObject go, bool state)
        {
            go.GetComponent<Toggle>().enabled = state;
        }
        #endregion

        #region 分享
        //打开分享界面
        public void OnShare(GameObject go)
        {
            // Sharing needs isLogin to be "Success"; anyone else is sent to the sign-in interface.
            if (GlobalData.isLogin == "Success")
            {
                Debug.Log("點擊分享");
                InitShareListPanel(ResourcesDetailsCommentsPanel);
            }
            else
            {
                UserModuleController.Instance.SigninInterface();
            }
        }

        /// <summary>
        /// The share sheet is parented to the detail panel, so it goes when the panel is destroyed.
        /// A tap on its background closes it. Buttons 1 and 2 are greyed out with no handler, and
        /// buttons 3 and 4 share.
        /// </summary>
        public void InitShareListPanel(GameObject parent)
        {
            GameObject prefab = Resources.Load("UI/0_CommonModule/SharePanelItem") as GameObject;
            ShareListPanel = Instantiate(prefab);
            ShareListPanel.transform.SetParent(parent.transform);
            ShareListPanel.FullParent();
            ClientStartManager.ClientStartManager.panelListAnd.Add(ShareListPanel);
            UGUIEventListener.Get(ShareListPanel).onClick = ExitShareInformationPanel; //给每一个Item添加点击监听的事件
            ShareListPanel.transform.Find("SharePanel/Btnshare1").GetComponent<Image>().color = Color.grey;
            ShareListPanel.transform.Find("SharePanel/Btnshare2").GetComponent<Image>().color = Color.grey;
            UGUIEventListener.Get(ShareListPanel.transform.Find("SharePanel/Btnshare3").gameObject).onClick = OnShareResourcesClick;//绑定微信点击事件
            UGUIEventListener.Get(ShareListPanel.transform.Find("SharePanel/Btnshare4").gameObject).onClick = OnShareResourcesClick;//绑定朋友圈点击事件
        }

        public void ExitShareInformationPanel(GameObject go)
        {
            // Destroy is deferred, so the reference is still valid for the removal below.
            Destroy(ShareListPanel);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(ShareListPanel);
        }
        #region 收藏分享

        //资源分享
        public void OnShareResourcesClick(GameObject go)
        {
            // Share type 1 is sent for Btnshare3 and 0 for Btnshare4. Both use the pid field, the
            // product name and the product picture.
            switch (go.name)
            {
                case "Btnshare3":
                    // 微信分享
                    ShareController.Instance.ShareContentURL(this.pid, myObject2[0].p_name, myObject2[0].p_pic, 1);//微信分享
                    break;
                case "Btnshare4":
                    // 微信圈分享
                    ShareController.Instance.ShareContentURL(this.pid, myObject2[0].p_name, myObject2[0].p_pic, 0);//朋友圈
                    break;
            }
        }
        #endregion
        #endregion

        #region 收藏
        //收藏操作(收藏与取消收藏)
        public void OnFavorite(GameObject go)
        {
            Debug.Log("点击收藏" + isclick);
            // A request is already pending, so the tap is ignored.
            if (isclick)
            {
                return;
            }
            else
            {
                isclick = true;
                // Both the toggle and its listener stay disabled until the Favorite callback turns
                // them back on.
                Toggle_Favorite.GetComponent<Toggle>().enabled = false;
                Toggle_Favorite.GetComponent<UGUIEventListener>().enabled = false;
                // When the toggle reads on at click time, it is turned back off and its background
                // shown, and Favorite then sets the checked look only after the server confirms.
                // Otherwise the favorite is removed.
                if (go.GetComponent<Toggle>().isOn)
                {
                    Toggle_Favorite.GetComponent<Toggle>().isOn = false;
                    Toggle_Favorite.transform.Find("Background").GetComponent<Image>().enabled = true;
                    Favorite(go);
                }
                else
                {
                    CancelFavorite(go);
                }
            }
        }
        /// <summary>
        /// 收藏个性化排序模块
        /// </summary>
        /// <param name="go"></param>
        public void Favorite(GameObject go)
        {

            NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
            Debug.Log("user_id" + GlobalData.UserId);
            NetWorkManagerModuleController.Instance.WriteData("pid", myObject2[0].pid);
            Debug.Log("pid" + myObject2[0].pid);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_Favorite), (textureobj) =>
            {
                WWW www = textureobj as WWW;
                Debug.Log("提交收藏返回結果：" + www.text);
                // "13" means success: a visible personal collection is reloaded, then the toggle
                // shows as checked with a prompt. "14" is only logged. "error" opens sign-in and
                // resets the toggle. In every case the guard and components are re-enabled.
                if (www.text == "13")
                {
                    if (GlobalData.CurrentState == "UserModule")
                    {
                        UserModuleController.Instance.DestroyAllPresonCollection();
                        NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
                        UserModuleController.Instance.LoadPresonCollectionData();
                    }
                    Toggle_Favorite.GetComponent<Toggle>().isOn = true;
                    Toggle_Favorite.transform.Find("Background").GetComponent<Image>().enabled = false;
                    PromptModuleController.Instance.PromptMessage.Enqueue("收藏成功");
                    PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
                }
                else if (www.text == "14")
                {
                    Debug.Log("收藏失敗");
                }
                else if (www.text == "error")
                {
                    UserModuleController.Instance.SigninInterface();
                    Toggle_Favorite.GetComponent<Toggle>().isOn = false;
                    Toggle_Favorite.transform.Find("Background").GetComponent<Image>().enabled = true;
                }
                isclick = false;
                Toggle_Favorite.GetComponent<UGUIEventListener>().enabled = true;
                Toggle_Favorite.GetComponent<Toggle>().enabled = true;
            });
        }
        /// <summary>
        /// 取消收藏个性化排序模块
        /// </summary>
        /// <param name="go"></param>
        public void CancelFavorite(GameObject go)
        {
            // The pid is parsed as an int and sent as a one-element JSON array, so "123" becomes
            // "[123]".
            int[] pids = new int[1] { int.Parse(myObject2[0].pid) };
            string jsonData = JsonMapper.ToJson(pids);
            UserModuleController.Instance.DeleteCollectionToServer(jsonData);
        }
        #endregion

        #region 评价
        //创建资源评价面板
        public void OnEvaluation(GameObject go)
        {
            // isLogin "Success" opens the input panel and "None" opens sign-in. Any other value
            // does nothing.
            if (GlobalData.isLogin == "Success")
            {
                // 输入面板的创建
                Debug.Log("开启评价面板");
                GameObject prefab = Resources.Load("UI/6_ResourceDetailModule/ResourceCommentInputPanel") as GameObject;
                prefab = Instantiate(prefab);
                prefab.name = "ResourceCommentInputPanel";
                //处理挂接
                GameObject parent = GameObject.Find("2D_UI/Layer_3");
                if (parent != null)
                {
                    prefab.transform.SetParent(parent.transform);
                    prefab.FullParent();
                }
                ClientStartManager.ClientStartManager.panelListAnd.Add(prefab);
                //返回按鈕
                UGUIEventListener.Get(prefab.transform.Find("TopBar/TopBar/Btn_Back").gameObject).onClick = OnResourceEvaluationBack;
                //发送按鈕
                UGUIEventListener.Get(prefab.transform.Find("TopBar/TopBar/Btn_ResourcesIcon").gameObject).onClick = OnSendResourceEvaluation;
                // Each edit updates the character counter in the input panel.
                prefab.transform.Find("InputField").GetComponent<InputField>().onValueChanged.AddListener((str) => { OnValueChanged(str, prefab); });
                //初始化评论框
                prefab.transform.Find("InputField/Text (1)").GetComponent<Text>().text = "0/90";
            }
            else if (GlobalData.isLogin == "None")
            {
                //未登录，切换到登录界面
                UserModuleController.Instance.SigninInterface();
            }
        }

        public void OnValueChanged(string str, GameObject go)
        {
            // Shows the number of characters typed against 90, so 12 characters read "12/90".
            go.transform.Find("InputField/Text (1)").GetComponent<Text>().text = str.Length + "/90";//剩余输入数量
        }
        //资源评价页返回
        public void OnResourceEvaluationBack(GameObject go)
        {
            // The detail data is refreshed first. The panel sits three levels above the back
            // button: Btn_Back, TopBar, TopBar, then the panel.
            Refresh();
            Destroy(go.transform.parent.parent.parent.gameObject);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(go.transform.parent.parent.parent.gameObject);
        }
        //资源评价发送
        public void OnSendResourceEvaluation(GameObject go)
        {
            // Same three-level path from the send button to the input panel.
            GameObject parent = go.transform.parent.parent.parent.gameObject;
            string str = parent.transform.Find("InputField").GetComponent<InputField>().text;
            //写入评论内容
            NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
            NetWorkManagerModuleController.Instance.WriteData("comments_sign", "products");
            NetWorkManagerModuleController.Instance.WriteData("comment_content", str);
            NetWorkManagerModuleController.Instance.WriteData("targetId", myObject2[0].pid);
            NetWorkManagerModuleController.Instance.WriteData("ip", ClientStartManager.ClientStartManager.ipAddr);
            Debug.Log("pid" + myObject2[0].pid);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_CreateComments), (textureobj) =>
            {
                WWW www = textureobj as WWW;
                Debug.Log("评价资源：" + www.text);
                // On "200", comments reload from page 1 with the scroll offset kept. On "error" a
                // failure prompt is shown, and any other reply is ignored. The panel closes right
                // away without waiting for the reply.
                if (www.text == "200")
                {
                    Debug.Log("评价成功");
                    PromptModuleController.Instance.PromptMessage.Enqueue("评论成功");
                    PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
                    if (CommentParent != null)
                    {
                        commentFrequency = 1;
                        waitpoint = allContent.anchoredPosition;
                        DestoryAllEvaluate();
                        LoadEvaluate();
                    }
                }
                else if (www.text == "error")
                {
                    PromptModuleController.Instance.PromptMessage.Enqueue("评论失败");
                    PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
                }
            });
            // The panel is destroyed while the request is still running; the callback does not
            // touch it.
            Destroy(parent);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(parent);
        }

        /// <summary>
        /// Star toggles are named by index. Every sibling up to the clicked one is turned on, so
        /// clicking "2" turns on stars 0 to 2 and turns off the rest.
        /// </summary>
        public void ResourceScore(GameObject go)
        {
            for (int i = 0; i < go.transform.parent.childCount; i++)
            {
                if (i <= int.Parse(go.name))
                {
                    go.transform.parent.GetChild(i).GetComponent<Toggle>().isOn = true;
                }
                else
                {
                    go.transform.parent.GetChild(i).GetComponent<Toggle>().isOn = false;
                }
            }
        }

        /// <summary>
        /// Target type for the comment JSON. LoadEvaluate reads nc_id, uid, username, user_img,
        /// comment_time, comment_likes, comment_content and comment_replies. ToString prints only
        /// the com_*, author and user fields.
        /// </summary>
        public class CommentsListData
        {
            //评论对象
            public string com_id { get; set; }
            public string com_detail { get; set; }
            public string com_create_time { get; set; }
            public string com_rate { get; set; }
            public string com_likes { get; set; }
            public string author_name { get; set; }
            public string author_portrait { get; set; }
            public string user_name { get; set; }
            public string user_img { get; set; }
            public string comment_replies { get; set; }
            public string nc_id { get; set; }
            public string uid { get; set; }
            public string username { get; set; }
            public string comment_time { get; set; }
            public string comment_likes { get; set; }
            public string comment_content { get; set; }
            public string user_id { get; set; }

            public override string ToString()
            {
                return string.Format(
                    "com_id:{0};com_detail:{1};com_create_time:{2};com_rate:{3};com_likes:{4};author_name:{5};author_portrait:{6};user_name:{7};user_img:{8}",
                    com_id, com_detail, com_create_time, com_rate, com_likes, author_name, author_portrait, user_name,
                    user_img);
            }

        }
        #endregion

        #region 联系


        private void OnContact(string contact)
        {
            // The contact sheet opens on Layer_4 and is registered in panelListAnd until it is
            // cancelled.
            Debug.Log("联系：" + contact);
            GameObject prefab = Resources.Load("UI/6_ResourceDetailModule/ContactInformationItem") as GameObject;
            ContactInformationItem = Instantiate(prefab);
            ContactInformationItem.transform.SetParent(GameObject.Find("2D_UI/Layer_4").transform);
            ContactInformationItem.FullParent();
            ClientStartManager.ClientStartManager.panelListAnd.Add(ContactInformationItem);
            ContactInformationItem.transform.Find("Content/TextPhone").GetComponent<Text>().text = contact;

            ContactInformationItem.transform.Find("Content/TextPhone").GetComponent<Button>().onClick.RemoveAllListeners();
            ContactInformationItem.transform.Find("Content/TextPhone").GetComponent<Button>().onClick.AddListener(() =>
            {
                // 启用拨打电话功能
                string url = "tel://" + contact;
                // A tel: URL hands the number to the platform's dialer.
                Application.OpenURL(url);
            });

            ContactInformationItem.transform.Find("BottomSavePanel/Btn_Cancel").GetComponent<Button>().onClick.RemoveAllListeners();
            ContactInformationItem.transform.Find("BottomSavePanel/Btn_Cancel").GetComponent<Button>().onClick.AddListener(() =>
            {
                // Destroy is deferred, so the removal still finds the same reference.
                Destroy(ContactInformationItem);
                ClientStartManager.ClientStartManager.panelListAnd.Remove(ContactInformationItem);
            });
        }
        #endregion

        #region 获取资源

        #region 商家购买

        /// <summary>
        /// 商家购买函数，跳转到商家详情页
        /// </summary>
        /// <param name="address"></param>
        public void OnBuy(string address)
        {
            // A six-character address is treated as a business id and passed to SwitchBusiness as
            // the name of a temporary GameObject. Any other length is opened as a URL.
            if (address.Length == 6)
            {
                GameObject go = new GameObject();
                go.name = address;
                AssetStoreModuleController.Instance.SwitchBusiness(go);
            }
            else
            {
                Application.OpenURL(address);
            }
        }
        #endregion

        #region 获取场景编辑模型

        //单个资源加入编辑模式
        public void OnGet(GameObject go)
        {
            // The edit list holds at most 20 resources. At 20, a prompt is shown and the toggle is
            // turned off.
            if (ResourcesListModuleController.Instance.ResourcesDownLoadedDataList.Count >= 20)
            {
                PromptModuleController.Instance.PromptMessage.Enqueue("资源已满，请删除后重试");
                PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
                go.GetComponent<Toggle>().isOn = false;
                return;
            }
            // A resource already in the list is not added twice.
            if(ResourcesListModuleController.Instance.ResourcesDownLoadedDataList.ContainsKey(pid))
            {
                return;
            }
            // The toggle's listeners are removed while the resource is being added, so changes
            // made in between do not run OnGet again. They are restored at the end.
            go.GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
            // Every tracked page request is stopped, including pending image loads, before the
            // download starts.
            foreach (var item in ProductIens)
            {
                StopCoroutine(item.Value);
            }
            ProductIens.Clear();
            // Reports the download to the server; the response is only logged.
            NetWorkManagerModuleController.Instance.WriteData("product_id", pid);
            NetWorkManagerModuleController.Instance.WriteData("company_id", GlobalData.BusinessID);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_ProductDownload), (Obj) =>
            {
                WWW www = Obj as WWW;
                Debug.Log("统计资源下载数量+++++++++++" + pid + ":服务器返回的数据:" + www.text);
            });
            // The download is queued only when AssetPanel has no child named after the pid. The
            // platform string picks the address and size, and values other than "ios", "and" and
            // "pc" queue nothing.
            if (ResourcesListModuleController.Instance.AssetPanel.transform.Find(pid) == null)
            {
                if (GlobalData.Platform == "ios")
                {
                    ResourcesListModuleController.Instance.DownListAdd(myObject2[0].iosAddr, myObject2[0].iosSize, IconTexurte, pid, null, myObject2[0].p_pic);

                }
                if (GlobalData.Platform == "and")
                {
                    ResourcesListModuleController.Instance.DownListAdd(myObject2[0].andAddr, myObject2[0].andSize, IconTexurte, pid, null, myObject2[0].p_pic);

                }
                if (GlobalData.Platform == "pc")
                {
                    ResourcesListModuleController.Instance.DownListAdd(myObject2[0].winAddr, myObject2[0].winSize, IconTexurte, pid, null, myObject2[0].p_pic);

                }
            }
            go.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool a)
            {
                AssetStoreModuleController.Instance.JumpTOSlam(OnGet);//获取
            });//up 编辑模式已取得时不要再能点

        }
        #endregion

        #region 获取vr二维码

        //获得固定模型的url连接，图片
        public void OnVRPicture(GameObject go)
        {
            // Btn_Obtain2 shows this resource's VR image. Any other caller passes its
            // grandparent's name as the image spec.
            if (go == Btn_Obtain2)
            {
                StartCoroutine(LoadVRViewPanel(true));
            }
            else
            {
                StartCoroutine(LoadVRViewPanel(false, go.transform.parent.parent.name));
            }
        }


        IEnumerator LoadVRViewPanel(bool isResource, string url = "")
        {


            // Leftover objects from a previous view are destroyed. Memory is then collected and
            // unused assets unloaded before the scene loads.
            if (GameObject.Find("Plane(Clone)"))
                Destroy(GameObject.Find("Plane(Clone)"));
            if (GameObject.Find("Test(Clone)"))
                Destroy(GameObject.Find("Test(Clone)"));

            GC.Collect();
            Resources.UnloadUnusedAssets();

            AsyncOperation operation = SceneManager.LoadSceneAsync("3DModule", LoadSceneMode.Additive);
            yield return operation;
            // Marks the VR button as on with its checkmark hidden. If the button is gone, the
            // business page's obtain toggle is marked instead when that panel exists.
            if (Btn_Obtain2 != null)
            {
                Btn_Obtain2.GetComponent<Toggle>().isOn = true;
                Btn_Obtain2.transform.Find("Background/Checkmark").gameObject.SetActive(false);
            }
            else if (AssetStoreModuleControllerBusiness.Instance.CompanyinformationPanel != null)
            {
                AssetStoreModuleControllerBusiness.Instance.CompanyinformationPanel.transform.Find("RawImage/TogAsset_Obtain").GetComponent<Toggle>().isOn = true;
                AssetStoreModuleControllerBusiness.Instance.CompanyinformationPanel.transform.Find("RawImage/TogAsset_Obtain/Background/Checkmark").gameObject.SetActive(false);
            }
            // The scene's camera is reset to the origin and switched to perspective for the
            // panorama.
            GameObject.Find("Main Camera").transform.position = Vector3.zero;
            GameObject.Find("Main Camera").GetComponent<Camera>().orthographic = false;
            clientUI = GameObject.Find("2D_UI").gameObject;
            // Hidden after the scene loads; Exit3D later reactivates this stored reference.
            clientUI.SetActive(false);
            GameObject prefab = Resources.Load("UI/6_ResourceDetailModule/Resources3DPanel") as GameObject;
            prefab = Instantiate(prefab);
            prefab.name = "VRPanel";

            //处理挂接
            GameObject parent = GameObject.Find("Canvas");
            if (parent != null)
            {
                prefab.transform.SetParent(parent.transform);
                prefab.FullParent();
                // With the VR panel placed, the scene's FrontCanvas and the recovery button are
                // hidden.
                GameObject.Find("FrontCanvas").SetActive(false);
                prefab.transform.Find("Btn_Recovery").gameObject.SetActive(false);
            }

            ClientStartManager.ClientStartManager.panelListAnd.Add(prefab);
            // Shares Exit3D with the 3D view, which restores the 2D interface, unloads the scene
            // and locks portrait.
            UGUIEventListener.Get(prefab.transform.Find("Btn_Back").gameObject).onClick = Exit3D;//返回按钮

            // The canvas is switched to screen-space overlay.
            GameObject.Find("Canvas").GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;

            #region  拼接图片
            GameObject VRObject = Resources.Load("UI/6_ResourceDetailModule/VRPicture") as GameObject;
            VRObject = Instantiate(VRObject);
            VRObject.transform.position = Vector3.zero;

            // For the resource's own VR image, p_vr is set as the material's main texture, from
            // cache or by download. The download path also caches it and hides the loading page.
            if (isResource)
            {
                if (!string.IsNullOrEmpty(myObject2[0].p_vr) && myObject2[0].p_vr != "null")
                {
                    if (LoadedPicturesData.Instance.HasLoadedPicture(myObject2[0].p_vr))
                    {
                        StartCoroutine(LoadedPicturesData.Instance.LoadLocalFromWWW(myObject2[0].p_vr,VRObject,-1,null));
                    }
                    else
                    {
                        string name =myObject2[0].p_vr;
                        ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.get_image(Protocol.RPC_C2G_Products + myObject2[0].p_vr), (textureobj) =>
                        {
                            Debug.Log("p_vr" + myObject2[0].p_vr);
                            WWW www = textureobj as WWW;
                            VRObject.GetComponent<Renderer>().material.SetTexture("_MainTex", www.texture);
                            LoadedPicturesData.Instance.SaveToLocal(name, www.texture);
                            GameObject.Find("Canvas/VRPanel/LoadingPage").SetActive(false);
                        });
                    }
                    

                }
            }
            else
            {
                string urlName;
                // A spec of the form "texName|bundleName" also downloads an asset bundle whose
                // main asset becomes the renderer's material. The part before '|' is then loaded
                // as the main texture.
                if (url.Contains('|'))
                {
                    urlName = url.Split('|')[0];
                    url = url.Split('|')[1];
                    ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.get_image(Protocol.RPC_C2G_Image + url), (textureobj) =>
                    {
                        Debug.Log("资源材质贴图:" + url);
                        WWW www = textureobj as WWW;
                        var _material = www.assetBundle.mainAsset as Material;
                        VRObject.GetComponent<Renderer>().material = _material;

                    });
                }
                else
                {
                    urlName = url;
                }
                ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.get_image(Protocol.RPC_C2G_Image + urlName), (textureobj) =>
                {
                    Debug.Log("资源贴图:" + urlName);
                    WWW www = textureobj as WWW;
                    VRObject.GetComponent<Renderer>().material.SetTexture("_MainTex", www.texture);
                });
            }
            #endregion
        }
        #endregion

        #endregion

        //获取按钮设为已获取状态
        public void ChangeObtainButton()
        {
            // Shows the obtain toggle as checked and locks both its toggle and its listener.
            if (ObtainButton != null)
            {
                ObtainButton.GetComponent<Toggle>().isOn = true;
                ObtainButton.GetComponent<Toggle>().enabled = false;
                ObtainButton.GetComponent<UGUIEventListener>().enabled = false;
            }
        }

        //退出详情页，刷新阅读量并清理界面
        public void OnExit(GameObject go)
        {
            // An open reply keyboard is closed so its text cannot be sent after the page is gone.
            if (keyBoard != null && keyBoard.active)
            {
                keyBoard.active = false;
                keyBoard = null;
            }
            // Clearing these stops Update from switching the top bar and from asking for more
            // comments.
            Laod3D = null;
            bannerImage = null;
            lastCommentImage = null;
            // A BusinessID of "0" takes the store-wide path; any other value takes the business
            // store path.
            if (GlobalData.BusinessID == "0")
            {
                if (GlobalData.CurrentState == "AssetStore" || GlobalData.CurrentState == "News")
                {
                    ResourcesListModuleController.Instance.ChangePublicTopBarStatus(true);
                    // An open search result list also gets its matching item's read count raised
                    // by one.
                    if (AssetStoreModuleController.Instance._searchModule != null && AssetStoreModuleController.Instance._searchModule.activeInHierarchy)
                    {
                        ResourcesListModuleController.Instance.ShowEntry(false);
                        Transform searchContent = AssetStoreModuleController.Instance.SearchContentSuccessPanel.transform.Find("Scroll View/Viewport/Content");
                        for (int i = 0; i < searchContent.childCount; i++)
                        {
                            if (searchContent.GetChild(i).name == productId)
                            {
                                Text readText = searchContent.GetChild(i).Find("LabelReading/ReadingVolume/Text").GetComponent<Text>();
                                // The read count shown on the item goes up by one, so "15" becomes
                                // "16".
                                readText.text = (int.Parse(readText.text) + 1).ToString();
                            }
                        }
                    }
                    // Every Image named after productId inside the store's recommendation sections
                    // gets the same increment, including inactive ones.
                    Transform storeContent = AssetStoreModuleController.Instance._storePanel.transform.Find("ScrollAll/Viewport/Content");
                    for (int i = 0; i < storeContent.childCount; i++)
                    {
                        if (storeContent.GetChild(i).name.Contains("Recommend"))
                        {
                            Image[] images = storeContent.GetChild(i).GetComponentsInChildren<Image>(true);
                            foreach (Image image in images)
                            {
                                if (image.name == productId)
                                {
                                    Text readText = image.transform.Find("LabelReading/ReadingVolume/Text").GetComponent<Text>();
                                    readText.text = (int.Parse(readText.text) + 1).ToString();
                                }
                            }
                        }
                    }
                }
                else if (GlobalData.CurrentState == "UserModule" && GlobalData.isLogin == "Success")
                {
                    ResourcesListModuleController.Instance.ShowEntry(false);
                }
                // The panel is destroyed at the end of the frame, then unused assets are unloaded
                // and memory collected.
                Destroy(ResourcesDetailsCommentsPanel);
                ClientStartManager.ClientStartManager.panelListAnd.Remove(ResourcesDetailsCommentsPanel);
                Resources.UnloadUnusedAssets();
                GC.Collect();
            }
            else
            {
                // On the business path, the matching recommendation item's read count is raised,
                // if the root exists.
                Transform recommendRoot = AssetStoreModuleControllerBusinessNew.Instance._storeRecommendRoot == null ? null : AssetStoreModuleControllerBusinessNew.Instance._storeRecommendRoot.transform;
                for (int i = 0; recommendRoot != null && i < recommendRoot.childCount; i++)
                {
                    if (recommendRoot.GetChild(i).name == productId)
                    {
                        Text readText = recommendRoot.GetChild(i).Find("LabelReading/ReadingVolume/Text").GetComponent<Text>();
                        readText.text = (int.Parse(readText.text) + 1).ToString();
                    }
                }
                ResourcesListModuleController.Instance.ShowEntry(false);
                // With the business store open, any old floating resources icon is deleted and a
                // fresh one is made. Its button, red dot and click handler are re-linked into
                // ResourcesListModuleController, with the red dot hidden. Without the store open,
                // the icon is destroyed.
                if (GameObject.Find("2D_UI/Layer_1/BusinessStorePanel"))
                {
                    Transform layer3 = GameObject.Find("2D_UI/Layer_3").transform;
                    for (int i = 0; i < layer3.childCount; i++)
                    {
                        if (layer3.GetChild(i).name == "Btn_ResourcesIcon")
                        {
                            Destroy(layer3.GetChild(i).gameObject);
                        }
                    }
                    GameObject iconPanel = Resources.Load("UI/0_CommonModule/Btn_ResourcesIcon") as GameObject;
                    iconPanel = Instantiate(iconPanel);
                    iconPanel.name = "Btn_ResourcesIcon";
                    GameObject parent = GameObject.Find("2D_UI/Layer_3");
                    if (parent != null)
                    {
                        iconPanel.transform.SetParent(parent.transform);
                        iconPanel.transform.SetAsLastSibling();
                        iconPanel.FullParent();
                    }
                    ResourcesListModuleController listController = ResourcesListModuleController.Instance;
                    listController.Btn_ResourcesIcon = iconPanel.transform.Find("Btn_ResourcesIcon").gameObject;
                    listController.RedDotItem = listController.Btn_ResourcesIcon.transform.Find("Image").gameObject;
                    listController.RedDotItemText = listController.Btn_ResourcesIcon.transform.Find("Image/Text").GetComponent<Text>();
                    listController.RedDotItem.SetActive(false);
                    UGUIEventListener.Get(listController.Btn_ResourcesIcon).onClick = listController.OnResourcesIconClick;
                }
                else
                {
                    Destroy(GameObject.Find("2D_UI/Layer_3/Btn_ResourcesIcon/Btn_ResourcesIcon"));
                }
                if (AssetStoreModuleControllerBusiness.Instance._searchModule != null && AssetStoreModuleControllerBusiness.Instance._searchModule.activeSelf)
                {
                    ResourcesListModuleController.Instance.ShowEntry(false);
                }
                if (GlobalData.CurrentState == "UserModule" && GlobalData.isLogin == "Success")
                {
                    ResourcesListModuleController.Instance.ShowEntry(false);
                }
                // Removed from panelListAnd before the panel is destroyed immediately.
                ClientStartManager.ClientStartManager.panelListAnd.Remove(ResourcesDetailsCommentsPanel);
                DestroyImmediate(ResourcesDetailsCommentsPanel);
                if (AssetStoreModuleControllerBusiness.Instance && AssetStoreModuleControllerBusiness.Instance.themeResourceBtnState != null)
                {
                    // Runs the business module's theme button callback when one is set.
                    AssetStoreModuleControllerBusiness.Instance.themeResourceBtnState.Invoke();
                }
            }
            // Stops every tracked request so no callback fills the destroyed panel, then clears
            // the map for the next Show.
            foreach (var item in ProductIens)
            {
                StopCoroutine(item.Value);
            }
            ProductIens.Clear();
        }

        //刷新详情界面星级评分
        void RefreshScore(string message)
        {
            //刷新所有与该资源有关的UI评分
            if (GlobalData.CurrentState == "AssetStore")
            {
                // Each list that holds an item named pid passes it to DeleteStar with the new
                // rating string. Which lists are checked depends on CurrentState; both search
                // lists are always checked.
                if (AssetStoreModuleController.Instance.CompilationRecommend != null && AssetStoreModuleController.Instance.CompilationRecommend.transform.Find(pid) != null)
                {
                    GameObject go = AssetStoreModuleController.Instance.CompilationRecommend.transform.Find(pid).gameObject;
                    DeleteStar(message, go);
                }
                if (AssetStoreModuleController.Instance._classPanel != null && AssetStoreModuleController.Instance._classPanel.transform.Find("Scroll View/Viewport/Content/" + pid) != null)
                {
                    GameObject go = AssetStoreModuleController.Instance._classPanel.transform.Find("Scroll View/Viewport/Content/" + pid).gameObject;
                    DeleteStar(message, go);
                }
            }
            else if (GlobalData.CurrentState == "UserModule" && GlobalData.isLogin == "Success")
            {
                if (UserModuleController.Instance.MyCollectionRoot != null && UserModuleController.Instance.MyCollectionRoot.transform.Find(pid) != null)
                {
                    GameObject go = UserModuleController.Instance.MyCollectionRoot.transform.Find(pid).gameObject;
                    DeleteStar(message, go);
                }

            }
            if(AssetStoreModuleController.Instance.SearchContentSuccessPanelRoot && AssetStoreModuleController.Instance.SearchContentSuccessPanelRoot.transform.Find(pid)!=null)
            {
                GameObject go = AssetStoreModuleController.Instance.SearchContentSuccessPanelRoot.transform.Find(pid).gameObject;
                DeleteStar(message, go);
            }
            if (AssetStoreModuleController.Instance.SearchContentFailPanelRecommend && AssetStoreModuleController.Instance.SearchContentFailPanelRecommend.transform.Find(pid) != null)
            {
                GameObject go = AssetStoreModuleController.Instance.SearchContentFailPanelRecommend.transform.Find(pid).gameObject;
                DeleteStar(message, go);
            }

        }
        void DeleteStar(string message, GameObject go)
        {
        }

        //缩放，暂定
        void ScaleBanner()
        {
            // Pinch zoom for the image viewer; scrolling is disabled while it runs.
            ResourcesImagePanel.transform.Find("Scroll View").GetComponent<ScrollRect>().enabled = false;
            newTouch1 = Input.GetTouch(0);
            // GetTouch(1) needs at least two active touches.
            newTouch2 = Input.GetTouch(1);
            //第2点刚开始接触屏幕, 只记录，不做处理
            if (newTouch2.phase == TouchPhase.Began)
            {
                // When the second finger first touches, both touches are recorded as the reference
                // and nothing is scaled yet.
                oldTouch1 = newTouch1;
                oldTouch2 = newTouch2;
                return;
            }
            //计算老的2点之间的距离
            if (newTouch2.phase == TouchPhase.Moved)
            {
                float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);
                //计算新的2点之间的距离
                float newDistance = Vector2.Distance(newTouch1.position, newTouch2.position);
                float offset = newDistance - oldDistance;
                Vector3 scale = ResourcesImagePanel.transform.Find("Scroll View/Viewport/RawImage").transform.localScale;
                // Scale changes by a fixed 0.07 per move in the direction of the distance change,
                // regardless of speed. Mathf.Sign returns 1 for zero, so an unchanged distance
                // also enlarges by one step.
                Vector3 newScale = new Vector3(scale.x + 0.07f * Mathf.Sign(offset), scale.y + 0.07f * Mathf.Sign(offset), 1);
                ResourcesImagePanel.transform.Find("Scroll View/Viewport/RawImage").transform.localScale = newScale;
                // The image cannot shrink below its normal size: stepping from 1.07 down to 1.0
                // lands under 1.01 and is reset to exactly 1.
                if (ResourcesImagePanel.transform.Find("Scroll View/Viewport/RawImage").transform.localScale.x < 1.01f)
                {
                    ResourcesImagePanel.transform.Find("Scroll View/Viewport/RawImage").transform.localScale = Vector3.one;
                }


                //将当前2点作为下一次计算的老2点
                oldTouch1 = newTouch1;
                oldTouch2 = newTouch2;
            }
        }
        //横屏方向判断
        private bool CheckOrientation()
        {
            // Returns true only for a landscape tilt. A z gravity above 0.9 in magnitude means the
            // device is lying flat, which gives false. When x gravity outweighs y the result is
            // true, so (0.8, -0.2, 0.1) gives true. Otherwise the result is false.
            bool flag=false;
            if (Mathf.Abs(Input.gyro.gravity.z) > 0.9)
            {
                return false;
            }
            else
            {
                ScreenOrientation ScreenOr = ScreenOrientation.Unknown;
                if (Mathf.Abs(Input.gyro.gravity.x) > Mathf.Abs(Input.gyro.gravity.y))
                {
                    if (Input.gyro.gravity.x > 0)
                    {
                        ScreenOr = ScreenOrientation.LandscapeRight;
                    }
                    else
                    {
                        ScreenOr = ScreenOrientation.LandscapeLeft;
                    }
                    flag = true;
                }
                else
                {
                    if (Input.gyro.gravity.y > 0)
                    {
                        return flag;
                    }
                    else
                    {
                        return flag;
                    }
                }
                return flag;
            }
        }

        /// <summary>
        /// Scroll offset saved before a comment reload. Vector2.zero means nothing is waiting to be
        /// restored.
        /// </summary>
        public Vector2 waitpoint;
        private Touch oldTouch1;
        private Touch oldTouch2;
        private Touch newTouch1;
        private Touch newTouch2;
        RawImage bannerImage;     //轮播第一张图，用于检查顶部栏状态
        GameObject topBarBG;      //顶部栏的背景图
        Image lastCommentImage;   //最后一条评论的图片
        public bool isFinish = false;    //每一批次评论加载完成
        /// <summary>
        /// Time since the current comment page finished. After one second, Update may ask for the
        /// next page.
        /// </summary>
        float timer;
        /// <summary>
        /// Keyboard opened by OnReplyBtnClick. Update polls its status each frame.
        /// </summary>
        public TouchScreenKeyboard keyBoard;
        void Update()
        {
            // Nothing runs until Init has created the panel.
            if (ScrollBanner == null)
            {
                return ;
            }

            if (bannerImage != null)
            {
                // The top bar style is switched when the first banner image becomes disabled or
                // enabled again. Checking topBarBG's state keeps the change from being requested
                // every frame.
                if (bannerImage.enabled == false && !topBarBG.activeInHierarchy)
                {
                    ResourcesListModuleController.Instance.ChangeResourceDetailTopbarStatus(true);
                }
                if (bannerImage.enabled == true && topBarBG.activeInHierarchy)
                {
                    ResourcesListModuleController.Instance.ChangeResourceDetailTopbarStatus(false);
                }
            }

            
            if (ResourcesDetailsCommentsPanel!=null && ResourcesDetailsCommentsPanel.activeInHierarchy)
            {
                if (isFinish)
                {
                    // Time only counts after a page has been fully built.
                    timer += Time.deltaTime;
                }
                // A second after a page completes, the next page is requested once the last row's
                // divider line sits above y = 5. The timer and the flag are then reset.
                if(timer > 1f && lastCommentImage!=null)
                {
                    if(lastCommentImage.GetComponent<RectTransform>().position.y>5)
                    {
                        LoadEvaluate();
                        timer = 0;
                        isFinish = false;
                    }
                }

                //处理键盘评论输入,键盘和物体处理需要拆分
                if (keyBoard != null && keyBoard.status == TouchScreenKeyboard.Status.Done)
                {
                    // A finished keyboard sends the typed text to the remembered target;
                    // SendComment then clears both.
                    SendComment(commentObj,keyBoard.text);
                }
                else if (keyBoard != null && keyBoard.status == TouchScreenKeyboard.Status.Canceled)
                {
                    // A cancelled keyboard drops the target without sending anything.
                    keyBoard = null;
                    commentObj = null;
                }
            }
        }
        /// <summary>
        /// The row or reply being answered, set by OnReplyBtnClick and cleared after sending or
        /// cancelling.
        /// </summary>
        private GameObject commentObj; //评论物体
        /// <summary>
        /// Publisher user id taken from the detail data in Show, sent with every reply.
        /// </summary>
        string business_user_id;


    }
}
