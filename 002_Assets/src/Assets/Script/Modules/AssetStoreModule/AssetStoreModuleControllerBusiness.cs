using LitJson;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using WTFramework;

namespace Assets.Script.Modules.AssetStoreModule
{
    using Assets.Script.Modules.ClientStartManager;

    /// <summary>
    /// 资源商店逻辑接口层
    /// </summary>
    public class AssetStoreModuleControllerBusiness : WTMonoSingleton<AssetStoreModuleControllerBusiness>
    {
        //商店面板
        public GameObject _storePanel;
        //搜索按钮
        public GameObject Btn_search;
        //所有组件的父节点
        public GameObject AllRoot;
        //滚轮
        public GameObject ScrollBanner;
        //资源按钮
        public GameObject Btn_Resources;
        /// 红色标记
        public GameObject RedBottom;
        //红色下载条
        public Text ResourcesLoadCount;
        /// <summary>
        /// InitFourPanel adds ShowRightResource to this delegate each time it runs; nothing else in
        /// this class adds to it or invokes it.
        /// </summary>
        public ThemeResourceBtnState themeResourceBtnState;//用于触发资源按钮状态方法的委托

        /// 商家信息按钮
        public GameObject Btn_information;
        /// <summary>
        /// Text object whose Text component InitBusiness fills with comp_nickname. Its path differs
        /// per layout, so each Init*Panel method sets it before calling InitBusiness.
        /// </summary>
        public GameObject BusinessName;
        /// <summary>
        /// RawImage object that receives the company logo texture once the image request started in
        /// InitBusiness completes.
        /// </summary>
        public GameObject BusinessLogo;

        /// 公司介绍
        public GameObject CompanyinformationPanel;
        /// 公司介绍叉叉
        public GameObject CompanyinformationPanelBack;
        /// <summary>
        /// Toggle on the company info panel. It is shown and routed to OnVRPicture only when the
        /// reply carries a comp_vr value that is neither empty nor the literal text "null".
        /// </summary>
        public Toggle CompanyinformationVR;
        /// <summary>
        /// Share button of the info panel; its click builds the share panel through
        /// OnCompanyinformationShare.
        /// </summary>
        public GameObject CompanyinformationPanelShare;
        /// 分享面板
        public GameObject ShareInformationPanel;
        /// <summary>
        /// Full company URL from the last company info reply. The panel may show a shortened copy,
        /// but OnSurfCompanyPage always opens this value.
        /// </summary>
        private string CompanyUrl;

        /// 合集展示详情
        public GameObject CompilationDetailsPanel;
        /// <summary>
        /// This and the fields below are looked up inside the details callback of
        /// OnCompilationsItemClick; the back button is wired to OnCompilationDetailsBack.
        /// </summary>
        public GameObject CompilationDetailsBack;
        /// <summary>
        /// Banner item created only after the banner image arrives; it is inserted as the first
        /// child of CompilationRoot.
        /// </summary>
        public GameObject CompilationDetailsBanner;
        public GameObject CompilationUserText;
        public GameObject CompilationUserImage;
        public GameObject CompilationUserTime;
        public GameObject CompilationPresentationText;
        /// <summary>
        /// Scroll content of the details panel; its Recommend child, CompilationRecommend, receives
        /// the compilation's product items.
        /// </summary>
        public GameObject CompilationRoot;
        public GameObject CompilationRecommend;

        /// 指示点激活时UI
        public GameObject InstructionsDotsCheckedItem;

        /// Search面板
        public GameObject _searchModule;
        /// <summary>
        /// The search module objects below are looked up once, when InitSearch first builds the
        /// module, and are reused on every later opening.
        /// </summary>
        public GameObject _btnSearchBtnCancel;
        public GameObject Btn_Back;
        public GameObject SearchExecutionPanel;
        public GameObject SearchExecutionTagRoot;
        public GameObject SearchContentSuccessPanel;
        public GameObject SearchContentFailurePanel;
        public GameObject SearchContentFailPanelRecommend;
        public GameObject SearchContentSuccessPanelRoot;
        /// <summary>
        /// Holds the SearchHistorySet container, not the clear button itself; the button is its
        /// child named Btn_CleanHistory. The code treats the last three children as fixed and every
        /// child before them as a history item named by its search term.
        /// </summary>
        public GameObject Btn_CleanHistory;
        public GameObject Btn_Search;
        public GameObject Btn_ClearInput;
        /// <summary>
        /// Its InputField text is read by OnSearchBtnClick and is overwritten when a history term
        /// is clicked or the module is reopened.
        /// </summary>
        public GameObject InputSearchField;

        ///分类
        public GameObject ClassificationTableBar;
        /// <summary>
        /// Category bar header; Slide moves it between AllRoot and _storePanel so it sticks below
        /// the top bar while the content scrolls.
        /// </summary>
        public GameObject ClassificationTitle;
        /// <summary>
        /// Object inside the scroll content that Slide turns on while the header is docked at the
        /// top and turns off when the header returns to the content.
        /// </summary>
        public GameObject StationUI;
        //全部分类面板
        public GameObject AllClassficationPanel;
        //分类数据
        public ShowCategoryData[] ClassficationNames;
        //选中的分类坐标
        public int Index;
        //分类Tags
        public GameObject[] ClassificationTags;
        /// <summary>
        /// Height of the TopBar, read once when the panel is built. Slide places the docked header
        /// at minus this value, so it sits directly under the bar.
        /// </summary>
        private float TopBarheight;

        /// <summary>
        /// Parent for product items. In the less-products layout InitFourThemeProduct fills it, and
        /// BusinessFourThemeItem finds items under it by pid.
        /// </summary>
        public GameObject _storeRecommendRoot;
        //插图获取对象
        public BussinessData[] myObject2;

        public Dictionary<int, string> BannerQueue = new Dictionary<int, string>();
        /// <summary>
        /// Every product item that LoadResourcesIntroduce or InitFourThemeProduct creates is also
        /// appended here. Nothing in this class removes entries, so the list grows with each
        /// category switch, search or compilation view.
        /// </summary>
        public List<categoryData> categoryDataList = new List<categoryData>();
        /// <summary>
        /// Maps a protocol name to the request coroutine started for the open compilation details,
        /// so closing or replacing the panel can stop it. At most one entry is kept per protocol
        /// name.
        /// </summary>
        private Dictionary<string, IEnumerator> CompilationDetailInfo = new Dictionary<string, IEnumerator>();
        /// <summary>
        /// Filled by InitCompilations with col_id parsed as an int and the thumbnail path as the
        /// value. Dictionary.Add throws if the same col_id arrives twice, including from a second
        /// call.
        /// </summary>
        public Dictionary<int, string> CompilationsQueue = new Dictionary<int, string>();

        /// <summary>
        /// Static, so it keeps its value across panel rebuilds. When true, each layout shows its
        /// home button, and theme "3" copies the value to the Business4 controller.
        /// </summary>
        public static bool backHome = true;

        /// 标记是属于哪个主题
        public string themeNum = string.Empty;

