/*
 * Builds and drives a shop storefront panel: InstantiateBusinessPanel4 loads the panel prefab,
 * resolves every UI reference the other methods use, and then starts three independent requests
 * for the company record, the banner and the category list. The category reply creates one tab per
 * category and selects the first, and On_btnClassClick then requests that category's products and
 * rebuilds the product grid. Slide runs on every scroll change and moves the category bar between
 * the scrolling content and the fixed panel, depending on how far the banner has scrolled.
 * ShowAllClassification opens an overlay of tags in up to three rows, and On_BtnTaglick keeps it
 * in step with the tab bar through the shared Index. Requests follow one pattern: request fields
 * are written with WriteData right before WriteSend, and a callback receives the WWW reply.
 */
using UnityEngine;
using System.Collections;
using static Assets.Script.Core.Common.DelegateConst;
using Assets.Script.Modules.UserModule;
using System.Collections.Generic;
using LitJson;
using Assets.Script.NetWorkManagerModule;
using WTFramework;
using Assets.Script.Modules.RescourcesListModule;
using Assets.Script.Modules.RescourcesDetailModule;
using UGUIEventModule;
using UnityEngine.UI;
using UnityEngine.Events;
using Assets.Script.Modules.CommonModuleBusiness;

namespace Assets.Script.Modules.AssetStoreModule
{
    /// <summary>
    /// Singleton MonoBehaviour reached through WTMonoSingleton Instance. Searching, home, company
    /// info and grid filling are handed to AssetStoreModuleControllerBusiness,
    /// ResourcesListModuleController and RescourcesDetailModuleController.
    /// </summary>
    public class AssetStoreModuleControllerBusiness4 : WTMonoSingleton<AssetStoreModuleControllerBusiness4>
    {
        //模块主面板
        public GameObject _storePanel;
        //搜索按钮
        public GameObject Btn_search; public GameObject AllRoot;
        /// <summary>
        /// Set first to the ScrollBanner container and later replaced by its RawImage child, which
        /// is the object InitBanner measures and textures.
        /// </summary>
        public GameObject Banner;
        //商家信息按钮
        public GameObject Btn_information; public GameObject BusinessName; public GameObject BusinessLogo;
        public GameObject CompanyinformationPanel; public GameObject CompanyinformationPanelBack; public GameObject CompanyinformationPanelShare; public GameObject ShareInformationPanel;

        public Dictionary<int, string> BannerQueue = new Dictionary<int, string>();


        /// <summary>
        /// LoadResourcesIntroduce in this class only appends to this list, so each load adds its
        /// products to those already held.
        /// </summary>
        public List<categoryData> categoryData = new List<categoryData>();

        private string CompanyUrl;
        private Dictionary<string, IEnumerator> CompilationDetailInfo = new Dictionary<string, IEnumerator>();

        //合辑响应事件
        public GameObject CompilationDetailsPanel;
        public Dictionary<int, string> CompilationsQueue = new Dictionary<int, string>();

        public GameObject CompilationDetailsBack;
        public GameObject CompilationDetailsBanner; //合辑详情Banner
        public GameObject CompilationUserText;
        public GameObject CompilationUserImage;
        public GameObject CompilationUserTime;
        public GameObject CompilationPresentationText;
        public GameObject CompilationRoot;
        public GameObject CompilationRecommend;//合辑推荐
        public GameObject InstructionsDotsCheckedItem;

        //商家搜索功能
        public GameObject _searchModule; //模块主面板
        public GameObject _btnSearchBtnCancel; //按钮--搜索取消按钮
        public GameObject Btn_Back;
        public GameObject SearchExecutionPanel; public GameObject SearchExecutionTagRoot;
        public GameObject SearchContentSuccessPanel;
        public GameObject SearchContentFailurePanel;
        public GameObject SearchContentFailPanelRecommend;
        public GameObject SearchContentSuccessPanelRoot;
        public GameObject Btn_CleanHistory;
        public GameObject Btn_Search;
        public GameObject Btn_ClearInput;

        public GameObject InputSearchField;
        public GameObject ClassificationTableBar;

        public GameObject ClassificationTitle;

        public GameObject StationUI;
        //说明指返回顶部按钮

        public GameObject AllClassficationPanel;

        /// <summary>
        /// Position of the selected tab among ClassificationTableBar's children. On_BtnTaglick uses
        /// it as an index into both ClassificationTags and the tab bar, so both must list
        /// categories in the same order.
        /// </summary>
        public int Index;
        /// <summary>
        /// Overlay tag objects, stored at the same index as their category in ClassficationNames.
        /// InitClassification sizes the array and ShowAllClassification fills it.
        /// </summary>
        public GameObject[] ClassificationTags;

        /// <summary>
        /// Set to false while Slide has the category bar pinned to the panel, and to true while the
        /// bar sits inside the scrolling content.
        /// </summary>
        public bool ClassificationTitleIsDown = true;
        //下标志初始为下

        float TopBarheight;

        public GameObject _storeRecommendRoot;
        //推荐资源面板
        public BussinessData[] myObject2;