        /// 标记是否滑动到了scrollrect的最上部
        public float StartPointY;
        /// <summary>
        /// Banner height in the scroll content, set by InitBanner. Slide docks the category header
        /// once the content's anchored y reaches this value. It becomes 0 when there are no
        /// banners, so the header docks from the start of the scroll.
        /// </summary>
        public float height = 0;
        /// <summary>
        /// 模块初始化
        /// </summary>
        public void Init(string themeNum)
        {
            // Stored before branching because InitBanner, InitClassification and
            // ShowAllClassification read it later to choose paths and padding.
            this.themeNum = themeNum;
            Debug.Log("Init AssetStoreModuleControllerBusiness: " + themeNum);
            // Themes "3" and "6" are built by other controllers. _storePanel is then looked up by
            // that panel's name, so ShowModule and OnHomeClick still act on the right object, and
            // the deep-link check below is skipped.
            if (this.themeNum == "3")
            {
                // The static backHome value is handed to the Business4 controller before it builds
                // its panel, so that controller sees the same setting.
                WTMonoSingleton<AssetStoreModuleControllerBusiness4>.Instance.backHome = backHome;
                WTMonoSingleton<AssetStoreModuleControllerBusiness4>.Instance.InstantiateBusinessPanel4();
                _storePanel = GameObject.Find("2D_UI/Layer_1/BusinessStorePanel4");
                return;
            }
            if (this.themeNum == "6")
            {
                WTMonoSingleton<AssetStoreModuleControllerBusinessNew>.Instance.InstantiateBusinessPanelNew();
                _storePanel = GameObject.Find("2D_UI/Layer_1/BusinessStorePanel_New");
                return;
            }
            // Any theme other than "2", "3", "4" or "6", including an empty string, falls through
            // to the normal layout.
            if (this.themeNum == "2")
                InitTowPanel();
            else if (this.themeNum == "4")
                InitFourPanel();
            else
                InitNormalPanel();

            // Handles a pending message of the form ResourcesID=<pid>; the part after the first
            // '=' is sent as pid, so "ResourcesID=42" requests product 42. A message whose text
            // before the first '=' differs is left untouched.
            if (!string.IsNullOrEmpty(GlobalData.Message) && GlobalData.Message.Split(new char[] { '=' })[0] == "ResourcesID")
            {
                // user_id, pid and platform are written with WriteData just before WriteSend and
                // together form the product details request.
                WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
                WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("pid", GlobalData.Message.Split(new char[] { '=' })[1]);
                WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("platform", GlobalData.Platform);
                ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteSend(NetWorkManagerModule.Protocol.RPC_C2G_ProductDetailsNew), delegate (object Obj)
                {
                    var www = Obj as WWW;
                    Debug.Log("RPC_C2G_ProductDetails:" + www.text);
                    // The deep link opens the detail view without a preview texture, because no
                    // list item exists for it yet.
                    WTMonoSingleton<RescourcesDetailModule.RescourcesDetailModuleController>.Instance.Show(true, www.text, null);
                    // The message is split again inside the callback, so it must stay unchanged
                    // until this point. Clearing it afterwards makes the deep link fire only once.
                    WTMonoSingleton<RescourcesDetailModule.RescourcesDetailModuleController>.Instance.pid = GlobalData.Message.Split(new char[] { '=' })[1];
                    Debug.Log("RescourcesDetailModuleController.Instance.ResourcesID:" + GlobalData.Message.Split(new char[] { '=' })[1]);
                    GlobalData.Message = string.Empty;
                });
            }

        }
        ///显示普通资源商店
        private void InitNormalPanel()
        {
            // Loads and instantiates the normal layout prefab. The name is set explicitly because
            // InitBusiness and ShowAllClassification find this panel by the path
            // 2D_UI/Layer_1/BusinessStorePanel.
            var storePanelObj = Resources.Load("UI/1_AssetStoreModuleBusiness/BusinessStorePanel") as GameObject;
            storePanelObj = GameObject.Instantiate(storePanelObj);
            storePanelObj.name = "BusinessStorePanel";
            // The panel is attached and stretched only when Layer_1 exists. Otherwise it stays at
            // the scene root, and the later GameObject.Find calls by full path do not match it.
            var layer1Obj = GameObject.Find("2D_UI/Layer_1");
            if (layer1Obj != null)
            {
                storePanelObj.transform.SetParent(layer1Obj.transform);
                storePanelObj.FullParent();
            }

            _storePanel = storePanelObj;
            // The panel is added to panelListAnd here; ShowModule later removes and re-adds it as
            // its visibility changes.
            ClientStartManager.panelListAnd.Add(_storePanel);
            ClientStartManager.ShowOcclusion(_storePanel.transform.Find("ScrollAll/Viewport/Content/Recommend2").gameObject);//开启门帘效果
            //获取默认TopBar高度
            TopBarheight = _storePanel.transform.Find("TopBar").GetComponent<RectTransform>().sizeDelta.y;
            // AllRoot is the scroll content. Slide reads its anchored y to decide docking, and the
            // header is moved back under it when undocked.
            AllRoot = _storePanel.transform.Find("ScrollAll/Viewport/Content").gameObject;
            ScrollBanner = AllRoot.transform.Find("ScrollBanner").gameObject;
            Btn_search = _storePanel.transform.Find("TopBar/TopBar/Btn_search").gameObject;
            _storeRecommendRoot = _storePanel.transform.Find("ScrollAll/Viewport/Content/Recommend").gameObject;
            // UGUIEventListener handlers are assigned with '=', so wiring the same object again
            // replaces the previous handler instead of adding a second one.
            UGUIEventModule.UGUIEventListener.Get(Btn_search).onClick = OnSearchClick;

            Btn_information = _storePanel.transform.Find("TopBar/TopBar/ButtonInfo").gameObject;
            UGUIEventModule.UGUIEventListener.Get(Btn_information).onClick = OnShowBusinessInfo;
            BusinessName = _storePanel.transform.Find("TopBar/TopBar/ButtonInfo/Text").gameObject;
            BusinessLogo = _storePanel.transform.Find("TopBar/TopBar/ButtonInfo/Btn_Logo/RawImage").gameObject;

            // The sticky-header spacer starts hidden; Slide shows it only while the header is
            // docked.
            StationUI = _storePanel.transform.Find("ScrollAll/Viewport/Content/TitleCompilation2").gameObject;
            StationUI.SetActive(false);

            // The home button is activated and wired only when backHome is set. RemoveAllListeners
            // clears any listeners coming from the prefab before OnHomeClick is added.
            if (backHome)
            {
                var temp = _storePanel.transform.Find("TopBar/TopBar/Btn_HomeIcon").gameObject;
                temp.SetActive(true);
                temp.GetComponent<Button>().onClick.RemoveAllListeners();
                temp.GetComponent<Button>().onClick.AddListener(OnHomeClick);
            }

            // Three independent requests start here. Their callbacks can complete in any order,
            // and each one fills only its own part of the panel.
            InitBusiness();
            InitBanner();


            InitClassification();
        }
        ///显示图册模板资源商店
        private void InitTowPanel()
        {
            // Same steps as InitNormalPanel but with the BusinessStorePanel5 prefab. That instance
            // name makes InitBusiness request the logo with size argument 134 and lets
            // ShowAllClassification attach to this panel. themeNum "2" also changes the tab bar
            // path and the banner padding in later methods.
            var storePanelObj = Resources.Load("UI/1_AssetStoreModuleBusiness/BusinessStorePanel5") as GameObject;
            storePanelObj = GameObject.Instantiate(storePanelObj);
            storePanelObj.name = "BusinessStorePanel5";
            var layer1Obj = GameObject.Find("2D_UI/Layer_1");
            if (layer1Obj != null)
            {
                storePanelObj.transform.SetParent(layer1Obj.transform);
                storePanelObj.FullParent();
            }

            _storePanel = storePanelObj;
            ClientStartManager.panelListAnd.Add(_storePanel);
            ClientStartManager.ShowOcclusion(_storePanel.transform.Find("ScrollAll/Viewport/Content/Recommend2").gameObject);//开启门帘效果
            //获取默认TopBar高度
            TopBarheight = _storePanel.transform.Find("TopBar").GetComponent<RectTransform>().sizeDelta.y;
            AllRoot = _storePanel.transform.Find("ScrollAll/Viewport/Content").gameObject;
            ScrollBanner = AllRoot.transform.Find("ScrollBanner").gameObject;
            Btn_search = _storePanel.transform.Find("TopBar/TopBar/Btn_search").gameObject;
            _storeRecommendRoot = _storePanel.transform.Find("ScrollAll/Viewport/Content/Recommend").gameObject;
            UGUIEventModule.UGUIEventListener.Get(Btn_search).onClick = OnSearchClick;

            // The info button sits under Btn_Logo in this layout, so the name and logo objects are
            // looked up below it.
            Btn_information = _storePanel.transform.Find("TopBar/TopBar/Btn_Logo/Button").gameObject;
            UGUIEventModule.UGUIEventListener.Get(Btn_information).onClick = OnShowBusinessInfo;
            BusinessName = _storePanel.transform.Find("TopBar/TopBar/Btn_Logo/Button/Text").gameObject;
            BusinessLogo = _storePanel.transform.Find("TopBar/TopBar/Btn_Logo/Button/RawImage").gameObject;

            StationUI = _storePanel.transform.Find("ScrollAll/Viewport/Content/TitleCompilation2").gameObject;
            StationUI.SetActive(false);

            if (backHome)
            {
                var temp = _storePanel.transform.Find("TopBar/TopBar/Btn_HomeIcon").gameObject;
                temp.SetActive(true);
                temp.GetComponent<Button>().onClick.RemoveAllListeners();
                temp.GetComponent<Button>().onClick.AddListener(OnHomeClick);
            }

            InitBusiness();
            InitBanner();


            InitClassification();
        }
        ///少资源板资源商店
        private void InitFourPanel()
        {
            // Less-products layout, with no search, banner carousel or category tabs. It has a
            // single banner image, a resources button with a count badge, and a product list with
            // obtain and apply buttons.
            var storePanelObj = Resources.Load("UI/1_AssetStoreModuleBusiness/BusinessStorePanel_LessProducts") as GameObject;
            storePanelObj = GameObject.Instantiate(storePanelObj);
            storePanelObj.name = "BusinessStorePanel_LessProducts";
            var layer1Obj = GameObject.Find("2D_UI/Layer_1");
            if (layer1Obj != null)
            {
                storePanelObj.transform.SetParent(layer1Obj.transform);
                storePanelObj.FullParent();
            }

            _storePanel = storePanelObj;
            ClientStartManager.panelListAnd.Add(_storePanel);

            // The product parent is nested one level deeper than in the other layouts, and the top
            // bar lives inside ScrollBanner. AllRoot, ScrollBanner and TopBarheight are therefore
            // not set here.
            _storeRecommendRoot = _storePanel.transform.Find("ScrollAll/Viewport/Content/Recommend/Recommend").gameObject;
            Btn_information = _storePanel.transform.Find("ScrollAll/Viewport/Content/ScrollBanner/TopBar/Btn_Logo/Logo").gameObject;
            UGUIEventModule.UGUIEventListener.Get(Btn_information).onClick = OnShowBusinessInfo;
            BusinessName = _storePanel.transform.Find("ScrollAll/Viewport/Content/ScrollBanner/TopBar/Btn_Logo/Text").gameObject;
            BusinessLogo = _storePanel.transform.Find("ScrollAll/Viewport/Content/ScrollBanner/TopBar/Btn_Logo/Logo/RawImage").gameObject;
            //打开资源列表
            Btn_Resources = _storePanel.transform.Find("ScrollAll/Viewport/Content/ScrollBanner/TopBar/TopBar/Btn_ResourcesIcon").gameObject;
            Btn_Resources.GetComponent<Button>().onClick.RemoveAllListeners();
            // The resources button opens the resources list controller's panel.
            Btn_Resources.GetComponent<Button>().onClick.AddListener(() => { WTMonoSingleton<RescourcesListModule.ResourcesListModuleController>.Instance.Show(true); });
            //各类所需参数
            RedBottom = _storePanel.transform.Find("ScrollAll/Viewport/Content/ScrollBanner/TopBar/TopBar/Btn_ResourcesIcon/Image").gameObject;
            ResourcesLoadCount = _storePanel.transform.Find("ScrollAll/Viewport/Content/ScrollBanner/TopBar/TopBar/Btn_ResourcesIcon/Image/Text").GetComponent<Text>();
            // These hooks tie this layout to the resources list. ChangeThemeResources updates the
            // badge when that controller reports a count, and BusinessFourThemeItem refreshes one
            // product's buttons when it reports a pid.
            themeResourceBtnState += ShowRightResource;
            WTMonoSingleton<RescourcesListModule.ResourcesListModuleController>.Instance.ResourcesIconShow += ChangeThemeResources;
            WTMonoSingleton<RescourcesListModule.ResourcesListModuleController>.Instance.uistateHandle += BusinessFourThemeItem;

            if (backHome)
            {
                var temp = _storePanel.transform.Find("ScrollAll/Viewport/Content/ScrollBanner/TopBar/TopBar/Btn_HomeIcon").gameObject;
                temp.SetActive(true);
                temp.GetComponent<Button>().onClick.RemoveAllListeners();
                temp.GetComponent<Button>().onClick.AddListener(OnHomeClick);
            }

            // Company info, the single banner and the product list are requested in parallel.
            InitBusiness();
            InitFourThemeBanner();
            InitFourThemeProduct();
        }
        public void ShowRightResource()
        {
            // Hides the resources list controller's own icon only when this layout's button exists
            // and no compilation details, search module or comments panel is open. The icon is
            // left alone while any of those overlays is up.
            if (Btn_Resources)
            {
                if (CompilationDetailsPanel)
                {
                    if (CompilationDetailsPanel.activeInHierarchy)
                    {
                        return;
                    }
                }
                if (_searchModule)
                {
                    if (_searchModule.activeInHierarchy)
                    {
                        return;
                    }
                }
                // Unlike the two checks above, this returns whenever the comments panel object
                // exists, whether it is active or not.
                if (WTMonoSingleton<RescourcesDetailModule.ResourcesDetailModuleControllerBusiness>.Instance.ResourcesDetailsCommentsPanel)
                {
                    return;
                }
                WTMonoSingleton<RescourcesListModule.ResourcesListModuleController>.Instance.Btn_ResourcesIcon.SetActive(false);
            }
        }
        public void ChangeThemeResources(string count)
        {
            // Does nothing until InitFourPanel has found the badge objects. int.Parse throws on
            // text that is not an integer.
            if (RedBottom && ResourcesLoadCount)
            {

                // Positive counts show the badge, and zero or negative counts hide it: "3" shows a
                // badge reading 3, while "0" hides it. The text is written in both cases.
                if (int.Parse(count) > 0)
                {
                    RedBottom.SetActive(true);
                    ResourcesLoadCount.text = count.ToString();
                }
                else
                {
                    RedBottom.SetActive(false);
                    ResourcesLoadCount.text = count.ToString();
                }
            }
        }
        ///少资源版的Banner
        private void InitFourThemeBanner()
        {
            // First-open handling: "1" starts the OpenAppCount coroutine on this object, "0" calls
            // ChangeBusinessCount, and any other value does neither.
            if (GlobalData.IsFirstOpenApp == "1")
            {
                StartCoroutine(WTMonoSingleton<UserModule.UserModuleController>.Instance.OpenAppCount());
            }
            else if (GlobalData.IsFirstOpenApp == "0")
            {
                WTMonoSingleton<UserModule.UserModuleController>.Instance.ChangeBusinessCount();
            }
            WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("company_id", GlobalData.BusinessID);
            // Only the first banner of the reply is used, loaded straight into the fixed RawImage
            // under ScrollBanner. An empty array leaves that image unchanged.
            ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteSend(NetWorkManagerModule.Protocol.RPC_C2G_TobShowBanner), delegate (object obj)
            {
                var www = obj as WWW;
                var iType = JsonMapper.ToObject<bannerData[]>(www.text);
                Debug.Log("Banner图片" + www.text);
                if (iType.Length > 0)
                {

                    ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.get_image(NetWorkManagerModule.Protocol.RPC_C2G_Image + iType[0].ban_thumbnail), delegate (object textureobj)
                    {
                        var bannerWWW = textureobj as WWW;

                        _storePanel.transform.Find("ScrollAll/Viewport/Content/ScrollBanner/RawImage").GetComponent<RawImage>().texture = bannerWWW.texture;
                    });
                }
            });
        }
        ///少资源版的分类
        private void InitFourThemeProduct()
        {
            // Requests the company's product list and builds one LessProduct_Item per entry under
            // _storeRecommendRoot.
            WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("company_id", GlobalData.BusinessID);
            ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteSend(NetWorkManagerModule.Protocol.RPC_C2G_FourThemeProduct), delegate (object _categoryObj)
            {
                var categoryListWww = _categoryObj as WWW;
                var decCategoryList = JsonMapper.ToObject<categoryData[]>(categoryListWww.text);
                Debug.Log("分类长度" + decCategoryList.Length);

                foreach (categoryData item in decCategoryList)
                {
                    categoryDataList.Add(item);
                    GameObject ModelContentItem = Resources.Load("UI/0_CommonModuleBusiness/LessProduct_Item") as GameObject;
                    ModelContentItem = GameObject.Instantiate(ModelContentItem);
                    // Items are named by pid, so OnGetItem and BusinessFourThemeItem can find a
                    // product by its id.
                    ModelContentItem.name = item.pid.ToString();


                    if (_storeRecommendRoot != null)
                    {
                        ModelContentItem.transform.SetParent(_storeRecommendRoot.transform);
                        ModelContentItem.StretchBottom();
                    }
                    // The obtain toggle starts a download through OnGetItem. The apply button is
                    // hidden first and shown again only if ObtainButtonShowType finds the resource
                    // already downloaded.
                    UGUIEventModule.UGUIEventListener.Get(ModelContentItem.transform.Find("TogAsset_Obtain").gameObject).onClick = OnGetItem;
                    ModelContentItem.transform.Find("TogAsset_Obtain/btn_apply").GetComponent<Button>().onClick.RemoveAllListeners();
                    ModelContentItem.transform.Find("TogAsset_Obtain/btn_apply").GetComponent<Button>().onClick.AddListener(() =>
                    {
                        AssetStoreModuleController.Instance.JumpTOSlam(null);

                    });
                    ModelContentItem.transform.Find("TogAsset_Obtain/btn_apply").gameObject.SetActive(false);

                    ObtainButtonShowType(ModelContentItem, item.pid.ToString());
                    // Product names longer than 9 characters are cut to 9 characters plus "...".
                    ModelContentItem.transform.Find("Text").GetComponent<Text>().text = DealName(item.p_name, 9);

                    // Images here use the raw p_pic path, not the compressed variant that
                    // LoadResourcesIntroduce requests.
                    ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.get_image(NetWorkManagerModule.Protocol.RPC_C2G_Products + item.p_pic), delegate (object textureobj)
                    {
                        var ImageWWW = textureobj as WWW;
                        ModelContentItem.transform.Find("RawImage").GetComponent<RawImage>().texture = ImageWWW.texture;
                    });



                    // ModelContentItem is declared inside the loop, so each listener captures its
                    // own item. The texture is read at click time and is null if the image has not
                    // arrived yet.
                    Button TagBtn = ModelContentItem.GetComponent<Button>();
                    TagBtn.onClick.RemoveAllListeners();
                    TagBtn.onClick.AddListener(() =>
                    {
                        OnContentItemClick(ModelContentItem.name, ModelContentItem.transform.Find("RawImage").GetComponent<RawImage>().texture);
                    });
                }
                // UIBeyondCanvas is added on the first load and reset on later loads.
                if (_storeRecommendRoot.GetComponent<UIBeyondCanvas>() == null)
                {
                    _storeRecommendRoot.AddComponent<UIBeyondCanvas>();
                }
                else
                {
                    _storeRecommendRoot.GetComponent<UIBeyondCanvas>().ResetState();
                }
            });
        }
        ///直达拼热点
        public void JumpTOSlam()
        {
            // Closes any open search, compilation details or comments panel first, then turns the
            // AR toggle on and enters the slam view through ScenesModuleController.
            if (_searchModule != null && _searchModule.activeInHierarchy)
            {
                OnSearchBack(null);
            }
            if (CompilationDetailsPanel != null && CompilationDetailsPanel.activeInHierarchy)
            {
                OnCompilationDetailsBack(null);
            }
            if (WTMonoSingleton<RescourcesDetailModule.RescourcesDetailModuleController>.Instance.ResourcesDetailsCommentsPanel != null && WTMonoSingleton<RescourcesDetailModule.RescourcesDetailModuleController>.Instance.ResourcesDetailsCommentsPanel.activeInHierarchy)
            {
                WTMonoSingleton<RescourcesDetailModule.RescourcesDetailModuleController>.Instance.OnExit(null);
            }
            WTMonoSingleton<ScenesModule.ScenesModuleController>.Instance.ToggleARisOn = true;
            WTMonoSingleton<ScenesModule.ScenesModuleController>.Instance.OnSlamClick(null);
        }
        ///少产品领取资源
        private void OnGetItem(GameObject go)
        {
            // go is the obtain toggle; its parent is the product item, whose name is the pid. The
            // request is skipped when the resources list AssetPanel already has a child with that
            // pid.
            if (WTMonoSingleton<RescourcesListModule.ResourcesListModuleController>.Instance.AssetPanel.transform.Find(go.transform.parent.name) == null)
            {
                // The listener and the toggle are disabled before the request, so repeated taps
                // cannot queue the same download twice.
                go.GetComponent<UGUIEventModule.UGUIEventListener>().enabled = false;
                go.GetComponent<Toggle>().enabled = false;
                WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
                WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("pid", go.transform.parent.name);
                WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("platform", GlobalData.Platform);
                ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteSend(NetWorkManagerModule.Protocol.RPC_C2G_ProductDetailsNew), delegate (object Obj)
                {
                    var www = Obj as WWW;
                    Debug.Log("RPC_C2G_ProductDetails:" + www.text);
                    // An "error" reply ends here without queuing a download.
                    if (www.text == "error")
                    {
                        return;
                    }
                    // Only the first entry of the reply is used. Its pid, scale and rotation are
                    // registered before the download is queued.
                    var infoData = JsonMapper.ToObject<categoryData[]>(www.text);
                    RescourcesDetailModule.RescourcesDetailModuleController.InitSizeAngle(infoData[0].pid, infoData[0].p_scale, infoData[0].p_rotation);
                    string url;
                    // The download address and size follow GlobalData.Platform ("ios", "and" or
                    // "pc"); any other platform queues nothing. The preview texture comes from the
                    // item's RawImage child.
                    if (GlobalData.Platform == "ios")
                    {
                        url = infoData[0].iosAddr;
                        WTMonoSingleton<RescourcesListModule.ResourcesListModuleController>.Instance.DownListAdd(infoData[0].iosAddr, infoData[0].iosSize, go.transform.parent.Find("RawImage").GetComponent<RawImage>().texture, infoData[0].pid, null, infoData[0].p_pic);

                    }
                    if (GlobalData.Platform == "and")
                    {
                        url = infoData[0].andAddr;
                        WTMonoSingleton<RescourcesListModule.ResourcesListModuleController>.Instance.DownListAdd(infoData[0].andAddr, infoData[0].andSize, go.transform.parent.Find("RawImage").GetComponent<RawImage>().texture, infoData[0].pid, null, infoData[0].p_pic);
                    }
                    if (GlobalData.Platform == "pc")
                    {
                        url = infoData[0].winAddr;
                        WTMonoSingleton<RescourcesListModule.ResourcesListModuleController>.Instance.DownListAdd(infoData[0].winAddr, infoData[0].winSize, go.transform.parent.Find("RawImage").GetComponent<RawImage>().texture, infoData[0].pid, null, infoData[0].p_pic);
                    }
                });
            }
        }
        ///将领取和应用按钮显示是否            
        public void ObtainButtonShowType(GameObject go, string id)
        {
            // For an obtained resource, the toggle is forced on and locked, and the apply button
            // shows only when the downloaded object pool holds the id. A resource not yet obtained
            // leaves the item unchanged.
            var togObj = go.transform.Find("TogAsset_Obtain").gameObject;
            if (WTMonoSingleton<RescourcesListModule.ResourcesListModuleController>.Instance.IsObtain(id))
            {
                togObj.GetComponent<Toggle>().isOn = true;
                togObj.GetComponent<Toggle>().enabled = false;
                togObj.GetComponent<UGUIEventModule.UGUIEventListener>().enabled = false;
                if (WTMonoSingleton<RescourcesListModule.ResourcesListModuleController>.Instance.ResourcesDownLoadedObjPool.ContainsKey(id))
                {
                    togObj.transform.Find("btn_apply").gameObject.SetActive(true);
                }
                else
                {
                    togObj.transform.Find("btn_apply").gameObject.SetActive(false);
                }
            }

        }
        ///将领取和应用按钮显示是否，少资源的显示
        private void BusinessFourThemeItem(string id)
        {
            // Called with a pid by the resources list controller; ids with no matching item under
            // _storeRecommendRoot are ignored.
            if (_storeRecommendRoot != null && _storeRecommendRoot.transform.Find(id) != null)
            {
                // There are three states. If a downloaded object exists, apply is shown. If the id
                // is only in the downloaded data list, the toggle is locked on. If neither holds,
                // the toggle is reset so the product can be obtained again.
                if (WTMonoSingleton<RescourcesListModule.ResourcesListModuleController>.Instance.ResourcesDownLoadedObjPool.ContainsKey(id))
                {
                    _storeRecommendRoot.transform.Find(id + "/TogAsset_Obtain/btn_apply").gameObject.SetActive(true);
                }
                else
                {
                    _storeRecommendRoot.transform.Find(id + "/TogAsset_Obtain/btn_apply").gameObject.SetActive(false);
                    GameObject togObj = _storeRecommendRoot.transform.Find(id + "/TogAsset_Obtain").gameObject;
                    if (WTMonoSingleton<RescourcesListModule.ResourcesListModuleController>.Instance.ResourcesDownLoadedDataList.ContainsKey(id))
                    {
                        togObj.GetComponent<Toggle>().isOn = true;
                        togObj.GetComponent<Toggle>().enabled = false;
                        togObj.GetComponent<UGUIEventModule.UGUIEventListener>().enabled = false;
                    }
                    else
                    {
                        togObj.GetComponent<Toggle>().isOn = false;
                        togObj.GetComponent<Toggle>().enabled = true;
                        togObj.GetComponent<UGUIEventModule.UGUIEventListener>().enabled = true;
                    }
                }
            }

        }
        public void OnHomeClick()
        {
            // Writes a fixed string into the user module's tempbussID, then asks that module to
            // confirm switching business, passing the current store panel.
            WTMonoSingleton<UserModule.UserModuleController>.Instance.tempbussID = "qwerty";
            WTMonoSingleton<UserModule.UserModuleController>.Instance.OnSwitchBusinessComfirm(_storePanel);
        }

        #region 商家信息
        /// <summary>
        /// 初始化商家信息
        /// </summary>
        public void InitBusiness()
        {
            // Requests company data for GlobalData.BusinessID and fills BusinessName and
            // BusinessLogo, whose paths the calling Init*Panel method set beforehand.
            WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("company_id", GlobalData.BusinessID);
            Debug.Log("初始化商家信息：" + GlobalData.BusinessID);
            ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteSend(NetWorkManagerModule.Protocol.RPC_C2G_TobShowCompany), delegate (object Obj)
            {
                var www = Obj as WWW;
                Debug.Log("初始化商家信息：" + www.text);
                // The replies "20" and "notFound" return early and leave myObject2 as it was. The
                // share methods return when it is still null.
                if (www.text == "20")
                {
                    return;
                }
                if (www.text == "notFound")
                {
                    return;
                }
                // Only the first company entry is used.
                myObject2 = JsonMapper.ToObject<BussinessData[]>(www.text);

                Debug.Log(myObject2[0].comp_logo);
                Debug.Log(myObject2[0].comp_name);
                BusinessName.GetComponent<Text>().text = myObject2[0].comp_nickname;

                string compresPictureUrl;
                // The logo size argument depends on which layout exists: 134 for
                // BusinessStorePanel5, 116 for BusinessStorePanel, and 150 otherwise, which
                // includes the less-products layout.
                if (GameObject.Find("2D_UI/Layer_1/BusinessStorePanel5"))
                {
                    compresPictureUrl = WTMonoSingleton<UserModule.UserModuleController>.Instance.GetCompressedPicture(myObject2[0].comp_logo, 134);
                }
                else if (GameObject.Find("2D_UI/Layer_1/BusinessStorePanel"))
                {
                    compresPictureUrl = WTMonoSingleton<UserModule.UserModuleController>.Instance.GetCompressedPicture(myObject2[0].comp_logo, 116);
                }
                else
                {
                    compresPictureUrl = WTMonoSingleton<UserModule.UserModuleController>.Instance.GetCompressedPicture(myObject2[0].comp_logo, 150);
                }



                ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.get_image(NetWorkManagerModule.Protocol.RPC_C2G_Image + compresPictureUrl), delegate (object textureobj)
                {
                    var Imagewww = textureobj as WWW;
                    BusinessLogo.GetComponent<RawImage>().texture = Imagewww.texture;
                });
            });
        }
        /// <summary>
        /// 显示商家信息
        /// </summary>
        /// <param name="go"></param>
        public void OnShowBusinessInfo(GameObject go)
        {
            // Each click instantiates a fresh info panel on Layer_3. Its fields are filled when
            // the company information reply arrives.
            var companyinformationPanel = Resources.Load("UI/1_AssetStoreModuleBusiness/CompanyinformationPanel") as GameObject;
            companyinformationPanel = GameObject.Instantiate(companyinformationPanel);
            companyinformationPanel.name = "CompanyinformationPanel";
            var layer3Obj = GameObject.Find("2D_UI/Layer_3");
            if (layer3Obj != null)
            {
                companyinformationPanel.transform.SetParent(layer3Obj.transform);
                companyinformationPanel.FullParent();
            }
            CompanyinformationPanel = companyinformationPanel;
            CompanyinformationPanelBack = CompanyinformationPanel.transform.Find("TopBar/TopBar/Btn_Back").gameObject;
            UGUIEventModule.UGUIEventListener.Get(CompanyinformationPanelBack).onClick = OnCompanyinformationPanelExit;
            CompanyinformationPanelShare = CompanyinformationPanel.transform.Find("TopBar/TopBar/Btn_share").gameObject;
            UGUIEventModule.UGUIEventListener.Get(CompanyinformationPanelShare).onClick = OnCompanyinformationShare;

            WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("company_id", GlobalData.BusinessID);
            ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteSend(NetWorkManagerModule.Protocol.RPC_C2G_TobCompanyInformation), delegate (object Obj)
            {
                var www = Obj as WWW;
                Debug.Log("商家介紹信息：" + www.text);
                CompanyInformationData[] myObject = JsonMapper.ToObject<CompanyInformationData[]>(www.text);
                // comp_vr must be non-empty and not the text "null" for the VR toggle to show. The
                // panel's name is then overwritten with comp_vr, followed by "|" and p_material
                // when that is also set, so comp_vr "v" and p_material "m" give "v|m".
                CompanyinformationVR = CompanyinformationPanel.transform.Find("RawImage/TogAsset_Obtain").GetComponent<Toggle>();
                if (!string.IsNullOrEmpty(myObject[0].comp_vr) && myObject[0].comp_vr != "null")
                {
                    CompanyinformationPanel.name = myObject[0].comp_vr;
                    CompanyinformationVR.gameObject.SetActive(true);
                    if (!string.IsNullOrEmpty(myObject[0].p_material) && myObject[0].p_material != "null")
                    {
                        CompanyinformationPanel.name = CompanyinformationPanel.name + "|" + myObject[0].p_material;
                    }
                    UGUIEventModule.UGUIEventListener.Get(CompanyinformationVR.gameObject).onClick = WTMonoSingleton<RescourcesDetailModule.RescourcesDetailModuleController>.Instance.OnVRPicture;
                }
                else
                {
                    CompanyinformationVR.gameObject.SetActive(false);
                }

                CompanyinformationPanel.transform.Find("RawImage/CompanyText").GetComponent<Text>().text = myObject[0].comp_name;
                // The visible link is cut to 30 characters plus "...", so a 45-character URL shows
                // its first 30. CompanyUrl keeps the full text for opening.
                if (myObject[0].comp_url.Length > 30)
                {
                    CompanyinformationPanel.transform.Find("RawImage/CompanyText1").GetComponent<Text>().text = myObject[0].comp_url.Substring(0, 30) + "...";
                }
                else
                {
                    CompanyinformationPanel.transform.Find("RawImage/CompanyText1").GetComponent<Text>().text = myObject[0].comp_url;
                }

                CompanyUrl = myObject[0].comp_url;
                // The link becomes clickable only when the URL is not empty.
                if (myObject[0].comp_url != string.Empty)
                {
                    UGUIEventModule.UGUIEventListener.Get(CompanyinformationPanel.transform.Find("RawImage/CompanyText1").gameObject).onClick = OnSurfCompanyPage;
                }

                CompanyinformationPanel.transform.Find("RawImage/GameObject/CompanyText2").GetComponent<Text>().text = myObject[0].comp_city;
                CompanyinformationPanel.transform.Find("RawImage/GameObject/CompanyText3").GetComponent<Text>().text = myObject[0].comp_industry;

                // The info panel logo uses size argument 150 whatever the layout.
                string compresPictureUrl = WTMonoSingleton<UserModule.UserModuleController>.Instance.GetCompressedPicture(myObject[0].comp_logo, 150);
                ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.get_image(NetWorkManagerModule.Protocol.RPC_C2G_Image + compresPictureUrl), delegate (object textureobj)
                {
                    var Imagewww = textureobj as WWW;
                    CompanyinformationPanel.transform.Find("RawImage/LogoImage/RawImage").GetComponent<RawImage>().texture = Imagewww.texture;
                });

                // Each non-empty field adds one InformationItemBusiness row, in a fixed order:
                // introduction, address, phone, contact person. Empty or null fields add no row.
                if (myObject[0].comp_intro != string.Empty && myObject[0].comp_intro != null)
                {
                    GameObject InformationItemBusiness = Resources.Load("UI/1_AssetStoreModuleBusiness/InformationItemBusiness") as GameObject;
                    InformationItemBusiness = GameObject.Instantiate(InformationItemBusiness);
                    InformationItemBusiness.name = "InformationItemBusiness";
                    GameObject ModelContentParent = CompanyinformationPanel.transform.Find("Scroll View/Viewport/Content").gameObject;
                    if (ModelContentParent != null)
                    {
                        InformationItemBusiness.transform.SetParent(ModelContentParent.transform);
                        Debug.Log("+++++++++++++++++++++++" + (ModelContentParent.transform.childCount - 3));
                        InformationItemBusiness.FullParent();
                    }
                    InformationItemBusiness.transform.Find("Image0/Text").GetComponent<Text>().text = "公司介绍";
                    InformationItemBusiness.transform.Find("Text").GetComponent<Text>().text = myObject[0].comp_intro;
                }
                if (myObject[0].comp_address != string.Empty && myObject[0].comp_address != null)
                {
                    GameObject InformationItemBusiness = Resources.Load("UI/1_AssetStoreModuleBusiness/InformationItemBusiness") as GameObject;
                    InformationItemBusiness = GameObject.Instantiate(InformationItemBusiness);
                    InformationItemBusiness.name = "InformationItemBusiness";
                    InformationItemBusiness.transform.Find("Image0/Text").GetComponent<Text>().text = "公司地址";
                    InformationItemBusiness.transform.Find("Text").GetComponent<Text>().text = myObject[0].comp_address;
                    GameObject ModelContentParent = CompanyinformationPanel.transform.Find("Scroll View/Viewport/Content").gameObject;
                    if (ModelContentParent != null)
                    {
                        InformationItemBusiness.transform.SetParent(ModelContentParent.transform);
                        InformationItemBusiness.FullParent();
                    }
                }
                if (myObject[0].comp_contact != string.Empty && myObject[0].comp_contact != null)
                {
                    GameObject InformationItemBusiness = Resources.Load("UI/1_AssetStoreModuleBusiness/InformationItemBusiness") as GameObject;
                    InformationItemBusiness = GameObject.Instantiate(InformationItemBusiness);
                    InformationItemBusiness.name = "InformationItemBusiness";
                    InformationItemBusiness.transform.Find("Image0/Text").GetComponent<Text>().text = "联系电话";
                    InformationItemBusiness.transform.Find("Text").GetComponent<Text>().text = myObject[0].comp_contact;
                    // Only the phone row shows the contact marker and gets a button that dials the
                    // number through OnPhoneCompany.
                    InformationItemBusiness.transform.Find("Text" + "/contact").gameObject.SetActive(true);
                    GameObject ModelContentParent = CompanyinformationPanel.transform.Find("Scroll View/Viewport/Content").gameObject;
                    if (ModelContentParent != null)
                    {
                        InformationItemBusiness.transform.SetParent(ModelContentParent.transform);
                        InformationItemBusiness.FullParent();
                    }
                    InformationItemBusiness.transform.Find("Text").gameObject.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        OnPhoneCompany(InformationItemBusiness.transform.Find("Text").gameObject);
                    });
                }
                if (myObject[0].comp_contacts_person != string.Empty && myObject[0].comp_contacts_person != null)
                {
                    GameObject InformationItemBusiness = Resources.Load("UI/1_AssetStoreModuleBusiness/InformationItemBusiness") as GameObject;

                    InformationItemBusiness = GameObject.Instantiate(InformationItemBusiness);
                    InformationItemBusiness.name = "InformationItemBusiness";
                    InformationItemBusiness.transform.Find("Image0/Text").GetComponent<Text>().text = "联系人";
                    InformationItemBusiness.transform.Find("Text").GetComponent<Text>().text = myObject[0].comp_contacts_person;
                    GameObject ModelContentParent = CompanyinformationPanel.transform.Find("Scroll View/Viewport/Content").gameObject;
                    if (ModelContentParent != null)
                    {
                        InformationItemBusiness.transform.SetParent(ModelContentParent.transform);
                        InformationItemBusiness.FullParent();
                    }
                }

                //占位条保持在最底层
                CompanyinformationPanel.transform.Find("Scroll View/Viewport/Content/BlankItem").SetSiblingIndex(CompanyinformationPanel.transform.Find("Scroll View/Viewport/Content").childCount - 1);
                // BlankItemiPhoneX is moved after BlankItem, so it ends up as the very last child.
                CompanyinformationPanel.transform.Find("Scroll View/Viewport/Content/BlankItemiPhoneX").SetSiblingIndex(CompanyinformationPanel.transform.Find("Scroll View/Viewport/Content").childCount - 1);
            });
            // The panel is registered before the reply arrives, so it is in the list even if the
            // request never completes.
            ClientStartManager.panelListAnd.Add(CompanyinformationPanel);



            //隐藏资源按钮
            if (GameObject.Find("2D_UI/Layer_1/BusinessStorePanel4") && GameObject.Find("2D_UI/Layer_3/Btn_ResourcesIcon/Btn_ResourcesIcon"))
            {
                GameObject.Find("2D_UI/Layer_3/Btn_ResourcesIcon/Btn_ResourcesIcon").SetActive(false);
            }
        }
        /// <summary>
        /// 跳转公司社交页面
        /// </summary>
        /// <param name="go"></param>
        void OnSurfCompanyPage(GameObject go)
        {

            string urls = CompanyUrl;
            if (!(urls.Contains("Http")))
            {
                if ((!urls.Contains("Https")) && (!urls.Contains("https")) && (!urls.Contains("http")) && (!urls.Contains("HTTP")) && (!urls.Contains("HTTPS")))
                {
                    urls = "http://" + CompanyUrl;
                }
            }
            Application.OpenURL(urls);
        }

        /// <summary>
        /// 指向打开电话功能
        /// </summary>
        /// <param name="go"></param>
        void OnPhoneCompany(GameObject go)
        {
            string url = "tel://" + go.GetComponent<Text>().text;

            Application.OpenURL(url);
        }

        /// <summary>
        /// 退出商家信息
        /// </summary>
        void OnCompanyinformationPanelExit(GameObject go)
        {
            // Destroys the current info panel; the next OnShowBusinessInfo builds a new one.
            Destroy(CompanyinformationPanel);
        }

        void OnCompanyinformationShare(GameObject go)
        {

            // Creates the share panel as a sibling of the info panel, so it overlays it, and
            // registers it. A click on the panel root closes it through ExitShareInformationPanel.
            ShareInformationPanel = Resources.Load("UI/0_CommonModule/SharePanelItem") as GameObject;
            ShareInformationPanel = GameObject.Instantiate(ShareInformationPanel);
            ShareInformationPanel.transform.SetParent(CompanyinformationPanel.transform.parent);
            ShareInformationPanel.FullParent();
            ClientStartManager.panelListAnd.Add(ShareInformationPanel);
            UGUIEventModule.UGUIEventListener.Get(ShareInformationPanel).onClick = ExitShareInformationPanel;
            // Buttons 1 and 2 are greyed and get no handler; only buttons 3 and 4 share.
            ShareInformationPanel.transform.Find("SharePanel/Btnshare1").GetComponent<Image>().color = Color.grey;
            ShareInformationPanel.transform.Find("SharePanel/Btnshare2").GetComponent<Image>().color = Color.grey;
            UGUIEventModule.UGUIEventListener.Get(ShareInformationPanel.transform.Find("SharePanel/Btnshare3").gameObject).onClick = ShareCompanyInformation;
            UGUIEventModule.UGUIEventListener.Get(ShareInformationPanel.transform.Find("SharePanel/Btnshare4").gameObject).onClick = ShareCompanyInformationWechat;
        }
        /// <summary>
        /// 向微信分享公司介绍
        /// </summary>
        /// <param name="go"></param>
        private void ShareCompanyInformationWechat(GameObject go)
        {
            Debug.Log("分享面板-分享至微信");
            // When the Business4 layout exists, its controller's company data is shared instead of
            // this class's. Either way, a null array means no company data was loaded and nothing
            // is shared. This method passes 0 as the last argument, while ShareCompanyInformation
            // passes 1.
            if (GameObject.Find("2D_UI/Layer_1/BusinessStorePanel4"))
            {
                if (WTMonoSingleton<AssetStoreModuleControllerBusiness4>.Instance.myObject2 == null) return;
                WTMonoSingleton<CommonModule.ShareController>.Instance.ShareCompanyInformation(GlobalData.BusinessID, WTMonoSingleton<AssetStoreModuleControllerBusiness4>.Instance.myObject2[0].comp_name, WTMonoSingleton<AssetStoreModuleControllerBusiness4>.Instance.myObject2[0].comp_logo, 0);
            }
            else
            {
                if (myObject2 == null) return;
                WTMonoSingleton<CommonModule.ShareController>.Instance.ShareCompanyInformation(GlobalData.BusinessID, myObject2[0].comp_name, myObject2[0].comp_logo, 0);
            }
        }
        /// <summary>
        /// 分享链接到微信朋友圈
        /// </summary>
        /// <param name="go"></param>
        void ShareCompanyInformation(GameObject go)
        {
            Debug.Log("分享面板-分享至微信朋友圈");
            // Uses the same source selection as ShareCompanyInformationWechat, with 1 as the last
            // argument.
            if (GameObject.Find("2D_UI/Layer_1/BusinessStorePanel4"))
            {
                if (WTMonoSingleton<AssetStoreModuleControllerBusiness4>.Instance.myObject2 == null) return;
                WTMonoSingleton<CommonModule.ShareController>.Instance.ShareCompanyInformation(GlobalData.BusinessID, WTMonoSingleton<AssetStoreModuleControllerBusiness4>.Instance.myObject2[0].comp_name, WTMonoSingleton<AssetStoreModuleControllerBusiness4>.Instance.myObject2[0].comp_logo, 1);
            }
            else
            {
                if (myObject2 == null) return;
                WTMonoSingleton<CommonModule.ShareController>.Instance.ShareCompanyInformation(GlobalData.BusinessID, myObject2[0].comp_name, myObject2[0].comp_logo, 1);
            }
        }
        ///退出分享界面
        public void ExitShareInformationPanel(GameObject go)
        {
            // Destroy takes effect at the end of the frame, so the reference still matches when it
            // is removed from panelListAnd.
            Destroy(ShareInformationPanel);
            ClientStartManager.panelListAnd.Remove(ShareInformationPanel);
        }
        #endregion
        public void OnSearchClick(GameObject go)
        {
            // Every click on the search button goes through InitSearch, which builds the module
            // the first time and resets it on later calls.
            InitSearch();
        }

        #region Search
        /// <summary>
        /// 初始化搜索面板
        /// </summary>
        private void InitSearch()
        {
            // The module is built only once. Later calls reuse it and only clear the input.
            if (_searchModule == null)
            {
                _searchModule = Resources.Load("UI/1_AssetStoreModuleBusiness/SearchModuleBusiness") as GameObject;
                _searchModule = GameObject.Instantiate(_searchModule);
                _searchModule.name = "SearchModule";
                var layer3 = GameObject.Find("2D_UI/Layer_3");
                if (layer3 != null)
                {
                    _searchModule.transform.SetParent(layer3.transform);
                    // Sibling index 0 places the module first under Layer_3, so later Layer_3
                    // children draw over it.
                    _searchModule.transform.SetSiblingIndex(0);
                    _searchModule.FullParent();
                }
                SearchExecutionPanel = _searchModule.transform.Find("SearchExecutionPanel").gameObject;
                SearchContentFailurePanel = _searchModule.transform.Find("SearchContentFailurePanel").gameObject;
                SearchContentFailPanelRecommend = _searchModule.transform.Find("SearchContentFailurePanel/ScrollAll/Viewport/Content/Recommend").gameObject;
                SearchContentSuccessPanel = _searchModule.transform.Find("SearchContentSuccessPanel").gameObject;
                SearchContentSuccessPanelRoot = _searchModule.transform.Find("SearchContentSuccessPanel/ScrollAll/Viewport/Content/Recommend").gameObject;
                InputSearchField = _searchModule.transform.Find("SearchBar/InputSearchField").gameObject;

                Btn_Back = _searchModule.transform.Find("SearchBar/Btn_Back").gameObject;

                Btn_Search = _searchModule.transform.Find("SearchBar/Btn_Search").gameObject;
                Btn_ClearInput = _searchModule.transform.Find("SearchBar/Btn_ClearInput").gameObject;
                Btn_CleanHistory = _searchModule.transform.Find("SearchExecutionPanel/SearchHistorySet").gameObject;

                ClientStartManager.panelListAnd.Add(_searchModule);
                UGUIEventModule.UGUIEventListener.Get(Btn_CleanHistory.transform.Find("Btn_CleanHistory").gameObject).onClick = DestroySearchHistory;
                UGUIEventModule.UGUIEventListener.Get(Btn_Search).onClick = OnSearchBtnClick;
                UGUIEventModule.UGUIEventListener.Get(Btn_ClearInput).onClick = OnClearInput;
                UGUIEventModule.UGUIEventListener.Get(Btn_Back).onClick = OnSearchBack;
                // user_id is written here, ahead of the first search request.
                WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
                // History items are loaded before the child count check below reads them.
                LoadSearchHistory();

            }
            else
            {
                InputSearchField.GetComponent<InputField>().text = string.Empty;
            }
            // Three or fewer children means only the fixed ones remain, so there is no history and
            // the clear button hides. Two saved terms give five children, and the button shows.
            if (Btn_CleanHistory.transform.childCount <= 3)
            {
                Btn_CleanHistory.transform.Find("Btn_CleanHistory").gameObject.SetActive(false);
            }
            else
            {
                Btn_CleanHistory.transform.Find("Btn_CleanHistory").gameObject.SetActive(true);
            }
            _searchModule.SetActive(true);
            ClientStartManager.panelListAnd.Add(_searchModule);
            // Each opening starts on the history view, with the failure and success panels hidden.
            SearchExecutionPanel.SetActive(true);
            SearchContentFailurePanel.SetActive(false);
            SearchContentSuccessPanel.SetActive(false);
            // Hides the resources list entry while searching; OnSearchBack shows it again.
            WTMonoSingleton<RescourcesListModule.ResourcesListModuleController>.Instance.ShowEntry(false);
            if (GameObject.Find("2D_UI/Layer_1/BusinessStorePanel4"))
            {
            }
        }
        /// <summary>
        /// 清除历史记录
        /// </summary>
        /// <param name="go"></param>
        public void DestroySearchHistory(GameObject go)
        {
            // Destroys every child before the three fixed ones, from the highest index down; with
            // six children it destroys indices 2, 1 and 0. PlayerPrefs is not touched here, and
            // the emptied list is saved on quit.
            for (int i = Btn_CleanHistory.transform.childCount - 4; i >= 0; i--)
            {
                Destroy(Btn_CleanHistory.transform.GetChild(i).gameObject);
            }
            Btn_CleanHistory.transform.Find("Btn_CleanHistory").gameObject.SetActive(false);
        }
        /// <summary>
        /// 加载历史搜索纪录
        /// </summary>
        public void LoadSearchHistory()
        {
            // History is stored per business under the BusinessID key, as terms each followed by
            // '/'. For example, "a/b/" splits into "a", "b" and a trailing empty string, which the
            // loop bound skips. A missing key yields an empty string and creates no items.
            string s = PlayerPrefs.GetString(GlobalData.BusinessID);
            string[] searchHistory = s.Split('/');
            for (int i = 0; i < searchHistory.Length - 1; i++)
            {
                GameObject InformationItemBusiness = Resources.Load("UI/1_AssetStoreModule/Search/SearchHistoryItem") as GameObject;
                InformationItemBusiness = GameObject.Instantiate(InformationItemBusiness);
                // Each item is named by its term. SearchSuccessAddHistory uses that name to find
                // duplicates, and OnHotTagsClick uses it as the search text.
                InformationItemBusiness.name = searchHistory[i].ToString();
                InformationItemBusiness.transform.SetParent(Btn_CleanHistory.transform);
                // Setting index i keeps the saved order and places the items ahead of the fixed
                // children.
                InformationItemBusiness.transform.SetSiblingIndex(i);
                InformationItemBusiness.StretchBottom();
                GameObject btn_History = InformationItemBusiness.transform.Find("Btn_History").gameObject;
                btn_History.transform.Find("Text").GetComponent<Text>().text = searchHistory[i].ToString();
                UGUIEventModule.UGUIEventListener.Get(InformationItemBusiness.transform.Find("Btn_Delete").gameObject).onClick = DeletHistory;
                UGUIEventModule.UGUIEventListener.Get(btn_History).onClick = OnHotTagsClick;
            }
        }
        /// <summary>
        /// 删除搜索历史
        /// </summary>
        /// <param name="go"></param>
        public void DeletHistory(GameObject go)
        {
            // go is the delete button, and its parent is the history item. Destroy is deferred, so
            // childCount still counts the removed item; four or fewer children means it was the
            // last term, and the clear button hides.
            Destroy(go.transform.parent.gameObject);
            if (Btn_CleanHistory.transform.childCount <= 4)
            {
                Btn_CleanHistory.transform.Find("Btn_CleanHistory").gameObject.SetActive(false);
            }
            else
            {
                Btn_CleanHistory.transform.Find("Btn_CleanHistory").gameObject.SetActive(true);
            }
        }

        public void OnHotTagsClick(GameObject go)
        {
            // The history item's name is the term. The search is sent first, and then the input
            // shows the term.
            OnSearchRequest(go.transform.parent.name);
            InputSearchField.GetComponent<InputField>().text = go.transform.parent.name;
        }
        public void OnClearInput(GameObject go)
        {
            InputSearchField.GetComponent<InputField>().text = string.Empty;
        }
        /// <summary>
        /// 退出搜索面板
        /// </summary>
        /// <param name="go"></param>
        public void OnSearchBack(GameObject go)
        {
            // Hides the module and drops it from panelListAnd. When the user module is the current
            // state and login succeeded, that module is refreshed.
            _searchModule.SetActive(false);
            ClientStartManager.panelListAnd.Remove(_searchModule);
            //保持原有页面状态--因为没写关闭就是返回键,所以不用分开
            if (GlobalData.CurrentState == "AssetStore")
            {

            }
            else if (GlobalData.CurrentState == "UserModule")
            {
                if (GlobalData.isLogin == "Success")
                {
                    WTMonoSingleton<UserModule.UserModuleController>.Instance.RefreshPreson();
                }
            }
            // Restores the resources list entry that InitSearch hid.
            WTMonoSingleton<RescourcesListModule.ResourcesListModuleController>.Instance.ShowEntry(true);
            if (GameObject.Find("2D_UI/Layer_1/BusinessStorePanel4"))
            {
            }
        }
        /// <summary>
        /// 点击搜索按钮
        /// </summary>
        /// <param name="go"></param>
        public void OnSearchBtnClick(GameObject go)
        {
            // An empty input sends no request. Instead it queues a prompt message and shows it at
            // the origin, with 2 as the second argument.
            string searchInfo = InputSearchField.GetComponent<InputField>().text;
            if (!string.IsNullOrEmpty(searchInfo))
            {
                OnSearchRequest(searchInfo);
            }
            else
            {
                WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("请输入搜索内容");
                WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod(Vector3.zero, 2);
            }
        }
        /// <summary>
        /// 提交搜索内容同时展示搜索内容
        /// </summary>
        /// <param name="req"></param>
        public void OnSearchRequest(string req)
        {
            // SearchContentSuccessPanelRoot is set only by InitSearch, so null here means the
            // module has not been built yet.
            if (SearchContentSuccessPanelRoot == null)
            {
                InitSearch();
            }
            _searchModule.SetActive(true);
            ClientStartManager.panelListAnd.Add(_searchModule);
            // Sends the term along with the user and business ids. The reply decides which of the
            // three panels is shown.
            WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
            WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("search_value", req);
            WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("business_user_id", GlobalData.BusinessID);
            ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteSend(NetWorkManagerModule.Protocol.RPC_C2G_SearchUser), delegate (object Obj)
            {
                var www = Obj as WWW;
                Debug.Log("搜索結果:" + www.text);
                // Both "error" and an empty JSON array count as no result. The failure panel gets
                // a freshly loaded recommendation list, and the term is not added to history.
                if (www.text == "error" || www.text == "[]")
                {
                    //搜索不到任何结果的时候
                    foreach (Transform child in SearchContentFailPanelRecommend.transform)
                    {
                        Destroy(child.gameObject);
                    }
                    InitRecommend(SearchContentFailPanelRecommend);
                    SearchContentFailPanelRecommend.AddComponent<UIBeyondCanvas>();
                    SearchExecutionPanel.SetActive(false);
                    SearchContentFailurePanel.SetActive(true);
                    SearchContentSuccessPanel.SetActive(false);

                }
                else
                {
                    //搜索正常的情况
                    for (int i = SearchContentSuccessPanelRoot.transform.childCount - 1; i >= 0; i--)
                    {
                        // Old results are removed from the end. Destroy is deferred, so the loop
                        // sees a stable childCount.
                        Destroy(SearchContentSuccessPanelRoot.transform.GetChild(i).gameObject);
                    }
                    SearchExecutionPanel.SetActive(false);
                    SearchContentFailurePanel.SetActive(false);
                    SearchContentSuccessPanel.SetActive(true);
                    // New results are built before the scroll watcher is added or reset. The term
                    // joins history only after a successful search.
                    LoadResourcesIntroduce(SearchContentSuccessPanelRoot, www.text);
                    if (SearchContentSuccessPanelRoot.GetComponent<UIBeyondCanvas>() == null)
                    {
                        SearchContentSuccessPanelRoot.AddComponent<UIBeyondCanvas>();
                    }
                    else
                    {
                        SearchContentSuccessPanelRoot.GetComponent<UIBeyondCanvas>().ResetState();
                    }
                    SearchSuccessAddHistory(req);
                }
            });
        }
        /// <summary>
        /// 加入历史纪录
        /// </summary>
        /// <param name="req"></param>
        public void SearchSuccessAddHistory(string req)
        {
            // A term already in history moves to the front instead of being added twice.
            // Transform.Find treats '/' as a path separator, so a term containing '/' is not
            // matched and gets a new item.
            if (Btn_CleanHistory.transform.Find(req) != null)
            {
                Btn_CleanHistory.transform.Find(req).SetAsFirstSibling();
            }
            else
            {
                // New terms are inserted at index 0, so the newest term comes first.
                GameObject InformationItemBusiness = Resources.Load("UI/1_AssetStoreModule/Search/SearchHistoryItem") as GameObject;
                InformationItemBusiness = GameObject.Instantiate(InformationItemBusiness);
                InformationItemBusiness.name = req;
                InformationItemBusiness.transform.SetParent(Btn_CleanHistory.transform);
                InformationItemBusiness.transform.SetSiblingIndex(0);
                InformationItemBusiness.StretchBottom();
                GameObject btn_History = InformationItemBusiness.transform.Find("Btn_History").gameObject;
                btn_History.transform.Find("Text").GetComponent<Text>().text = req;
                UGUIEventModule.UGUIEventListener.Get(InformationItemBusiness.transform.Find("Btn_Delete").gameObject).onClick = DeletHistory;
                UGUIEventModule.UGUIEventListener.Get(btn_History).onClick = OnHotTagsClick;
                // With three fixed children, more than six children means four terms, and index 3
                // then holds the oldest one, which is destroyed; at most three terms are kept.
                // Terms d, a, b, c followed by the fixed children make seven, so c is removed.
                if (Btn_CleanHistory.transform.childCount > 6)
                {
                    Destroy(Btn_CleanHistory.transform.GetChild(3).gameObject);
                }
                else if (Btn_CleanHistory.transform.childCount <= 1)
                {
                    // Otherwise the clear button follows the child count. Once a term and the
                    // fixed children are present, the count exceeds one and the button shows.
                    Btn_CleanHistory.transform.Find("Btn_CleanHistory").gameObject.SetActive(false);
                }
                else
                {
                    Btn_CleanHistory.transform.Find("Btn_CleanHistory").gameObject.SetActive(true);
                }
            }
        }
        #endregion
        #region Banner
        /// <summary>
        /// 初始化Banner
        /// </summary>
        private void InitBanner()
        {
            // Same first-open handling as InitFourThemeBanner.
            if (GlobalData.IsFirstOpenApp == "1")
            {
                StartCoroutine(WTMonoSingleton<UserModule.UserModuleController>.Instance.OpenAppCount());
            }
            else if (GlobalData.IsFirstOpenApp == "0")
            {
                WTMonoSingleton<UserModule.UserModuleController>.Instance.ChangeBusinessCount();
            }
            ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteSend(NetWorkManagerModule.Protocol.RPC_C2G_TobShowBanner), delegate (object obj)
            {
                var www = obj as WWW;
                var iType = JsonMapper.ToObject<bannerData[]>(www.text);
                Debug.Log("收到Banner信息：" + www.text);
                // An empty banner array takes the else branch: ScrollBanner hides and height
                // becomes 0.
                if (iType.Length > 0)
                {
                    // height is read from ScrollBanner before items are added; Slide uses it as
                    // the docking threshold.
                    height = ScrollBanner.GetComponent<RectTransform>().sizeDelta.y;
                    //获取FlipPagesItem
                    GameObject FlipPagesItem = Resources.Load("UI/0_CommonModule/FlipPagesItem") as GameObject;
                    FlipPagesItem = GameObject.Instantiate(FlipPagesItem);
                    FlipPagesItem.name = "FlipPagesItem";
                    GameObject FlipPaperView1Transform = GameObject.Find("ScrollAll/Viewport/Content/ScrollBanner/Viewport");
                    if (FlipPaperView1Transform != null)
                    {

                        FlipPagesItem.transform.SetParent(FlipPaperView1Transform.transform);
                        FlipPagesItem.transform.SetAsLastSibling();
                        FlipPagesItem.StretchBottom();
                        // After stretching, the page indicator is offset by -80 on y from its
                        // anchor.
                        FlipPagesItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -80);

                    }


                    int i = 0;

                    foreach (bannerData Banner in iType)
                    {
                        GameObject go1 = Resources.Load("UI/1_AssetStoreModuleBusiness/BannerItemBussines") as GameObject;
                        go1 = GameObject.Instantiate(go1);
                        // The item name records the target as "product_id|<id>" or "ban_gid|<id>".
                        // When both are set, ban_gid wins because it is assigned last.
                        // OnBannerItemClick splits this name to decide what to open.
                        if (Banner.product_id != null)
                        {
                            go1.name = "product_id" + "|" + Banner.product_id;
                        }
                        if (Banner.ban_gid != null)
                        {
                            go1.name = "ban_gid" + "|" + Banner.ban_gid;
                        }

                        GameObject FlipPaperView1TransformChilde = GameObject.Find("ScrollAll/Viewport/Content/ScrollBanner/Viewport/Content");
                        if (FlipPaperView1TransformChilde != null)
                        {


                            go1.transform.SetParent(FlipPaperView1TransformChilde.transform);
                            // Each banner is inserted at index 0, so the carousel shows banners in
                            // reverse reply order.
                            go1.transform.SetSiblingIndex(0);
                            go1.StretchBottom();
                        }

                        GameObject InstructionsDotsItem = Resources.Load("UI/0_CommonModule/InstructionsDotsItem") as GameObject;
                        InstructionsDotsItem = GameObject.Instantiate(InstructionsDotsItem);
                        GameObject InstructionGroundTransform = GameObject.Find("ScrollAll/Viewport/Content/ScrollBanner/Viewport/FlipPagesItem/Image");
                        // One dot is created per banner, named with its zero-based position.
                        InstructionsDotsItem.name = "InstructionsDotsItem" + i;
                        if (InstructionGroundTransform != null)
                        {
                            InstructionsDotsItem.transform.SetParent(InstructionGroundTransform.transform);
                            InstructionsDotsItem.StretchBottom();
                        }

                        ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.get_image(NetWorkManagerModule.Protocol.RPC_C2G_Image + Banner.ban_thumbnail), delegate (object textureobj)
                        {
                            var bannerWWW = textureobj as WWW;

                            go1.transform.Find("RawImage").GetComponent<RawImage>().texture = bannerWWW.texture;

                        });

                        i++;

                        // The listener captures go1 from this iteration, so each button opens its
                        // own banner.
                        Button Btn = go1.GetComponentInChildren<Button>();

                        Btn.onClick.RemoveAllListeners();
                        Btn.onClick.AddListener(() =>
                        {
                            OnBannerItemClick(go1);

                        });

                    }

                    //Banner末尾添加滚轮监听事件
                    GameObject.Find("ScrollAll/Viewport/Content/ScrollBanner/Viewport/Content").AddComponent<UIBeyondCanvas>();

                    //当仅有一张图片的时候无法自动播放
                    if (iType.Length == 1)
                    {
                        //设置banner展示图片的大小
                        var bannerCard = GameObject.Find("ScrollAll/Viewport/Content/ScrollBanner/Viewport/Content").transform.GetChild(0).GetComponent<RectTransform>();
                        // A single card is widened to the full 2D_UI width and its side padding
                        // removed; a 1080-wide canvas gives a 1080-wide card.
                        bannerCard.sizeDelta = new Vector2(GameObject.Find("2D_UI").GetComponent<RectTransform>().sizeDelta.x, bannerCard.sizeDelta.y);
                        GameObject.Find("ScrollAll/Viewport/Content/ScrollBanner/Viewport/Content").GetComponent<HorizontalLayoutGroup>().padding.right = 0;
                        GameObject.Find("ScrollAll/Viewport/Content/ScrollBanner/Viewport/Content").GetComponent<HorizontalLayoutGroup>().padding.left = 0;
                    }
                    else
                    {
                        //图册模板不能设置padding
                        if (themeNum != "2")
                        {
                            // Other multi-banner layouts get 48 units of padding on each side.
                            GameObject.Find("ScrollAll/Viewport/Content/ScrollBanner/Viewport/Content").GetComponent<HorizontalLayoutGroup>().padding.right = 48;
                            GameObject.Find("ScrollAll/Viewport/Content/ScrollBanner/Viewport/Content").GetComponent<HorizontalLayoutGroup>().padding.left = 48;
                        }
                    }

                    // The checked indicator is placed inside the first dot. GetChild(0) needs at
                    // least one dot, which the non-empty branch ensures.
                    GameObject InstructionGround = GameObject.Find("ScrollAll/Viewport/Content/ScrollBanner/Viewport/FlipPagesItem/Image").transform.GetChild(0).gameObject;
                    if (InstructionGround != null)
                    {
                        GameObject InstructionsDotsCheckedItems = Resources.Load("UI/0_CommonModule/InstructionsDotsCheckedItem") as GameObject;
                        InstructionsDotsCheckedItem = GameObject.Instantiate(InstructionsDotsCheckedItems);
                        InstructionsDotsCheckedItem.name = "InstructionsDotsCheckedItem";
                        InstructionsDotsCheckedItem.transform.SetParent(InstructionGround.transform);
                        InstructionsDotsCheckedItem.StretchBottom2();
                    }
                    // Any existing ScrollRectMe is destroyed, and a new one is added only after
                    // the items and dots exist. Destroy is deferred, so both components coexist
                    // until the end of the frame.
                    ScrollRectMe _scrollBanner = ScrollBanner.gameObject.GetComponent<ScrollRectMe>();
                    if (_scrollBanner != null)
                    {
                        Destroy(_scrollBanner);
                    }
                    ScrollBanner.gameObject.AddComponent<ScrollRectMe>();
                }
                else
                {
                    ScrollBanner.SetActive(false);
                    height = 0;
                }
            });
        }
        /// <summary>
        /// 点击Banner
        /// </summary>
        /// <param name="go"></param>
        public void OnBannerItemClick(GameObject go)
        {
            // Reads the target from the name set in InitBanner. "product_id|17" opens product 17
            // with no preview texture. "ban_gid|5" opens compilation details, where GetId extracts
            // 5.
            Debug.Log("点击了一个Banner GO：" + go.name + "||" + go.name.Split('|')[0] + go.name.Split('|')[1]);
            if (go.name.Split('|')[0] == "product_id")
            {
                OnContentItemClick(go.name.Split('|')[1], null);
                //请求资源详情(id)
            }
            else if (go.name.Split('|')[0] == "ban_gid")
            {
                //请求合集展示详情(id)
                OnCompilationsItemClick(go);
            }

        }
        #endregion

        #region 分类
        /// <summary>
        /// 初始化分类
        /// </summary>
        private void InitClassification()
        {

            // The category reply sets ClassficationNames, which ShowAllClassification later
            // reuses, and creates one tab button per entry.
            ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteSend(NetWorkManagerModule.Protocol.RPC_C2G_TobShowCategory), delegate (object Obj)
            {
                var www = Obj as WWW;
                Debug.Log("初始化產品分類：" + www.text);
                ShowCategoryData[] decCategoryList = JsonMapper.ToObject<ShowCategoryData[]>(www.text);
                ClassficationNames = decCategoryList;

                int i = 0;
                foreach (ShowCategoryData item in decCategoryList)
                {
                    i++;
                    GameObject go1 = Resources.Load("UI/0_CommonModuleBusiness/Btn_TypeLabelBusiness") as GameObject;
                    go1 = GameObject.Instantiate(go1);
                    // Tabs are named by cpc_name. On_btnClassClick finds the selected tab by this
                    // name and sends it as the category parameter.
                    go1.name = item.cpc_name;
                    go1.transform.Find("Text").GetComponent<Text>().text = item.cpc_name;

                    // Theme "2" puts tabs directly in the scroll content; the other layouts use
                    // its TableBar child.
                    if (themeNum == "2")
                    {
                        ClassificationTableBar = _storePanel.transform.Find("ScrollAll/Viewport/Content/TitleCompilation/Scroll View/Viewport/Content").gameObject;
                    }
                    else
                    {
                        ClassificationTableBar = _storePanel.transform.Find("ScrollAll/Viewport/Content/TitleCompilation/Scroll View/Viewport/Content/TableBar").gameObject;
                    }

                    ClassificationTitle = _storePanel.transform.Find("ScrollAll/Viewport/Content/TitleCompilation").gameObject;
                    _storePanel.transform.Find("ScrollAll").GetComponent<ScrollRect>().onValueChanged.AddListener(Slide);
                    // The array is sized before this iteration's tab is added. Starting from an
                    // empty bar with n categories, the last pass yields n slots, one for each tag
                    // ShowAllClassification creates.
                    ClassificationTags = new GameObject[ClassificationTableBar.transform.childCount + 1];

                    if (ClassificationTableBar != null)
                    {
                        go1.transform.SetParent(ClassificationTableBar.transform);

                        go1.GetComponent<Button>().onClick.AddListener(() => { On_btnClassClick(go1); });
                        go1.StretchBottom();
                    }

                    // The layout is rebuilt so that preferredWidth reflects the tabs added so far.
                    LayoutRebuilder.ForceRebuildLayoutImmediate(ClassificationTableBar.transform.GetComponent<RectTransform>());

                }
                LayoutRebuilder.ForceRebuildLayoutImmediate(ClassificationTableBar.transform.GetComponent<RectTransform>());
                float length;
                if (themeNum == "2")
                {
                    // Total width is the bar's preferred width plus left padding. The padding
                    // comes from the bar itself for theme "2" and from its parent otherwise.
                    length = ClassificationTableBar.transform.GetComponent<HorizontalLayoutGroup>().preferredWidth + ClassificationTableBar.transform.GetComponent<HorizontalLayoutGroup>().padding.left;

                }
                else
                {
                    length = ClassificationTableBar.transform.GetComponent<HorizontalLayoutGroup>().preferredWidth + ClassificationTableBar.transform.parent.GetComponent<HorizontalLayoutGroup>().padding.left;
                }

                var panelWidth = GameObject.Find("2D_UI").GetComponent<RectTransform>().rect.width;
                // When the tabs are wider than the canvas, the scroll view's right edge is pulled
                // in by the More button's width, so tabs end before the button. For example, 1200
                // plus 40 of padding exceeds a 1080-wide canvas.
                if (length > panelWidth)
                {
                    var moreBtnWidth = ClassificationTitle.transform.Find("Btn_More").GetComponent<RectTransform>().sizeDelta.x;
                    var oldSize = ClassificationTitle.transform.Find("Scroll View").GetComponent<RectTransform>().offsetMax;
                    ClassificationTitle.transform.Find("Scroll View").GetComponent<RectTransform>().offsetMax = new Vector2(-moreBtnWidth, oldSize.y);


                }
                //默认显示第一个分类
                if (themeNum == "2")
                {
                    // Selecting the first tab also requests its products, so the grid is filled
                    // without user input.
                    On_btnClassClick(_storePanel.transform.Find("ScrollAll/Viewport/Content/TitleCompilation/Scroll View/Viewport/Content").GetChild(0).gameObject);
                }
                else
                {
                    On_btnClassClick(_storePanel.transform.Find("ScrollAll/Viewport/Content/TitleCompilation/Scroll View/Viewport/Content/TableBar").GetChild(0).gameObject);
                }

            });

            //显示全部分类按钮
            var _btnAllClass = _storePanel.transform.Find("ScrollAll/Viewport/Content/TitleCompilation/Btn_More").gameObject;
            UGUIEventModule.UGUIEventListener.Get(_btnAllClass).onClick = ShowAllClassification;



        }
        /// <summary>
        /// 带顶部分类表滑动
        /// </summary>
        /// <param name="pos"></param>
        private void Slide(Vector2 pos)
        {

            // Runs on every scroll of ScrollAll. It first closes the all-categories popup once the
            // content has moved up by more than 0.5 since the previous call, then docks or undocks
            // the header.
            Debug.Log("距离" + pos);
            if (AllClassficationPanel != null)
            {
                if (AllRoot.GetComponent<RectTransform>().anchoredPosition3D.y - StartPointY > 0.5f)
                {
                    Destroy(AllClassficationPanel);
                }
            }


            var cpy = ClassificationTitle.transform.position;
            //吸顶部分
            //如果表格滑到了顶部
            if (AllRoot.GetComponent<RectTransform>().anchoredPosition3D.y >= height)
            {
                // The header docks when the content's anchored y reaches height, for example 620
                // against a 600-high banner. It then moves under _storePanel, and the spacer
                // appears.
                if (ClassificationTitle.transform.parent != _storePanel)
                {
                    //移动到商店下
                    ClassificationTitle.transform.SetParent(_storePanel.transform);
                    // SetParent keeps the world position, so y is reset afterwards to place the
                    // header right under the top bar.
                    ClassificationTitle.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(ClassificationTitle.GetComponent<RectTransform>().anchoredPosition3D.x, -TopBarheight, 0);
                    //显示占位交互UI
                    if (!StationUI.activeSelf)
                    {
                        StationUI.SetActive(true);
                    }
                }
            }
            else if (ClassificationTitle.transform.parent != AllRoot)
            {
                //返回全部
                ClassificationTitle.transform.SetParent(AllRoot.transform);
                // Sibling index 1 puts the header back right after the first content child.
                ClassificationTitle.transform.SetSiblingIndex(1);
                //关闭占位交互UI
                if (StationUI.activeSelf)
                {
                    StationUI.SetActive(false);
                }
            }
            //记录滑动的起始点
            StartPointY = AllRoot.GetComponent<RectTransform>().anchoredPosition3D.y;


        }
        /// <summary>
        /// 显示全部分类
        /// </summary>
        /// <param name="go"></param>
        public void ShowAllClassification(GameObject go)
        {
            // The popup is built only when none exists.
            if (AllClassficationPanel == null)
            {

                var AllClassficationItem = Resources.Load("UI/0_CommonModuleBusiness/AllClasscificationPanel") as GameObject;

                AllClassficationPanel = GameObject.Instantiate(AllClassficationItem);

                Transform parent;
                if (themeNum == "2")
                {
                    // The parent is found by layout name: BusinessStorePanel5 for theme "2" and
                    // BusinessStorePanel otherwise.
                    parent = GameObject.Find("2D_UI/Layer_1/BusinessStorePanel5").GetComponent<Transform>();

                }
                else
                {
                    parent = GameObject.Find("2D_UI/Layer_1/BusinessStorePanel").GetComponent<Transform>();
                }
                AllClassficationPanel.transform.SetParent(parent);

                // The popup is first sized under the store panel, then placed under the header at
                // anchored position zero, then moved back to the store panel. SetParent keeps the
                // world position, so it stays where it was placed but no longer moves with the
                // header.
                AllClassficationPanel.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                AllClassficationPanel.GetComponent<RectTransform>().offsetMax = new Vector2(0, 443.6f);
                AllClassficationPanel.transform.SetParent(ClassificationTitle.transform);
                AllClassficationPanel.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                AllClassficationPanel.StretchBottom();
                AllClassficationPanel.transform.SetParent(_storePanel.transform);
            }
            //关闭全部分类
            var _btnClose = AllClassficationPanel.transform.Find("Btn_MoreReturn").gameObject;
            UGUIEventModule.UGUIEventListener.Get(_btnClose).onClick = DestroyClassification;


            // TagsParents holds the tag rows, and the array has room for three of them.
            Transform tagParents = AllClassficationPanel.transform.Find("TagsParents");
            Transform[] TableBarLists = new Transform[3];
            for (int i = 0; i < tagParents.childCount; i++)
            {
                TableBarLists[i] = tagParents.GetChild(i);

            }



            int indecx = 0;
            for (int i = 0; i < ClassficationNames.Length; i++)
            {
                GameObject go1 = Resources.Load("UI/0_CommonModuleBusiness/ToggleTag") as GameObject;
                go1 = GameObject.Instantiate(go1);
                go1.name = ClassficationNames[i].cpc_name;
                go1.GetComponent<Text>().text = ClassficationNames[i].cpc_name;
                go1.transform.Find("Btn_TypeLabelBlack").transform.Find("Text").GetComponent<Text>().text = ClassficationNames[i].cpc_name;
                go1.transform.Find("Btn_TypeLabelWhite").transform.Find("Text").GetComponent<Text>().text = ClassficationNames[i].cpc_name;
                // Tags are stored by category index, so On_BtnTaglick can map a clicked tag back
                // to the tab at the same index.
                ClassificationTags[i] = go1;
                UGUIEventModule.UGUIEventListener.Get(go1).onClick = On_BtnTaglick;

                // The tag whose name matches the tab at Index starts selected: child 0 hidden,
                // child 1 shown, toggle on.
                if (go1.name == ClassificationTableBar.transform.GetChild(Index).name)
                {
                    go1.transform.GetChild(0).gameObject.SetActive(false);
                    go1.transform.GetChild(1).gameObject.SetActive(true);
                    go1.GetComponent<Toggle>().isOn = true;
                }
                else
                {
                    go1.transform.GetChild(0).gameObject.SetActive(true);
                    go1.transform.GetChild(1).gameObject.SetActive(false);
                    go1.GetComponent<Toggle>().isOn = false;
                }

                // Tags fill the current row. Once a row's preferred width reaches the canvas width
                // minus 20, the tag just added moves to the next row; on a 1080 canvas, a row
                // reaching 1065 pushes the tag on. The third row takes all remaining tags.
                if (indecx <= 2)
                {
                    go1.transform.SetParent(TableBarLists[indecx]);
                }
                LayoutRebuilder.ForceRebuildLayoutImmediate(TableBarLists[indecx].GetComponent<RectTransform>());
                float panelWidth = GameObject.Find("2D_UI").GetComponent<RectTransform>().rect.width;
                print("分类长度" + TableBarLists[indecx].GetComponent<HorizontalLayoutGroup>().preferredWidth);
                if (indecx < 2 && TableBarLists[indecx].GetComponent<HorizontalLayoutGroup>().preferredWidth >= panelWidth - 20)
                {
                    indecx += 1;
                    if (indecx <= 2)
                    {
                        go1.transform.SetParent(TableBarLists[indecx]);
                    }
                }
                go1.StretchBottom();

            }
        }
        /// <summary>
        /// 关闭弹窗
        /// </summary>
        /// <param name="go">Go.</param>
        public void DestroyClassification(GameObject go)
        {
            // Destroys the popup; On_BtnTaglick also closes the popup through this method.
            Destroy(AllClassficationPanel);
        }
        /// <summary>
        /// 弹窗的分类按钮
        /// </summary>
        /// <param name="go">Go.</param>
        public void On_BtnTaglick(GameObject go)
        {
            // Resets every tag, records the clicked tag's position in Index and then highlights
            // it.
            for (int i = 0; i < ClassificationTags.Length; i++)
            {
                ClassificationTags[i].transform.GetChild(0).gameObject.SetActive(true);
                ClassificationTags[i].transform.GetChild(1).gameObject.SetActive(false);
                if (ClassificationTags[i] == go)
                {
                    Index = i;
                }
            }
            go.transform.GetChild(0).gameObject.SetActive(false);
            go.transform.GetChild(1).gameObject.SetActive(true);
            go.GetComponent<Toggle>().isOn = true;

            // Scrolls the header to Index divided by (tag count minus 1); Index 2 of 5 tags gives
            // 0.5. Mathf.Max keeps a single tag from dividing by zero.
            ClassificationTitle.transform.Find("Scroll View").GetComponent<ScrollRect>().horizontalNormalizedPosition = (1f / Mathf.Max(1, ClassificationTags.Length - 1)) * Index;
            // Selects the tab at the same index, which relies on tags and tabs being created in
            // the same category order, and then closes the popup.
            On_btnClassClick(ClassificationTableBar.transform.GetChild(Index).gameObject);
            DestroyClassification(AllClassficationPanel.transform.Find("Btn_MoreReturn").gameObject);
        }
        /// <summary>
        /// 选择对应分类类型
        /// </summary>
        /// <param name="go"></param>
        public void On_btnClassClick(GameObject go)
        {
            Debug.Log("打开分类:" + go.name);
            // Every tab is reset to grey with its dot hidden, and Index takes the position of the
            // tab whose name matches.
            for (int i = 0; i < ClassificationTableBar.transform.childCount; i++)
            {
                //将所有的分类显示为未选中
                ClassificationTableBar.transform.GetChild(i).Find("Text").GetComponent<Text>().color = new Color32(64, 64, 64, 255);
                ClassificationTableBar.transform.GetChild(i).Find("Text/InstructionsDotsCheckedItemBussines").gameObject.SetActive(false);
                if (go.name == ClassificationTableBar.transform.GetChild(i).name)
                {
                    Index = i;
                }
            }
            //将这个分类选项变成选中的样式
            go.transform.Find("Text").GetComponent<Text>().color = new Color32(44, 86, 254, 255);
            go.transform.Find("Text/InstructionsDotsCheckedItemBussines").gameObject.SetActive(true);
            // The product request is keyed by the category name, together with the user and
            // company ids.
            WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
            WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("company_id", GlobalData.BusinessID);
            WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("category", go.name);
            ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteSend(NetWorkManagerModule.Protocol.RPC_C2G_TobCategoryProducts), delegate (object _categoryObj)
            {
                var categoryResultWww = _categoryObj as WWW;
                Debug.Log("分類的數據：" + categoryResultWww.text);
                GameObject ModelContentParent = _storePanel.transform.Find("ScrollAll/Viewport/Content/Recommend").gameObject;
                // Destroy is deferred, so an ascending loop over the old children still sees a
                // constant childCount.
                for (int i = 0; i < ModelContentParent.transform.childCount; i++)
                {
                    Destroy(ModelContentParent.transform.GetChild(i).gameObject);
                }
                // Products are always rebuilt into the Recommend child of the scroll content.
                LoadResourcesIntroduce(ModelContentParent, categoryResultWww.text);
                //初始化资源列表的滚轮监测
                if (ModelContentParent.GetComponent<UIBeyondCanvas>() == null)
                {
                    ModelContentParent.AddComponent<UIBeyondCanvas>();
                }
                else
                {
                    ModelContentParent.GetComponent<UIBeyondCanvas>().ResetState();
                }
            });
        }
        /// <summary>
        /// 载入资源预览（分类、搜索）
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="str"></param>
        public void LoadResourcesIntroduce(GameObject parent, string str)
        {
            // Expects a JSON array of products. Each entry becomes a ScenesModelItemBusiness item
            // named by pid, placed under parent, or left unparented when parent is null.
            var decCategoryList = JsonMapper.ToObject<categoryData[]>(str);
            Debug.Log("分类长度" + decCategoryList.Length);

            foreach (categoryData item in decCategoryList)
            {
                categoryDataList.Add(item);
                string assetPath = "UI/0_CommonModuleBusiness/ScenesModelItemBusiness";
                GameObject ModelContentItem = Resources.Load(assetPath) as GameObject;
                ModelContentItem = GameObject.Instantiate(ModelContentItem);
                ModelContentItem.name = item.pid.ToString();

                if (parent != null)
                {
                    ModelContentItem.transform.SetParent(parent.transform);
                    ModelContentItem.StretchBottom();
                }
                ModelContentItem.transform.Find("SceneBG/ScenesNameText").GetComponent<Text>().text = DealName(item.p_name, 9);

                // Images request the compressed variant with size argument 482.
                string compresPictureUrl = WTMonoSingleton<UserModule.UserModuleController>.Instance.GetCompressedPicture(item.p_pic, 482);
                ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.get_image(NetWorkManagerModule.Protocol.RPC_C2G_Products + compresPictureUrl), delegate (object textureobj)
                {
                    var ImageWWW = textureobj as WWW;
                    ModelContentItem.transform.Find("SceneBG/ModeBG/RawImage").GetComponent<RawImage>().texture = ImageWWW.texture;
                });

                // The item's TogAsset toggle is hidden in these lists.
                ModelContentItem.transform.Find("TogAsset").gameObject.SetActive(false);

                Button TagBtn = ModelContentItem.transform.Find("SceneBG").GetComponent<Button>();
                TagBtn.onClick.RemoveAllListeners();
                // A click passes the pid and whatever texture the item holds at that moment.
                TagBtn.onClick.AddListener(() =>
                {
                    OnContentItemClick(ModelContentItem.name, ModelContentItem.transform.Find("SceneBG/ModeBG/RawImage").GetComponent<RawImage>().texture);
                });

            }
            // An odd count adds one BlankItem, so 5 products give 6 children while 4 products give
            // 4.
            if (decCategoryList.Length % 2 != 0)
            {
                GameObject go5 = Resources.Load("UI/0_CommonModule/BlankItem") as GameObject;
                go5 = GameObject.Instantiate(go5);
                if (parent != null)
                {
                    go5.transform.SetParent(parent.transform);
                    go5.StretchBottom();
                }
            }
        }
        /// <summary>
        /// 处理名字（长度）
        /// </summary>
        /// <returns>The name.</returns>
        /// <param name="name">Name.</param>
        /// <param name="length">Length.</param>
        public string DealName(string name, int length)
        {
            // Names up to length characters are returned unchanged. Longer ones keep the first
            // length characters plus "...", so with length 9 an 11-character name becomes 9
            // characters followed by "...".
            string dealedName = string.Empty;
            if (name.Length <= length)
            {
                dealedName = name;
            }
            else
            {
                dealedName += name.Substring(0, length);
                dealedName += "...";
            }
            return dealedName;
        }
        /// <summary>
        /// 显示一个资源详情
        /// </summary>
        /// <param name="pid"></param>
        public void OnContentItemClick(string pid, Texture tex)
        {
            // Opens the detail view for pid. tex may be null, as it is for banner clicks.
            WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
            WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("pid", pid);
            WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("platform", GlobalData.Platform);
            ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteSend(NetWorkManagerModule.Protocol.RPC_C2G_ProductDetailsNew), delegate (object Obj)
            {
                var www = Obj as WWW;
                Debug.Log("RPC_C2G_ProductDetails:" + www.text);
                if (www.text == "20")
                {
                    //20代表资源没有上线,从前段列表中点击到同一个已经下线的资源时会报出这个错误
                    return;
                }
                WTMonoSingleton<RescourcesDetailModule.RescourcesDetailModuleController>.Instance.Show(true, www.text, tex);
                // pid is set on the detail controller after Show returns.
                WTMonoSingleton<RescourcesDetailModule.RescourcesDetailModuleController>.Instance.pid = pid;
                Debug.Log("RescourcesDetailModuleController.Instance.ResourcesID:" + pid);

            });
        }
        #endregion

        #region 合集展示
        private void InitCompilations()
        {
            // Each reply entry is added to CompilationsQueue; items are then built for every entry
            // in the queue, including entries from earlier calls.
            ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteSend(NetWorkManagerModule.Protocol.RPC_C2G_ShowCompilations), delegate (object obj)
            {
                var www = obj as WWW;
                var dec = JsonMapper.ToObject<CompilationsData[]>(www.text);
                foreach (CompilationsData item in dec)
                {

                    // int.Parse throws when col_id is not an integer.
                    CompilationsQueue.Add(int.Parse(item.col_id), item.col_thumbnail);
                }
                foreach (KeyValuePair<int, string> item in CompilationsQueue)
                {
                    GameObject go1 = Resources.Load("UI/1_AssetStoreModule/CompilationItem") as GameObject;
                    go1 = GameObject.Instantiate(go1);
                    // Item names are the numeric col_id, which GetId returns unchanged.
                    go1.name = item.Key.ToString();
                    GameObject CompilationsScrollBanner = GameObject.Find("ScrollAll/Viewport/Content/ScrollCompilation/Viewport/Content");
                    if (CompilationsScrollBanner != null)
                    {
                        go1.transform.SetParent(CompilationsScrollBanner.transform);
                        // Inserting at index 0 reverses the dictionary's enumeration order on
                        // screen.
                        go1.transform.SetSiblingIndex(0);
                        go1.StretchBottom();

                    }

                    ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.get_image(NetWorkManagerModule.Protocol.RPC_C2G_Image + item.Value), delegate (object textureobj)
                    {
                        var ImageWWW = textureobj as WWW;
                        go1.transform.Find("RawImage").GetComponent<RawImage>().texture = ImageWWW.texture;
                    });

                    Button TagBtn = go1.GetComponentInChildren<Button>();
                    TagBtn.onClick.RemoveAllListeners();
                    TagBtn.onClick.AddListener(() =>
                    {
                        OnCompilationsItemClick(go1);
                    });
                }
                // NestedScrollRect is added only after all items exist.
                _storePanel.transform.Find("ScrollAll/Viewport/Content/ScrollCompilation").gameObject.AddComponent<NestedScrollRect>();
            });
        }

        public string GetId(string str)
        {
            // A string of digits only is returned as is. Any other character makes it return the
            // segment after the first '|', so "12" gives "12" and "ban_gid|7" gives "7". A string
            // that is not all digits therefore needs a '|' for index 1 to exist.
            for (int i = 0; i < str.Length; i++)
            {
                if (!char.IsNumber(str, i))
                {
                    return str.Split('|')[1];
                }
            }
            return str;
        }

        public void OnCompilationsItemClick(GameObject go)
        {
            // An existing details panel is replaced: its tracked requests are stopped, the map is
            // cleared and the panel is destroyed, so each click shows one panel.
            if (CompilationDetailsPanel != null)
            {
                foreach (KeyValuePair<string, IEnumerator> item in CompilationDetailInfo)
                {
                    ACoroutineManager.StopCoroutineTask(item.Value);
                }
                CompilationDetailInfo.Clear();
                Destroy(CompilationDetailsPanel);
            }
            GameObject go1 = Resources.Load("UI/1_AssetStoreModuleBusiness/CompilationDetailsPanelBusiness") as GameObject;
            go1 = GameObject.Instantiate(go1);
            go1.name = "CompilationDetailsPanelBusiness";
            // The new panel goes last under Layer_2, so it draws above the store.
            var layer2 = GameObject.Find("2D_UI/Layer_2");
            if (layer2 != null)
            {
                go1.transform.SetParent(layer2.transform);
                go1.transform.SetAsLastSibling();
                go1.FullParent();
            }
            CompilationDetailsPanel = go1;

            Debug.Log("go.name:" + go.name);
            ClientStartManager.panelListAnd.Add(CompilationDetailsPanel);
            // col_id comes from the clicked object's name, which is either a numeric compilation
            // item name or a banner's ban_gid|<id>.
            string col_id = GetId(go.name);
            // The details coroutine is created and recorded here but started further down, after
            // the parameters are written. If an entry for this protocol is still present, the
            // method returns and the new panel stays empty.
            if (!CompilationDetailInfo.ContainsKey(NetWorkManagerModule.Protocol.RPC_C2G_ShowCompilationsDetails))
            {
                CompilationDetailInfo.Add(NetWorkManagerModule.Protocol.RPC_C2G_ShowCompilationsDetails, WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteSend(NetWorkManagerModule.Protocol.RPC_C2G_ShowCompilationsDetails));
            }
            else
            {
                return;
            }

            WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
            WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("col_id", col_id);
            WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("platform", GlobalData.Platform);
            ACoroutineManager.StartCoroutineTask(CompilationDetailInfo[NetWorkManagerModule.Protocol.RPC_C2G_ShowCompilationsDetails], delegate (object Obj)
            {
                var www = Obj as WWW;
                Debug.Log("textObj:" + www.text.ToString());
                // An empty array leaves the panel without content.
                if (www.text == "[]")
                {
                    return;
                }
                var decCategoryList = JsonMapper.ToObject<CompilationsDetailData[]>(www.text);
                // Only the first detail entry is used.
                CompilationDetailsBack = CompilationDetailsPanel.transform.Find("TopBar/TopBar/Btn_Back").gameObject;
                CompilationUserText = CompilationDetailsPanel.transform.Find("Scroll View/Viewport/Content/UserNameTime/Btn_UserName/Text").gameObject;
                CompilationUserImage = CompilationDetailsPanel.transform.Find("Scroll View/Viewport/Content/UserNameTime/Btn_UserName/Image").gameObject;
                CompilationUserTime = CompilationDetailsPanel.transform.Find("Scroll View/Viewport/Content/UserNameTime/Time/Text").gameObject;
                CompilationPresentationText = CompilationDetailsPanel.transform.Find("Scroll View/Viewport/Content/Infomation/SpecialPresentationText").gameObject;
                CompilationRoot = CompilationDetailsPanel.transform.Find("Scroll View/Viewport/Content").gameObject;
                CompilationRecommend = CompilationRoot.transform.Find("Recommend").gameObject;
                ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.get_image(NetWorkManagerModule.Protocol.RPC_C2G_Image + decCategoryList[0].col_show_img), delegate (object Obj2)
                {
                    var wwwObj2 = Obj2 as WWW;
                    CompilationDetailsBanner = Resources.Load("UI/1_AssetStoreModule/CompilationDetailsItem") as GameObject;
                    CompilationDetailsBanner = GameObject.Instantiate(CompilationDetailsBanner);
                    CompilationDetailsBanner.name = "CompilationDetailsBanner";
                    CompilationDetailsBanner.transform.SetParent(CompilationRoot.transform);
                    CompilationDetailsBanner.StretchBottom2();
                    var sizex = GameObject.Find("2D_UI").GetComponent<RectTransform>().sizeDelta.x;
                    // The banner keeps a 1080:477 ratio at canvas width, so 1080 gives 477 and
                    // 1242 gives 548.55.
                    CompilationDetailsBanner.GetComponent<RectTransform>().sizeDelta = new Vector2(sizex, ((sizex / 1080) * 477));
                    // Index 0 puts the banner above the author and text blocks.
                    CompilationDetailsBanner.transform.SetSiblingIndex(0);
                    CompilationDetailsBanner.transform.Find("RawImage").GetComponent<RawImage>().texture = wwwObj2.texture;
                });

                // The author portrait is requested only when its path contains a '.'. The sprite
                // spans the whole texture with a centred pivot.
                if (decCategoryList[0].author_portrait.Contains("."))
                {
                    ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.get_image(NetWorkManagerModule.Protocol.RPC_C2G_Image + decCategoryList[0].author_portrait), delegate (object Obj2)
                    {
                        var wwwObj2 = Obj2 as WWW;

                        Texture2D texture = wwwObj2.texture;
                        CompilationUserImage.GetComponent<Image>().sprite = Sprite.Create(texture,
                            new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    });
                }
                CompilationUserText.GetComponent<Text>().text = decCategoryList[0].author_name;
                CompilationUserTime.GetComponent<Text>().text = WTMonoSingleton<RescourcesDetailModule.ResourcesDetailModuleControllerBusiness>.Instance.GetRightTime(decCategoryList[0].col_online_time);
                CompilationPresentationText.GetComponent<Text>().text = decCategoryList[0].col_detail;
                UGUIEventModule.UGUIEventListener.Get(CompilationDetailsBack).onClick = OnCompilationDetailsBack;
                // A second request, reusing col_id and platform, lists the compilation's products.
                WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("col_id", col_id);
                WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("platform", GlobalData.Platform);
                ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteSend(NetWorkManagerModule.Protocol.RPC_C2G_ShowCompilationsProducts), delegate (object Obj3)
                {
                    var wwwObj3 = Obj3 as WWW;

                    Debug.Log("獲取資源詳情裏的資源:" + wwwObj3.text);
                    LoadResourcesIntroduce(CompilationRecommend, wwwObj3.text);
                    // The content layout is rebuilt after the items are added, so the scroll area
                    // includes them.
                    LayoutRebuilder.ForceRebuildLayoutImmediate(CompilationRecommend.transform.parent.GetComponent<RectTransform>());
                });
            });
        }
        /// <summary>
        /// 返回合集展示
        /// </summary>
        /// <param name="go"></param>
        public void OnCompilationDetailsBack(GameObject go)
        {
            // Stops every tracked request and clears the map, which lets the next
            // OnCompilationsItemClick register its request again, then destroys the panel.
            foreach (KeyValuePair<string, IEnumerator> item in CompilationDetailInfo)
            {
                ACoroutineManager.StopCoroutineTask(item.Value);
            }
            CompilationDetailInfo.Clear();
            Destroy(CompilationDetailsPanel);
        }
        #endregion

        #region 主推资源
        /// <summary>
        /// 载入主推资源
        /// </summary>
        /// <param name="parent"></param>
        private void InitRecommend(GameObject parent)
        {
            // Loads the company's recommended products into parent; OnSearchRequest uses this for
            // the search failure panel.
            WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
            WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("company_id", GlobalData.BusinessID);
            ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteSend(NetWorkManagerModule.Protocol.RpC_C2G_RecommendBusiness), delegate (object Obj)
            {
                var www = Obj as WWW;
                Debug.Log("推荐数据：" + www.text);
                LoadResourcesIntroduce(parent, www.text);
            });
        }
        #endregion

        /// <summary>
        /// 控制module显示状态
        /// </summary>
        /// <param name="isShow">module状态</param>
        public void ShowModule(bool isShow)
        {
            // Hiding happens only while the panel is active and the current state is not
            // "AssetStore". Showing always activates and registers the panel. A hide request for
            // an inactive panel does nothing.
            if (!isShow && _storePanel.activeInHierarchy)
            {
                if (GlobalData.CurrentState != "AssetStore")
                {
                    _storePanel.SetActive(false);
                    ClientStartManager.panelListAnd.Remove(_storePanel);
                }
            }
            else if (isShow)
            {
                _storePanel.SetActive(true);
                ClientStartManager.panelListAnd.Add(_storePanel);
            }
        }
        /// <summary>
        /// Unity calls this on quit. History is saved only if the search module was built. The
        /// names of all children before the three fixed ones are joined with '/', so items x and y
        /// give "x/y/", the format LoadSearchHistory splits.
        /// </summary>
        public void OnApplicationQuit()
        {
            if (Btn_CleanHistory != null)
            {
                string searchHistoryS = string.Empty;
                for (int i = 0; i < Btn_CleanHistory.transform.childCount - 3; i++)
                {
                    searchHistoryS = searchHistoryS + Btn_CleanHistory.transform.GetChild(i).name + "/";
                }
                PlayerPrefs.SetString(GlobalData.BusinessID, searchHistoryS);
            }
        }
    }
}