        /// <summary>
        /// Height of the banner image, read in InitBanner. Slide pins the category bar once the
        /// content has scrolled at least this far.
        /// </summary>
        public float height;
        /// <summary>
        /// Content y position seen by the previous Slide call. It lets Slide tell an upward scroll
        /// from a downward one.
        /// </summary>
        public float StartPointY;

        public GameObject Btn_ResourcesIcon;
        /// <summary>
        /// When true, InstantiateBusinessPanel4 shows the home button and binds it to OnHomeClick.
        /// </summary>
        public bool backHome = true;

        //初始化商家模块主面板
        public void InstantiateBusinessPanel4()
        {
            // This must run before any other method here, because it assigns _storePanel, AllRoot,
            // Banner, BusinessName and BusinessLogo, which the callbacks and Slide read.
            Debug.Log("Init AssetStoreModuleControllerBusiness4");
            var rsc = Resources.Load("UI/1_AssetStoreModuleBusiness/BusinessStorePanel4") as GameObject;
            rsc = Instantiate(rsc);
            rsc.name = "BusinessStorePanel4";
            // If Layer_1 is not found, the panel stays at the scene root and is not stretched to a
            // parent.
            GameObject Layer1 = GameObject.Find("2D_UI/Layer_1");
            if (Layer1 != null)
            {
                rsc.transform.SetParent(Layer1.transform);
                UITools.FullParent(rsc);
            }
            _storePanel = rsc;
            // Registers the new panel in the shared panelListAnd list kept by ClientStartManager.
            ClientStartManager.ClientStartManager.panelListAnd.Add(_storePanel);
            ClientStartManager.ClientStartManager.ShowOcclusion(_storePanel.transform.Find("ScrollAll/Viewport/Content/Recommend2").gameObject);
            AllRoot = _storePanel.transform.Find("ScrollAll/Viewport/Content").gameObject;

            Banner = AllRoot.transform.Find("ScrollBanner").gameObject;
            Btn_search = _storePanel.transform.Find("ScrollAll/Viewport/Content/ScrollBanner/TopBar/TopBar/SearchBar/Btn_SearchField").gameObject;
            _storeRecommendRoot = _storePanel.transform.Find("ScrollAll/Viewport/Content/Recommend").gameObject;

            // Search, resource icon and company info clicks go to other controllers; this class
            // handles only the categories and the product grid.
            UGUIEventListener.Get(Btn_search).onClick = WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.OnSearchClick;
            Btn_ResourcesIcon = _storePanel.transform.Find("ScrollAll/Viewport/Content/ScrollBanner/TopBar/TopBar/Btn_ResourcesIcon").gameObject;
            UGUIEventListener.Get(Btn_ResourcesIcon.transform.Find("Btn_ResourcesIcon").gameObject).onClick = WTMonoSingleton<ResourcesListModuleController>.Instance.OnResourcesIconClick;
            Btn_information = _storePanel.transform.Find("ScrollAll/Viewport/Content/ScrollBanner/TopBar/Btn_Logo/Button").gameObject;
            UGUIEventListener.Get(Btn_information).onClick = WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.OnShowBusinessInfo;
            BusinessName = Btn_information.transform.Find("Text").gameObject;
            BusinessLogo = Btn_information.transform.Find("RawImage").gameObject;
            StationUI = _storePanel.transform.Find("ScrollAll/Viewport/Content/TitleCompilation2").gameObject;
            // Slide shows StationUI only while the category bar is detached from the content, and
            // hides it when the bar returns.
            StationUI.SetActive(false);
            // Banner is reassigned here, before InitBanner runs at the end of this method, so the
            // banner height and the banner texture both refer to this RawImage.
            Banner = _storePanel.transform.Find("ScrollAll/Viewport/Content/ScrollBanner/RawImage").gameObject;


            if (backHome)
            {
                GameObject btn_home = AllRoot.transform.Find("ScrollBanner/TopBar/TopBar/Btn_HomeIcon").gameObject;
                btn_home.SetActive(true);
                // Clearing first drops any listeners set on the prefab, so a click runs only
                // OnHomeClick.
                btn_home.GetComponent<Button>().onClick.RemoveAllListeners();
                btn_home.GetComponent<Button>().onClick.AddListener(WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.OnHomeClick);
            }
            // The three requests run concurrently and their callbacks can finish in any order.
            // Each writes to different UI, and only the category callback goes on to load
            // products.
            InitBusiness();
            InitBanner();
            InitClassification();


            //收到分享
            if (!string.IsNullOrEmpty(GlobalData.Message))
            {
                // A shared link is stored as "ResourcesID=<id>". For "ResourcesID=123", Split('=')
                // gives ["ResourcesID", "123"], and "123" is sent as pid. Only the text between
                // the first and second '=' is used.
                if (GlobalData.Message.Split('=')[0] == "ResourcesID")
                {
                    WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
                    WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("pid", GlobalData.Message.Split('=')[1]);
                    WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("platform", GlobalData.Platform);
                    // The detail view opens with a null texture because no list item exists for a
                    // shared product. pid is assigned after Show.
                    ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_ProductDetailsNew), (Obj) => {
                        WWW www = Obj as WWW;
                        Debug.Log("RPC_C2G_ProductDetails:" + www.text);
                        WTMonoSingleton<RescourcesDetailModuleController>.Instance.Show(true, www.text, null, false);
                        WTMonoSingleton<RescourcesDetailModuleController>.Instance.pid = GlobalData.Message.Split('=')[1];
                        Debug.Log("RescourcesDetailModuleController.Instance.ResourcesID:" + GlobalData.Message.Split('=')[1]);
                        // The message is cleared only when the reply arrives, so the link is acted
                        // on once per response.
                        GlobalData.Message = string.Empty;
                    });
                
                }
            }

            if (GlobalData.isIphoneX)
            {
                // Keeps the current left offset and sets the viewport's bottom offset to -250.
                // LoadResourcesIntroduce sets this offsetMin again each time products load.
                _storePanel.transform.Find("ScrollAll/Viewport").GetComponent<RectTransform>().offsetMin = new Vector2(_storePanel.transform.Find("ScrollAll/Viewport").GetComponent<RectTransform>().offsetMin.x, -250);
            }
        }

        //获取下载按钮的显示状态
        ///<param name='go'>item</param>
        public void ObtainButtonShowType(GameObject go, string id)
        {
            // go must have a TogAsset_Obtain child. When the product is already obtained, the
            // toggle is locked on and btn_apply is shown only if the downloaded pool holds the id.
            // For a product not yet obtained, nothing is changed, so the toggle keeps whatever
            // state it had.
            GameObject TogAsset_Obtain = go.transform.Find("TogAsset_Obtain").gameObject;
            if (WTMonoSingleton<ResourcesListModuleController>.Instance.IsObtain(id))
            {
                TogAsset_Obtain.GetComponent<Toggle>().isOn = true;
                TogAsset_Obtain.GetComponent<Toggle>().enabled = false;
                TogAsset_Obtain.GetComponent<UGUIEventListener>().enabled = false;
                if (WTMonoSingleton<ResourcesListModuleController>.Instance.ResourcesDownLoadedObjPool.ContainsKey(id))
                {
                    TogAsset_Obtain.transform.Find("btn_apply").gameObject.SetActive(true);
                }
                else
                {
                    TogAsset_Obtain.transform.Find("btn_apply").gameObject.SetActive(false);
                }
            }
        


        }
        //初始化商铺信息
        void InitBusiness()
        {
            //获取Business信息
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("company_id", GlobalData.BusinessID);
            Debug.Log("初始化商家信息：" + GlobalData.BusinessID);
            // Sends the company_id written just above. The reply is either a JSON array of
            // BussinessData or a status string.
            ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_TobShowCompany), (Obj) =>
            {
                WWW www = Obj as WWW;
                Debug.Log("初始化商家信息：" + www.text);
                // A reply of "20" or "notFound" returns early, so the name and logo keep their
                // prefab contents.
                if (www.text == "20") { return; }
                else if (www.text == "notFound")
                {
                    return;
                }
                //反序列化
                myObject2 = JsonMapper.ToObject<BussinessData[]>(www.text);
                // The code assumes the array has at least one record and reads only the first.
                Debug.Log(myObject2[0].comp_logo);
                Debug.Log(myObject2[0].comp_name);
                // The label shows comp_nickname, not the comp_name logged above.
                BusinessName.GetComponent<Text>().text = myObject2[0].comp_nickname;
                // The logo path is turned into a picture path with size argument 150. That path is appended
                // to the RPC_C2G_Image address for a second, nested request.
                string compresPictureUrl = WTMonoSingleton<UserModuleController>.Instance.GetCompressedPicture(myObject2[0].comp_logo,150);
                ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.get_image(Protocol.RPC_C2G_Image + compresPictureUrl), (textureobj) =>

                {
                    WWW loader = textureobj as WWW;
                    BusinessLogo.GetComponent<RawImage>().texture = loader.texture;



                });
            });
        }

        public List<GameObject> Txtlist = new List<GameObject>();
        public List<GameObject> Iinfolist = new List<GameObject>();
        //初始化顶部Banner
        void InitBanner()
        {
            // IsFirstOpenApp "1" starts OpenAppCount as a coroutine on this object, and "0" calls
            // ChangeBusinessCount. Any other value does neither.
            if (GlobalData.IsFirstOpenApp == "1")
            {
                StartCoroutine(WTMonoSingleton<UserModule.UserModuleController>.Instance.OpenAppCount());
            }
            else if (GlobalData.IsFirstOpenApp == "0")
            {
                WTMonoSingleton<UserModule.UserModuleController>.Instance.ChangeBusinessCount();
            }
            // Read synchronously, before any reply. With a banner 600 units tall, the category bar
            // pins once the content's y reaches 600.
            height = Banner.GetComponent<RectTransform>().sizeDelta.y;

            ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_TobShowBanner), (obj) => {
                WWW www = obj as WWW;
                // The reply is parsed as a JSON array with no status check. An empty array leaves
                // the prefab's banner texture in place.
                bannerData[] myobj = JsonMapper.ToObject<bannerData[]>(www.text);
                Debug.Log("收到Banner信息：" + www.text);
                if (myobj.Length > 0)
                {
                    // Only the first banner entry's thumbnail is fetched.
                    ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.get_image(Protocol.RPC_C2G_Image + myobj[0].ban_thumbnail), (textureobj) =>

                    {
                        WWW loader = textureobj as WWW;

                        Banner.GetComponent<RawImage>().texture = loader.texture;
                    });

                    //获取Banner
                }



            });
        }



        public ShowCategoryData[] ClassficationNames;
        /// <summary>
        /// Requests the category list and builds one tab per entry, in reply order. It keeps the
        /// parsed array for the overlay and finally selects the first tab, which starts the product
        /// load.
        /// </summary>
        void InitClassification()
        {
            //获取分类
            ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_TobShowCategory), (Obj) => {
                WWW www = Obj as WWW;
                Debug.Log("初始化產品分類：" + www.text);
                ShowCategoryData[] myObject = JsonMapper.ToObject<ShowCategoryData[]>(www.text);
                // The overlay reads ClassficationNames in this same order, which keeps overlay
                // indices aligned with tab positions.
                ClassficationNames = myObject;
                int i = 0;
                foreach (ShowCategoryData item in myObject)
                {
                    i++;
                    var btn = Resources.Load("UI/0_CommonModuleBusiness/Btn_TypeLabelBusiness") as GameObject;
                    btn = Instantiate(btn);
                    // The tab's name is the category name. On_btnClassClick sends it as the
                    // category and matches it against sibling names, so when two categories share
                    // a name, Index ends on the later one.
                    btn.name = item.cpc_name;
                    btn.transform.Find("Text").GetComponent<Text>().text = item.cpc_name;
                    ClassificationTableBar = _storePanel.transform.Find("ScrollAll/Viewport/Content/TitleCompilation/Scroll View/Viewport/Content").gameObject;
                    ClassificationTitle = _storePanel.transform.Find("ScrollAll/Viewport/Content/TitleCompilation").gameObject;
                    _storePanel.transform.Find("ScrollAll").GetComponent<ScrollRect>().onValueChanged.AddListener(Slide);

                    // The array is sized before this iteration's button is parented. For 4
                    // categories, the last pass sees 3 children and allocates 4, so the final
                    // length equals the category count.
                    ClassificationTags = new GameObject[ClassificationTableBar.transform.childCount + 1];
                    if (ClassificationTableBar != null)
                    {
                        btn.transform.SetParent(ClassificationTableBar.transform);
                        // btn is a fresh local in each foreach pass, so every listener passes its
                        // own button.
                        btn.GetComponent<Button>().onClick.AddListener(() => {
                            On_btnClassClick(btn);
                        });
                        UITools.StretchBottom(btn);
                    }
                    // Rebuilding immediately keeps the bar's layout current as buttons are added,
                    // rather than waiting for the next frame.
                    LayoutRebuilder.ForceRebuildLayoutImmediate(ClassificationTableBar.transform.GetComponent<RectTransform>());
                }
                ClassificationTableBar.AddComponent<UIBeyondCanvas>();


                LayoutRebuilder.ForceRebuildLayoutImmediate(ClassificationTableBar.transform.GetComponent<RectTransform>());
                // Total tab width is the layout's preferred width plus its left padding.
                float TableBarwidth = ClassificationTableBar.transform.GetComponent<HorizontalLayoutGroup>().preferredWidth + ClassificationTableBar.GetComponent<HorizontalLayoutGroup>().padding.left;
                float iphonewidth = GameObject.Find("2D_UI").GetComponent<RectTransform>().rect.width;

                // When the tabs are wider than the screen, the scroll view's right edge is pulled
                // in by the Btn_More width. For example, a 120-wide Btn_More gives offsetMax.x =
                // -120, so no tab sits under the button.
                if (TableBarwidth > iphonewidth)
                {
                    float moreBtnWidth = ClassificationTitle.transform.Find("Btn_More").GetComponent<RectTransform>().sizeDelta.x;
                    Vector2 offset = ClassificationTitle.transform.Find("Scroll View").GetComponent<RectTransform>().offsetMax;
                    ClassificationTitle.transform.Find("Scroll View").GetComponent<RectTransform>().offsetMax = new Vector2(-moreBtnWidth, offset.y);
                }
                // Selecting child 0 assumes the reply held at least one category. The selection
                // loads that category's products.
                On_btnClassClick(_storePanel.transform.Find("ScrollAll/Viewport/Content/TitleCompilation/Scroll View/Viewport/Content").GetChild(0).gameObject);
                GameObject AllBtn = ClassificationTitle.transform.Find("Btn_More").gameObject;
                // Btn_More opens the overlay listing every category.
                UGUIEventListener.Get(AllBtn).onClick = ShowAllClassification;
            });
        }

        //根据分类获取产品
        public void On_btnClassClick(GameObject go)
        {
            // go must be a direct child of ClassificationTableBar, since its name is both the
            // category sent to the server and the key used to find Index.
            Debug.Log("打开分类:" + go.name);

            // Every tab is reset to the default colour with its dot hidden, and Index is recorded
            // for the tab whose name matches.
            for (int i = 0; i < ClassificationTableBar.transform.childCount; i++)
            {
                ClassificationTableBar.transform.GetChild(i).Find("Text").GetComponent<Text>().color = new Color32(64, 64, 64, 255);

                ClassificationTableBar.transform.GetChild(i).Find("Text/InstructionsDotsCheckedItemBussines").gameObject.SetActive(false);

                if (go.name == ClassificationTableBar.transform.GetChild(i).name)
                {
                    Index = i;
                    //获取点击按钮所对应的下标志
                }
            }
            // Only the clicked tab gets the highlight colour and the dot.
            go.transform.Find("Text").GetComponent<Text>().color = new Color32(44, 86, 254, 255);

            go.transform.Find("Text/InstructionsDotsCheckedItemBussines").gameObject.SetActive(true);
            //下标志


            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("company_id", GlobalData.BusinessID);
            // The category field carries the tab name, which is the cpc_name from the category
            // list.
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("category", go.name);

            // Each reply clears the grid and refills it. When tabs are tapped quickly, the reply
            // that arrives last decides what is shown.
            ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_TobCategoryProducts), (_categoryObj) => {
                //打印获取到的结果集  
                WWW _categoryWWW = _categoryObj as WWW;
                Debug.Log("分類的數據：" + _categoryWWW.text);
 
                GameObject parent = _storePanel.transform.Find("ScrollAll/Viewport/Content/Recommend").gameObject;

                //显示资源列表 
                for (int i = 0; i < parent.transform.childCount; i++)
                {
                    // Object.Destroy takes effect at the end of the frame, so childCount does not
                    // shrink during this loop and every child is visited.
                    Object.Destroy(parent.transform.GetChild(i).gameObject);
                }
                // Filling goes through AssetStoreModuleControllerBusiness's
                // LoadResourcesIntroduce, not this class's method of the same name.
                WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.LoadResourcesIntroduce(parent, _categoryWWW.text);
                // UIBeyondCanvas is added on the first load and reset on later loads, so the grid
                // never holds two copies.
                if (parent.GetComponent<UIBeyondCanvas>() == null)
                {
                    parent.AddComponent<UIBeyondCanvas>();
                }
                else
                {
                    parent.GetComponent<UIBeyondCanvas>().ResetState();
                }
            });
        }

        //判断滑动滑动轮的滑动方向

        private void Slide(Vector2 pos)
        {
            // The open overlay is destroyed once the content moves up by more than 0.5 since the
            // last call. For example, going from 100 to 100.8 closes it, while a move down leaves
            // it open.
            if (AllClassficationPanel != null)
            {
                if (AllRoot.transform.GetComponent<RectTransform>().anchoredPosition3D.y - StartPointY > 0.5f)
                {
                    Destroy(AllClassficationPanel);
                }
            }
            Vector3 vector = ClassificationTitle.transform.position;

            // When the content's y reaches the banner height, the banner has scrolled out and the
            // bar is pinned to the panel. Below that height it goes back into the content.
            if (AllRoot.transform.GetComponent<RectTransform>().anchoredPosition3D.y >= height)
            {
                if (ClassificationTitle.transform.parent != _storePanel)
                {
                    ClassificationTitleIsDown = false;

                    // SetParent keeps the bar's world position, and the next line then sets its y
                    // explicitly.
                    ClassificationTitle.transform.SetParent(_storePanel.transform);

                    // TopBarheight is never assigned in this class, so it stays 0 and the bar's
                    // anchored y becomes 0 in the panel.
                    ClassificationTitle.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(ClassificationTitle.GetComponent<RectTransform>().anchoredPosition3D.x, -TopBarheight, 0);//始终保持分类居上

                    if (!StationUI.activeSelf)
                    {
                        StationUI.SetActive(true);
                    }
                }
            }
            else
            {

                // The bar is restored as child 1 of AllRoot, directly after the first child, so it
                // returns to its original slot in the scrolling content.
                if (ClassificationTitle.transform.parent != AllRoot)
                {
                    ClassificationTitleIsDown = true;
                    ClassificationTitle.transform.SetParent(AllRoot.transform);
                    ClassificationTitle.transform.SetSiblingIndex(1);
                    if (StationUI.activeSelf)
                    {
                        StationUI.SetActive(false);
                    }
                }
            }
            // Stored last, so the next call compares against this frame's position.
            StartPointY = AllRoot.transform.GetComponent<RectTransform>().anchoredPosition3D.y;//保存起始值
        }
        //加载资源介绍
        public void LoadResourcesIntroduce(GameObject parent, string str)
        {
            // str must be a JSON array of categoryData records.
            categoryData[] _listDataArry = JsonMapper.ToObject<categoryData[]>(str);
            Debug.Log("分类长度" + _listDataArry.Length);
            // For more than two products, the bottom offset of the viewport (AllRoot's parent)
            // becomes 200. For two or fewer it becomes 555.
            if (_listDataArry.Length > 2)
            {
                AllRoot.transform.parent.GetComponent<RectTransform>().offsetMin = new Vector2(0, 200);

            }
            else
            {
                AllRoot.transform.parent.GetComponent<RectTransform>().offsetMin = new Vector2(0, 555);

            }
            foreach (categoryData item in _listDataArry)
            {
                this.categoryData.Add(item);

                var _respath = "UI/0_CommonModuleBusiness/ScenesModelItemBusiness";
                var ModelContentItem = Resources.Load(_respath) as GameObject;
                // Each item is named after the product's pid. OnContentItemClick sends that name
                // as pid, and BusinessItem4 finds items by it.
                ModelContentItem = Instantiate(ModelContentItem);
                //传输id到item
                ModelContentItem.name = item.pid.ToString();
                if (parent != null)
                {
                    ModelContentItem.transform.SetParent(parent.transform);
                    UITools.StretchBottom(ModelContentItem);
                }
                // The product name is passed to DealName with argument 6 before display.
                ModelContentItem.transform.Find("Text").GetComponent<Text>().text = WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.DealName(item.p_name,6);
                // Product pictures use size argument 482 and the RPC_C2G_Products address, unlike
                // the logo's 150 and RPC_C2G_Image.
                string compresPictureUrl = WTMonoSingleton<UserModuleController>.Instance.GetCompressedPicture(item.p_pic, 482);
                // ModelContentItem is declared inside the loop, so each texture reply goes to its
                // own item.
                ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.get_image(Protocol.RPC_C2G_Products + compresPictureUrl), (textureobj) => {

                    WWW loader = textureobj as WWW;
                    ModelContentItem.transform.Find("SceneBG/ModeBG/RawImage").GetComponent<RawImage>().texture = loader.texture;
                });
                // TogAsset is hidden on every item, so the only action on a card is opening its
                // details.
                ModelContentItem.transform.Find("TogAsset").gameObject.SetActive(false);

                Button btn_clickItem = ModelContentItem.transform.Find("SceneBG").GetComponent<Button>();
                // Clearing first drops any listeners set on the prefab, so a tap only opens the
                // item's details.
                btn_clickItem.onClick.RemoveAllListeners();
                btn_clickItem.onClick.AddListener(() =>
                {
                    OnContentItemClick(ModelContentItem);
                });



            }
            // An odd product count gets one BlankItem to make the cell count even. For example, 5
            // products become 6 cells.
            if (_listDataArry.Length % 2 != 0)
            {
                GameObject BlankItem = Resources.Load("UI/0_CommonModule/BlankItem") as GameObject;
                BlankItem = Instantiate(BlankItem);
                if (parent != null)
                {
                    BlankItem.transform.SetParent(parent.transform);
                    UITools.StretchBottom(BlankItem);
                }
            }
            // The viewport's bottom offset is set per device after every load: -99 on iPhone X and
            // 145 otherwise.
            if (GlobalData.isIphoneX)
            {
                _storePanel.transform.Find("ScrollAll/Viewport").GetComponent<RectTransform>().offsetMin = new Vector2(0, -99);
            }
            else
            {
                _storePanel.transform.Find("ScrollAll/Viewport").GetComponent<RectTransform>().offsetMin = new Vector2(0, 145f);

            }
        }

        ///<summary>控制显示商家推荐的下载item 样式</summary>
        ///<param name='id'>产品ID</param>
        void BusinessItem4(string id)
        {
            // Nothing happens unless an item named id exists under _storeRecommendRoot. A
            // downloaded product shows btn_apply and leaves the toggle as it is. Otherwise
            // btn_apply is hidden, and the toggle is locked on when the id is in
            // ResourcesDownLoadedDataList, or enabled and switched off when it is not.
            if (_storeRecommendRoot != null && _storeRecommendRoot.transform.Find(id) != null)
            {
                if (WTMonoSingleton<ResourcesListModuleController>.Instance.ResourcesDownLoadedObjPool.ContainsKey(id))
                {
                    _storeRecommendRoot.transform.Find(id + "/TogAsset_Obtain/btn_apply").gameObject.SetActive(true);
                }
                else {
                    _storeRecommendRoot.transform.Find(id + "/TogAsset_Obtain/btn_apply").gameObject.SetActive(false);
                    GameObject TogAsset_Obtain = _storeRecommendRoot.transform.Find(id + "/TogAsset_Obtain").gameObject;
                    if (WTMonoSingleton<ResourcesListModuleController>.Instance.ResourcesDownLoadedDataList.ContainsKey(id))
                    {
                        TogAsset_Obtain.GetComponent<Toggle>().isOn = true;
                        TogAsset_Obtain.GetComponent<Toggle>().enabled = false;
                        TogAsset_Obtain.GetComponent<UGUIEventListener>().enabled = false;
                    }
                    else
                    {
                        TogAsset_Obtain.GetComponent<Toggle>().isOn = false;
                        TogAsset_Obtain.GetComponent<Toggle>().enabled = true;
                        TogAsset_Obtain.GetComponent<UGUIEventListener>().enabled = true;
                    }
                }

            }
        }

        void OnGetItem(GameObject go)
        {

            // go is a TogAsset_Obtain toggle whose parent is named after the pid. If AssetPanel
            // already has a child with that name, the tap does nothing.
            if (WTMonoSingleton<ResourcesListModuleController>.Instance.AssetPanel.transform.Find(go.transform.parent.name) != null)
            {
                //未完成下载
            }
            else
            {
                // The toggle and its listener are disabled before the request, so repeated taps
                // cannot queue a second download.
                go.GetComponent<UGUIEventListener>().enabled = false;
                go.GetComponent<Toggle>().enabled = false;
                WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
                WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("pid", go.transform.parent.name);
                WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("platform", GlobalData.Platform);
                ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_ProductDetailsNew), (Obj) =>
                {
                    WWW www = Obj as WWW;
                    Debug.Log("RPC_C2G_ProductDetails:" + www.text);
                    // An "error" reply returns early, and the toggle stays disabled from above.
                    if (www.text == "error")
                    {
                        return;
                    }
                    categoryData[] myObject = JsonMapper.ToObject<categoryData[]>(www.text);
                    RescourcesDetailModuleController.InitSizeAngle(myObject[0].pid, myObject[0].p_scale, myObject[0].p_rotation);
                    string pkgAddr;
                    // The package address and size come from the first record and follow
                    // GlobalData.Platform: "ios", "and" or "pc". Any other platform queues
                    // nothing. The parent's RawImage texture is passed along as the icon.
                    if (GlobalData.Platform == "ios")
                    {
                        pkgAddr = myObject[0].iosAddr;
                        WTMonoSingleton<ResourcesListModuleController>.Instance.DownListAdd(
                                 myObject[0].iosAddr,
                                 myObject[0].iosSize,
                                 go.transform.parent.Find("RawImage").GetComponent<RawImage>().texture,
                                 myObject[0].pid,
                                 null,
                                myObject[0].p_pic
                                 );
                    }
                    if (GlobalData.Platform == "and")
                    {
                        pkgAddr = myObject[0].andAddr;
                        WTMonoSingleton<ResourcesListModuleController>.Instance.DownListAdd(
                                 myObject[0].andAddr,
                                 myObject[0].andSize,
                                 go.transform.parent.Find("RawImage").GetComponent<RawImage>().texture,
                                 myObject[0].pid,
                                 null,
                                  myObject[0].p_pic
                                );
                    }
                    if (GlobalData.Platform == "pc")
                    {
                        pkgAddr = myObject[0].winAddr;
                        WTMonoSingleton<ResourcesListModuleController>.Instance.DownListAdd(
                                 myObject[0].winAddr,
                                 myObject[0].winSize,
                                 go.transform.parent.Find("RawImage").GetComponent<RawImage>().texture,
                                 myObject[0].pid,
                                 null,
                                  myObject[0].p_pic
                                );
                    }
                });
            }
        }

        public void OnContentItemClick(GameObject go)
        {
            Debug.Log("点击资源详情:" + go.transform.name);
            // Items come in two naming forms. "product_id|42" sends pid "42" and opens details
            // without a texture. Any other name is the pid itself, and the item's thumbnail
            // texture is passed to the detail view.
            if (go.name.Split('|')[0] == "product_id")
            {
                Debug.Log(go.name.Split('|')[0] + ":" + go.name.Split('|')[1] + ":" + GlobalData.Platform);
                //gt_pid伪id
                WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
                WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("pid", go.name.Split('|')[1]);
                WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("platform", GlobalData.Platform);
                ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_ProductDetailsNew), (Obj) => {
                    WWW www = Obj as WWW;
                    Debug.Log("RPC_C2G_ProductDetails:" + www.text);
                    // A "20" reply is ignored and no detail view opens.
                    if (www.text == "20") { return; }
                    WTMonoSingleton<RescourcesDetailModuleController>.Instance.Show(true, www.text, null, false);
                    WTMonoSingleton<RescourcesDetailModuleController>.Instance.pid = go.name.Split('|')[1];
                    Debug.Log("RescourcesDetailModuleController.Instance.ResourcesID:" + go.name.Split('|')[1]);
                });
            }
            else
            {
                //gt_pid伪id
                WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
                WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("pid", go.name);
                WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("platform", GlobalData.Platform);
                // The pid and the thumbnail are read from the item at the time of the tap: a
                // category switch may destroy the item before the reply arrives.
                string pid = go.name;
                Texture tex = go.transform.Find("SceneBG/ModeBG/RawImage").GetComponent<RawImage>().texture;
                ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_ProductDetailsNew), (Obj) => {
                    WWW www = Obj as WWW;
                    Debug.Log("RPC_C2G_ProductDetails:" + www.text);
                    if (www.text == "20") { return; }
                    WTMonoSingleton<RescourcesDetailModuleController>.Instance.Show(true, www.text, tex, false);
                    WTMonoSingleton<RescourcesDetailModuleController>.Instance.pid = pid;
                    Debug.Log("RescourcesDetailModuleController.Instance.ResourcesID:" + pid);
                });
            }
        }
        public void ShowAllClassification(GameObject go)
        {
            // The overlay is created only when none exists. It is placed relative to the category
            // bar by parenting it there, zeroing its position and stretching it. It then ends as a
            // child of _storePanel.
            if (AllClassficationPanel == null)
            {
                GameObject classificationpanel = Resources.Load("UI/0_CommonModuleBusiness/AllClasscificationPanel") as GameObject;
                AllClassficationPanel = Instantiate(classificationpanel);
                // Found by the name given to the panel in InstantiateBusinessPanel4. This is the
                // same object as _storePanel when Layer_1 existed.
                Transform FatherPanel = GameObject.Find("2D_UI/Layer_1/BusinessStorePanel4").GetComponent<Transform>();
                AllClassficationPanel.transform.SetParent(FatherPanel);

                AllClassficationPanel.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                AllClassficationPanel.GetComponent<RectTransform>().offsetMax = new Vector2(0, 443.6f);


                AllClassficationPanel.transform.SetParent(ClassificationTitle.transform);
                AllClassficationPanel.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                UITools.StretchBottom(AllClassficationPanel);
                AllClassficationPanel.transform.SetParent(_storePanel.transform);

            }
            GameObject ReturnBtn = AllClassficationPanel.transform.Find("Btn_MoreReturn").gameObject;
            // The return button destroys the overlay. Unity then treats the field as null, so the
            // next call builds a fresh overlay.
            UGUIEventListener.Get(ReturnBtn).onClick = DestroyClassification;


            //存储分类的
            Transform TagsParent = AllClassficationPanel.transform.Find("TagsParents");
            //存储面板父物体上的三个子物体，属性框架等


            Transform[] Tags = new Transform[3];
            //将三个子物体的信息存储至Tags中
            for (int i = 0; i < TagsParent.childCount; i++)
            {
                Tags[i] = TagsParent.GetChild(i);
            }
            // Index of the row that new tags are currently added to.
            int listIndex = 0;
            // One tag is created per category and stored at the same index in ClassificationTags,
            // which requires that array to be at least as long as ClassficationNames.
            for (int i = 0; i < ClassficationNames.Length; i++)
            {
                GameObject tagItem = Resources.Load("UI/0_CommonModuleBusiness/ToggleTag") as GameObject;
                tagItem = Instantiate(tagItem);
                tagItem.name = ClassficationNames[i].cpc_name;
                tagItem.GetComponent<Text>().text = ClassficationNames[i].cpc_name;
                tagItem.transform.Find("Btn_TypeLabelBlack").transform.Find("Text").GetComponent<Text>().text = ClassficationNames[i].cpc_name;
                tagItem.transform.Find("Btn_TypeLabelWhite").transform.Find("Text").GetComponent<Text>().text = ClassficationNames[i].cpc_name;
                ClassificationTags[i] = tagItem;

                UGUIEventListener.Get(tagItem).onClick = On_BtnTaglick;


                // The tag whose name matches the tab at Index shows child 1 and is toggled on. All
                // others show child 0.
                if (tagItem.name == ClassificationTableBar.transform.GetChild(Index).name)
                {
                    tagItem.transform.GetChild(0).gameObject.SetActive(false);
                    tagItem.transform.GetChild(1).gameObject.SetActive(true);
                    tagItem.GetComponent<Toggle>().isOn = true;


                }
                else
                {
                    tagItem.transform.GetChild(0).gameObject.SetActive(true);
                    tagItem.transform.GetChild(1).gameObject.SetActive(false);
                    tagItem.GetComponent<Toggle>().isOn = false;
                }
                // A tag goes into the current row, and the row is then measured. If its preferred
                // width reaches the screen width minus 20 (for example 735 on a 750-wide screen),
                // listIndex advances and this tag moves to the next row. The third row takes all
                // remaining tags.
                if (listIndex <= 2)
                {
                    tagItem.transform.SetParent(Tags[listIndex]);
                }

                LayoutRebuilder.ForceRebuildLayoutImmediate(Tags[listIndex].GetComponent<RectTransform>());
                float iphoneWidth = GameObject.Find("2D_UI").GetComponent<RectTransform>().rect.width;
                print("分类长度" + Tags[listIndex].GetComponent<HorizontalLayoutGroup>().preferredWidth);
                if (listIndex < 2 && Tags[listIndex].GetComponent<HorizontalLayoutGroup>().preferredWidth >= iphoneWidth - 20)
                {
                    listIndex++;
                    if (listIndex <= 2)
                    {
                        tagItem.transform.SetParent(Tags[listIndex]);
                    }
                }
                UITools.StretchBottom(tagItem);
            }

        }

        public void DestroyClassification(GameObject go)
        {
            Destroy(AllClassficationPanel);
        }
        public void On_BtnTaglick(GameObject go)
        {
            // Every tag is reset to its unselected look, and Index becomes the position of go,
            // compared by reference.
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

            // Scrolls the tab bar in proportion to Index. With 5 tags, Index 2 gives 1/4 × 2 =
            // 0.5, Index 0 gives the left end and Index 4 gives the right end.
            ClassificationTitle.transform.Find("Scroll View").GetComponent<ScrollRect>().horizontalNormalizedPosition = 1f / Mathf.Max(1f, ClassificationTags.Length - 1) * Index;

            // Selection goes through the tab-bar path, so the tab highlight and product list
            // update as if the tab itself had been tapped.
            On_btnClassClick(ClassificationTableBar.transform.GetChild(Index).gameObject);
            // The overlay closes after selection. DestroyClassification ignores its argument and
            // destroys AllClassficationPanel.
            DestroyClassification(AllClassficationPanel.transform.Find("Btn_MoreReturn").gameObject);
        }
    }
}
