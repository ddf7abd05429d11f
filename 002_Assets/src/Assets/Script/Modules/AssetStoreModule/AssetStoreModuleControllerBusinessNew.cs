/*
 * Builds and runs a merchant home page. It creates the store panel prefab, fills the header with
 * the merchant's profile, and switches between three tabs that list products, news items and
 * profile details from the server. Each request first passes its parameters to
 * NetWorkManagerModuleController through WriteData, then runs WriteSend or get_image as a
 * coroutine through ACoroutineManager and handles the reply in a callback.
 * InstantiateBusinessPanelNew must run first, because it finds every UI reference the other
 * methods use and then calls InitBusiness and InitClassification. The product and news lists are
 * paged: each finished batch raises a static page counter and sets isFinish, and Update requests
 * the next page once a second has passed and the last loaded item is still enabled or active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Core.Common;
using Assets.Script.Modules.AssetStoreModule;
using Assets.Script.Modules.ClientStartManager;
using Assets.Script.Modules.CommonModule;
using Assets.Script.Modules.InformationDetailModule;
using Assets.Script.Modules.RescourcesDetailModule;
using Assets.Script.Modules.RescourcesListModule;
using Assets.Script.Modules.UserModule;
using Assets.Script.NetWorkManagerModule;
using UGUIEventModule;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using WTFramework;

namespace Assets.Script.Modules.AssetStoreModule
{
    public class AssetStoreModuleControllerBusinessNew : WTMonoSingleton<AssetStoreModuleControllerBusinessNew>
    {
        public GameObject _storePanel; //商家库面板
        public RectTransform AllRoot;
        public GameObject Banner;
        public GameObject Btn_information;
        public GameObject BusinessName;
        public GameObject BusinessLogo;
        public GameObject BusinessIndustry;
        public GameObject CompanyinformationPanel;
        public GameObject CompanyinformationPanelBack;
        public GameObject CompanyinformationPanelShare;
        public GameObject ShareInformationPanel;
        private string CompanyUrl;

        public GameObject _searchModule; //搜索框
        public GameObject _btnSearchBtnCancel;
        public GameObject Btn_Back;

        public GameObject SearchExecutionPanel; //搜索执行面板
        public GameObject SearchExecutionTagRoot;
        public GameObject SearchContentSuccessPanel;
        public GameObject SearchContentFailurePanel;
        public GameObject SearchContentFailPanelRecommend;
        public GameObject SearchContentSuccessPanelRoot;
        public GameObject Btn_CleanHistory; //清除搜索历史
        public GameObject Btn_search1;
        public GameObject Btn_search2;
        public GameObject Btn_ClearInput;
        public GameObject InputSearchField;
        public GameObject Btn_ResourcesIcon;
        public GameObject Btn_ResourcesIconBlack;
        public GameObject ClassificationTableBar;
        public GameObject Btn_Classification1;
        public GameObject Btn_Classification2;
        public GameObject Btn_Share1;
        public GameObject Btn_Share2;
        public GameObject _storeRecommendRoot; //产品面板
        public GameObject _storeRecommendRootNews; //资讯面板
        public GameObject _storeRecommendRootInformation; //信息面板
        public GameObject AllText;
        /// <summary>
        /// Merchant profile array parsed in InitBusiness, of which only element 0 is read. It stays
        /// null until that reply arrives, and both share handlers and the information tab check for
        /// null before using it.
        /// </summary>
        public UserInformation[] myObject2;
        /// <summary>
        /// Page counters sent as the frequency parameter for product and news requests. Because
        /// they are static they outlive a panel instance, so InstantiateBusinessPanelNew resets
        /// both to 1. Each one is raised only after a batch with at least one item has been built.
        /// </summary>
        private static int productFrequency = 1;
        private static int newsFrequency = 1;
        public Dictionary<int, string> BannerQueue = new Dictionary<int, string>();
        public List<categoryData> categoryData = new List<categoryData>();
        public Button IntoNewBtn;
        public Text IntoNewText;

        private Dictionary<string, IEnumerator> CompilationDetailInfo = new Dictionary<string, IEnumerator>();
        public float height = 608;
        public float StartPointY;
        /// <summary>
        /// Image of the last product item built. Update asks for the next product page only while
        /// this is non-null and enabled. LoadResourcesIntroduce sets it to null when it pads an odd
        /// list, which ends product paging.
        /// </summary>
        public Image lastProduct;
        /// <summary>
        /// First child of the last news item built. Update asks for the next news page only while
        /// this object is active in the hierarchy.
        /// </summary>
        public GameObject lastNews;
        /// <summary>
        /// Set when a batch has been built, and while true Update adds frame time to timer. The
        /// product and news paging share it, and it is cleared when a tab is selected or a page
        /// request starts.
        /// </summary>
        public bool isFinish;
        private float timer;

        public void InstantiateBusinessPanelNew()
        {
            GameObject.Find("2D_UI/Layer_2/TableBarView").SetActive(false);
            Debug.Log("Init AssetStoreModuleControllerBusinessNew");
            productFrequency = 1;
            newsFrequency = 1;
            var obj = Resources.Load("UI/1_AssetStoreModuleBusiness/UserHomePanel/BusinessStorePanel_New") as GameObject;
            // A fresh copy of the prefab is made on every call and named BusinessStorePanel_New.
            // It is parented and stretched to Layer_1 only when that object is found.
            obj = Instantiate(obj);
            obj.name = "BusinessStorePanel_New";
            var layerUI1 = GameObject.Find("2D_UI/Layer_1");
            if (layerUI1 != null)
            {
                obj.transform.SetParent(layerUI1.transform);
                UITools.FullParent(obj);
            }
            _storePanel = obj;
            // The panel is added to ClientStartManager.panelListAnd, and the Recommend2 object
            // under the scroll content is passed to ShowOcclusion.
            ClientStartManager.ClientStartManager.panelListAnd.Add(_storePanel);
            ClientStartManager.ClientStartManager.ShowOcclusion(
                _storePanel.transform.Find("ScrollAll/Viewport/Content/Recommend2").gameObject
            );
            // When GlobalData.isIphoneX is set, both top bars are placed at anchored y -124
            // instead of their prefab position.
            if (GlobalData.isIphoneX)
            {
                _storePanel.transform.Find("TopBar").GetComponent<RectTransform>().anchoredPosition =
                    new Vector2(0, -124);
                _storePanel.transform.Find("TopBar2").GetComponent<RectTransform>().anchoredPosition =
                    new Vector2(0, -124);
            }

            //获取界面组件
            AllRoot = _storePanel.transform.Find("ScrollAll/Viewport/Content").GetComponent<RectTransform>();
            Btn_search1 = _storePanel.transform.Find("TopBar/Btn_Search").gameObject;
            Btn_search2 = _storePanel.transform.Find("TopBar2/Btn_Search").gameObject;
            _storeRecommendRoot = AllRoot.transform.Find("Recommend").gameObject;
            _storeRecommendRootNews = AllRoot.transform.Find("News").gameObject;
            _storeRecommendRootInformation = AllRoot.transform.Find("Information").gameObject;
            AllText = AllRoot.transform.Find("Recommend2").gameObject;
            //加载搜索面板组件
            UGUIEventListener.Get(Btn_search1).onClick =
                WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.OnSearchClick;
            // The search buttons on both top bars are handled by the
            // AssetStoreModuleControllerBusiness singleton, not by this class.
            UGUIEventListener.Get(Btn_search2).onClick =
                WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.OnSearchClick;

            //获取上下栏返回按钮
            Btn_Classification1 = _storePanel.transform.Find("TopBar/Btn_Home").gameObject;
            Btn_Classification2 = _storePanel.transform.Find("TopBar2/Btn_Home").gameObject;
            // Existing listeners are removed first, so each home button calls only that
            // singleton's OnHomeClick.
            Btn_Classification1.GetComponent<Button>().onClick.RemoveAllListeners();
            Btn_Classification1.GetComponent<Button>().onClick.AddListener(
                WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.OnHomeClick);
            Btn_Classification2.GetComponent<Button>().onClick.RemoveAllListeners();
            Btn_Classification2.GetComponent<Button>().onClick.AddListener(
                WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.OnHomeClick);

            Btn_Share1 = _storePanel.transform.Find("TopBar/Btn_Share").gameObject;
            Btn_Share2 = _storePanel.transform.Find("TopBar2/Btn_Share").gameObject;
            UGUIEventListener.Get(Btn_Share1).onClick = OnShareBtnClick;
            UGUIEventListener.Get(Btn_Share2).onClick = OnShareBtnClick;
            //ButtonInit
            Btn_information = AllRoot.transform.Find("Banner/Btn_Logo").gameObject;
            BusinessName = Btn_information.transform.Find("Button/GameObject/T_Name").gameObject;
            BusinessLogo = Btn_information.transform.Find("Button/LOGO").gameObject;
            BusinessIndustry = Btn_information.transform.Find("Button/T_Message").gameObject;
            Banner = AllRoot.transform.Find("Banner/Banner/Rawimage_Banner").gameObject;
            // TopBar2 starts hidden. Update swaps TopBar and TopBar2 as the content scrolls past
            // its threshold.
            _storePanel.transform.Find("TopBar2").gameObject.SetActive(false);
            // The loading page under Layer_1 is hidden, and Layer_1's offsetMax is zeroed so its
            // top-right edges sit on its anchors.
            var canvas = GameObject.Find("2D_UI/Layer_1/LoadingPage");
            canvas.SetActive(false);
            var parentObj = GameObject.Find("2D_UI/Layer_1");
            parentObj.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            // These run after every Find above because their callbacks and the first tab load
            // write into the fields set there. InitBusiness starts the profile request, and
            // InitClassification selects the first tab at once, which starts the first product
            // page request.
            InitBusiness();
            InitClassification();
            // A pending link in GlobalData.Message of the form ResourcesID=value opens that
            // product's detail view. For example, "ResourcesID=123" splits on '=' into
            // "ResourcesID" and "123", and "123" is sent as pid.
            if (!string.IsNullOrEmpty(GlobalData.Message)
                && GlobalData.Message.Split('=')[0] == "ResourcesID")
            {
                NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
                NetWorkManagerModuleController.Instance.WriteData("pid", GlobalData.Message.Split('=')[1]);
                NetWorkManagerModuleController.Instance.WriteData("platform", GlobalData.Platform);
                ACoroutineManager.StartCoroutineTask(
                    NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_ProductDetailsNew),
                    Obj =>
                    {
                        var www = Obj as WWW;
                        Debug.Log("RPC_C2G_ProductDetails:" + www.text);
                        RescourcesDetailModuleController.Instance.Show(true, www.text);
                        RescourcesDetailModuleController.Instance.pid = GlobalData.Message.Split('=')[1];
                        Debug.Log("RescourcesDetailModuleController.Instance.ResourcesID:" +
                                  GlobalData.Message.Split('=')[1]);
                        // The message is cleared once the detail is shown, so the next panel
                        // creation does not handle it again.
                        GlobalData.Message = string.Empty;
                    });
            }
        }

        /// <summary>
        /// Opens a share sheet on Layer_3 and adds it to panelListAnd; a click on the sheet's root
        /// object closes it through ExitShareInformationPanel. Btnshare1 and Btnshare2 are only
        /// greyed and get no handler here. Btnshare3 shares with mode 1 and Btnshare4 with mode 0.
        /// Each click makes a new sheet, and ShareInformationPanel holds the latest one.
        /// </summary>
        private void OnShareBtnClick(GameObject go)
        {
            ShareInformationPanel =
                Resources.Load("UI/0_CommonModule/SharePanelItem") as
                    GameObject;
            ShareInformationPanel = Instantiate(ShareInformationPanel);
            ShareInformationPanel.transform.SetParent(GameObject.Find("2D_UI/Layer_3").transform);
            UITools.FullParent(ShareInformationPanel);
            ClientStartManager.ClientStartManager.panelListAnd.Add(ShareInformationPanel);
            UGUIEventListener.Get(ShareInformationPanel).onClick = ExitShareInformationPanel;
            ShareInformationPanel.transform.Find("SharePanel/Btnshare1").GetComponent<Image>().color = Color.grey;
            ShareInformationPanel.transform.Find("SharePanel/Btnshare2").GetComponent<Image>().color = Color.grey;
            var wechatFriend = ShareInformationPanel.transform.Find("SharePanel/Btnshare3").gameObject;
            var wechat = ShareInformationPanel.transform.Find("SharePanel/Btnshare4").gameObject;
            UGUIEventListener.Get(wechatFriend).onClick = ShareCompanyInformation;
            UGUIEventListener.Get(wechat).onClick = ShareCompanyInformationWechat;
        }

        /// <summary>
        /// Shares the merchant with mode 0, passing GlobalData.BusinessID and the name and image
        /// from myObject2[0]. It does nothing until InitBusiness has filled myObject2.
        /// </summary>
        private void ShareCompanyInformationWechat(GameObject go)
        {
            Debug.Log("分享面板-分享至微信");
            if (myObject2 == null) return;
            ShareController.Instance.ShareCompanyInformation(
                GlobalData.BusinessID,
                myObject2[0].user_name,
                myObject2[0].user_img,
                0
            );
        }

        /// <summary>
        /// Same as ShareCompanyInformationWechat but passes mode 1; Btnshare3 is bound to it.
        /// </summary>
        private void ShareCompanyInformation(GameObject go)
        {
            Debug.Log("分享面板-分享至微信朋友圈");
            if (myObject2 == null) return;
            ShareController.Instance.ShareCompanyInformation(
                GlobalData.BusinessID,
                myObject2[0].user_name,
                myObject2[0].user_img,
                1
            );
        }

        /// <summary>
        /// Destroys the sheet held in ShareInformationPanel and removes it from panelListAnd. Only
        /// the most recently opened sheet is affected.
        /// </summary>
        private void ExitShareInformationPanel(GameObject go)
        {
            Destroy(ShareInformationPanel);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(ShareInformationPanel);
        }

        /// <summary>
        /// 获取按钮的获取情况，如果已经获取过则显示获得灰色不可点击，同时如果本地有则显示安装按钮
        /// </summary>
        /// <param name="go"></param>
        public void ObtainButtonShowType(GameObject go, string id)
        {
            // For an obtained id, the TogAsset_Obtain toggle is forced on, and both the toggle and
            // its event listener are disabled so it can't be clicked again. btn_apply is shown
            // only when the id is already in the downloaded object pool. An id that is not
            // obtained leaves the toggle exactly as it is.
            var obj = go.transform.Find("TogAsset_Obtain").gameObject;
            if (ResourcesListModuleController.Instance.IsObtain(id))
            {
                obj.GetComponent<Toggle>().isOn = true;
                obj.GetComponent<Toggle>().enabled = false;
                obj.GetComponent<UGUIEventListener>().enabled = false;

                if (ResourcesListModuleController.Instance.ResourcesDownLoadedObjPool.ContainsKey(id))
                {
                    obj.transform.Find("btn_apply").gameObject.SetActive(true);
                }
                else
                {
                    obj.transform.Find("btn_apply").gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Requests the profile of GlobalData.BusinessID. The plain replies "20" and "notFound"
        /// leave myObject2 null and the header untouched. Any other reply is parsed, and its first
        /// entry fills the name and industry texts and the logo, with 150 passed to GetUserLogo.
        /// </summary>
        private void InitBusiness()
        {
            NetWorkManagerModuleController.Instance.WriteData("business_user_id", GlobalData.BusinessID);
            Debug.Log("初始化商家信息：" + GlobalData.BusinessID);
            ACoroutineManager.StartCoroutineTask(
                NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_UserInfo),
                Obj =>
                {
                    var www = Obj as WWW;
                    Debug.Log("初始化商家信息：" + www.text);
                    if (www.text == "20") return;
                    if (www.text == "notFound") return;
                    myObject2 = JsonMapper.ToObject<UserInformation[]>(www.text);
                    Debug.Log(myObject2[0].user_img);
                    Debug.Log(myObject2[0].user_name);
                    BusinessName.GetComponent<Text>().text = myObject2[0].user_name;
                    BusinessIndustry.GetComponent<Text>().text = myObject2[0].industry_name;
                    AssetStoreModuleController.Instance.GetUserLogo(BusinessLogo.GetComponent<RawImage>(),
                        myObject2[0].user_img, 150);
                });
        }

        /// <summary>
        /// Reports the app opening through UserModuleController. An IsFirstOpenApp of "1" runs the
        /// OpenAppCount coroutine, "0" calls ChangeBusinessCount, and any other value reports
        /// nothing. It then fetches the banner list and shows only the first entry's thumbnail,
        /// with 1080 passed to GetCompressedPicture.
        /// </summary>
        private void InitBanner()
        {
            if (GlobalData.IsFirstOpenApp == "1")
                StartCoroutine(UserModuleController.Instance.OpenAppCount());
            else if (GlobalData.IsFirstOpenApp == "0") UserModuleController.Instance.ChangeBusinessCount();
            ACoroutineManager.StartCoroutineTask(
                NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_TobShowBanner),
                obj =>
                {
                    var www = obj as WWW;
                    var jsonText = JsonMapper.ToObject<bannerData[]>(www.text);
                    Debug.Log("收到Banner信息：" + www.text);
                    // An empty banner list leaves the Banner texture unchanged.
                    if (jsonText.Length <= 0) return;
                    var pictureName =
                        UserModuleController.Instance.GetCompressedPicture(jsonText[0].ban_thumbnail, 1080);
                    ACoroutineManager.StartCoroutineTask(
                        NetWorkManagerModuleController.Instance.get_image(Protocol.RPC_C2G_Image + pictureName),
                        textureobj =>
                        {
                            var wwwbytes = textureobj as WWW;
                            Banner.GetComponent<RawImage>().texture = wwwbytes.texture;
                        });
                });
        }

        /// <summary>
        /// Selects the first tab straight away, which loads the first product page, then binds the
        /// first three tab buttons by child index. Each lambda looks up its child again on every
        /// click, so the tab order inside Content must stay fixed.
        /// </summary>
        private void InitClassification()
        {
            ClassificationTableBar =
                AllRoot.transform.Find("TitleCompilation/Scroll View/Viewport/Content").gameObject;

            On_btnClassClick(ClassificationTableBar.transform.GetChild(0).gameObject);
            ClassificationTableBar.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
                On_btnClassClick(ClassificationTableBar.transform.GetChild(0).gameObject));
            ClassificationTableBar.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
                On_btnClassClick(ClassificationTableBar.transform.GetChild(1).gameObject));
            ClassificationTableBar.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
                On_btnClassClick(ClassificationTableBar.transform.GetChild(2).gameObject));
        }

        /// <summary>
        /// 分类点击事件
        /// </summary>
        /// <param name="go"></param>
        public void On_btnClassClick(GameObject go)
        {
            // Clearing isFinish stops Update from counting toward a page request while the tab
            // content switches. It is set again once a batch finishes building.
            isFinish = false;
            Debug.Log("打开分类:" + go.name);
            // Hides the selection dot on every tab, then shows it only on the clicked one.
            for (var i = 0; i < ClassificationTableBar.transform.childCount; i++)
                ClassificationTableBar.transform.GetChild(i).Find("Text/InstructionsDotsCheckedItemBussines")
                    .gameObject.SetActive(false);
            go.transform.Find("Text/InstructionsDotsCheckedItemBussines").gameObject.SetActive(true);
            // Tabs are told apart by object name. Each list is requested only when its container
            // has no children, so returning to a tab keeps the items already built and does not
            // request page 1 again.
            if (go.name == "Btn_TypeLabelBusiness")
            {
                _storeRecommendRoot.SetActive(true);
                _storeRecommendRootNews.SetActive(false);
                _storeRecommendRootInformation.SetActive(false);
                if (_storeRecommendRoot.transform.childCount < 1)
                {
                    NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
                    NetWorkManagerModuleController.Instance.WriteData("business_user_id", GlobalData.BusinessID);
                    NetWorkManagerModuleController.Instance.WriteData("frequency", productFrequency.ToString());
                    ACoroutineManager.StartCoroutineTask(
                        NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_UserProducts),
                        _categoryObj =>
                        {
                            var www = _categoryObj as WWW;
                            Debug.Log("全部产品的數據：" + www.text);
                            // The reply's second character tells an empty array from a list. For
                            // "[]" index 1 is ']', so the empty illustration is added and AllText
                            // is hidden; any other reply is parsed as products.
                            if (www.text[1] != ']')
                                LoadResourcesIntroduce(_storeRecommendRoot, www.text);
                            else
                            {
                                var emptyPanel3 =
                                    Resources.Load("UI/1_AssetStoreModuleBusiness/UserHomePanel/EmptyIllustration3_Item")
                                        as GameObject;
                                emptyPanel3 = Instantiate(emptyPanel3);
                                emptyPanel3.transform.SetParent(_storeRecommendRoot.transform);
                                UITools.StretchBottom(emptyPanel3);
                                AllText.SetActive(false);
                            }

                            // UIBeyondCanvas is added on the first load of the product container
                            // and reset on later loads.
                            if (_storeRecommendRoot.GetComponent<UIBeyondCanvas>() == null)
                                _storeRecommendRoot.AddComponent<UIBeyondCanvas>();
                            else
                                _storeRecommendRoot.GetComponent<UIBeyondCanvas>().ResetState();
                        });
                }
            }
            else if (go.name == "Btn_TypeLabelBusiness2")
            {
                _storeRecommendRoot.SetActive(false);
                _storeRecommendRootNews.SetActive(true);
                _storeRecommendRootInformation.SetActive(false);
                // The news tab follows the same load-once rule. It sends only the merchant id and
                // newsFrequency, without user_id.
                if (_storeRecommendRootNews.transform.childCount < 1)
                {
                    NetWorkManagerModuleController.Instance.WriteData("business_user_id", GlobalData.BusinessID);
                    NetWorkManagerModuleController.Instance.WriteData("frequency", newsFrequency.ToString());
                    ACoroutineManager.StartCoroutineTask(
                        NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_UserNews),
                        Obj =>
                        {
                            var www = Obj as WWW;
                            Debug.Log("全部资讯数据：" + www.text);
                            // Same empty-array test as the product tab, with its own illustration
                            // prefab.
                            if (www.text[1] != ']')
                            {
                                var newsData = JsonMapper.ToObject<NewsData[]>(www.text);
                                LoadNewsIntroduce(_storeRecommendRootNews, newsData);
                            }
                            else
                            {
                                var emptyPanel4 =
                                    Resources.Load("UI/1_AssetStoreModuleBusiness/UserHomePanel/EmptyIllustration4_Item")
                                        as GameObject;
                                emptyPanel4 = Instantiate(emptyPanel4);
                                emptyPanel4.transform.SetParent(_storeRecommendRootNews.transform);
                                UITools.StretchBottom(emptyPanel4);
                                AllText.SetActive(false);
                            }
                        });
                }
            }
            else if (go.name == "Btn_TypeLabelBusiness3")
            {
                _storeRecommendRoot.SetActive(false);
                _storeRecommendRootNews.SetActive(false);
                _storeRecommendRootInformation.SetActive(true);
                AllText.SetActive(false);
                // The information tab is built from the profile already in myObject2, with no
                // request. If the profile reply has not arrived yet, nothing is built, and a later
                // click builds it because the container is still empty.
                if (_storeRecommendRootInformation.transform.childCount < 1 && myObject2 != null)
                    LoadUserInformation(_storeRecommendRootInformation.transform, this.myObject2);
            }
        }

        /// <summary>
        /// 加载资源介绍
        /// </summary>
        public void LoadResourcesIntroduce(GameObject parent, string str)
        {
            // A trailing BlankItem from the previous page is destroyed first, so new products
            // continue the list after the real items.
            if (parent.transform.childCount > 0 &&
                parent.transform.GetChild(parent.transform.childCount - 1).name.Contains("BlankItem"))
                Destroy(parent.transform.GetChild(parent.transform.childCount - 1).gameObject);
            var jsonText = JsonMapper.ToObject<productData[]>(str);
            Debug.Log("分类长度" + jsonText.Length);
            // Each item is named with its pid. BusinessItem4 finds items by that name, and
            // OnGetItem reads it from the toggle's parent.
            for (var i = 0; i < jsonText.Length; i++)
            {
                var gbj = Resources.Load("UI/0_CommonModule/ModelContentItem4") as GameObject;
                gbj = Instantiate(gbj);
                gbj.name = jsonText[i].pid.ToString();
                if (parent != null)
                {
                    gbj.transform.SetParent(parent.transform);
                    UITools.StretchBottom(gbj);
                }

                // Product names pass through DealName with 9 as its second argument before
                // display.
                gbj.transform.Find("Text").GetComponent<Text>().text =
                    AssetStoreModuleControllerBusiness.Instance.DealName(jsonText[i].p_name, 9);
                gbj.transform.Find("1_UserNameBG/UserName").GetComponent<Text>().text = jsonText[i].user_name;
                gbj.transform.Find("LabelReading/ReadingVolume/Text").GetComponent<Text>().text =
                    jsonText[i].p_views;
                // Logos and product pictures come from the local picture cache when it has them
                // and are otherwise downloaded. Logos use 58 and product pictures 482 for both the
                // local load and the download request.
                if (LoadedPicturesData.Instance.HasLoadedPicture(jsonText[i].user_img))
                {
                    gbj.transform.Find("LOGO/RawImage").GetComponent<RawImage>().texture =
                        LoadedPicturesData.Instance.LoadTextureFromLocal(jsonText[i].user_img, 58, 58);
                }
                else
                    AssetStoreModuleController.Instance.GetUserLogo(
                        gbj.transform.Find("LOGO/RawImage").GetComponent<RawImage>(), jsonText[i].user_img, 58);

                gbj.transform.Find("LabelReading/Btn_TypeLabel/Text").GetComponent<Text>().text =
                    jsonText[i].industry_name;

                if (LoadedPicturesData.Instance.HasLoadedPicture(jsonText[i].p_pic))
                {
                    gbj.transform.Find("RawImage").GetComponent<RawImage>().texture =
                        LoadedPicturesData.Instance.LoadTextureFromLocal(jsonText[i].p_pic, 482, 482);
                }
                else
                {
                    var pictureName =
                        UserModuleController.Instance.GetCompressedPicture(jsonText[i].p_pic, 482);
                    ACoroutineManager.StartCoroutineTask(
                        NetWorkManagerModuleController.Instance.get_image(
                            Protocol.RPC_C2G_Products + pictureName),
                        textureobj =>
                        {
                            var www = textureobj as WWW;
                            // The item may be gone by the time the image arrives, so RawImage is
                            // looked up again, and the texture is applied and saved only if it
                            // still exists.
                            if (gbj.transform.Find("RawImage"))
                            {
                                gbj.transform.Find("RawImage").GetComponent<RawImage>().texture = www.texture;
                                LoadedPicturesData.Instance.SaveToLocal(pictureName, www.texture);
                            }
                        });
                }

                // Listeners are cleared before the click handler is added, so each click opens the
                // product once through AssetStoreModuleController.
                var btn = gbj.GetComponent<Button>();
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() =>
                {
                    AssetStoreModuleController.Instance.OnProductContentItemClick(gbj.gameObject);
                });

                // Only the last item of a non-empty batch marks the page finished, records
                // lastProduct and raises productFrequency. An empty array builds nothing and
                // changes none of these, so Update stops asking for product pages.
                if (i == jsonText.Length - 1)
                {
                    isFinish = true;
                    lastProduct = gbj.GetComponent<Image>();
                    productFrequency++;
                }
            }

            // An odd child count gets a BlankItem appended to make it even, and lastProduct is
            // cleared, which ends product paging. For example, 7 products give 7 children, a blank
            // makes 8, and Update sends no more product requests. With 8 products no blank is
            // added and the next page follows.
            if (parent.transform.childCount % 2 == 1)
            {
                var gbj = Resources.Load("UI/0_CommonModule/BlankItem") as GameObject;
                gbj = Instantiate(gbj);
                if (parent != null)
                {
                    gbj.transform.SetParent(parent.transform);
                    UITools.StretchBottom(gbj);
                }

                lastProduct = null;
            }

            // AllText is shown again after items are added, because the empty-reply branches hide
            // it.
            if (!AllText.activeInHierarchy)
            {
                AllText.SetActive(true);
            }
        }

        /// <summary>
        /// Reselects the first tab. This returns to the product list without fetching it again if
        /// it already has items.
        /// </summary>
        private void InformationBack(GameObject go)
        {
            On_btnClassClick(ClassificationTableBar.transform.GetChild(0)
                .gameObject);
        }

        /// <summary>
        /// Refreshes the obtain toggle of the product item named id, if it exists under the product
        /// container. A downloaded object shows btn_apply and leaves the toggle alone. Otherwise
        /// btn_apply is hidden, and the toggle is locked on when id is in
        /// ResourcesDownLoadedDataList, or unlocked and turned off when it is not.
        /// </summary>
        private void BusinessItem4(string id)
        {
            if (_storeRecommendRoot != null && _storeRecommendRoot.transform.Find(id) != null)
            {
                if (ResourcesListModuleController.Instance.ResourcesDownLoadedObjPool.ContainsKey(id))
                    _storeRecommendRoot.transform.Find(id + "/TogAsset_Obtain/btn_apply").gameObject.SetActive(true);
                else
                {
                    _storeRecommendRoot.transform.Find(id + "/TogAsset_Obtain/btn_apply").gameObject.SetActive(false);
                    var obj = _storeRecommendRoot.transform.Find(id + "/TogAsset_Obtain").gameObject;
                    if (ResourcesListModuleController.Instance.ResourcesDownLoadedDataList.ContainsKey(id))
                    {
                        obj.GetComponent<Toggle>().isOn = true;
                        obj.GetComponent<Toggle>().enabled = false;
                        obj.GetComponent<UGUIEventListener>().enabled = false;
                    }
                    else
                    {
                        obj.GetComponent<Toggle>().isOn = false;
                        obj.GetComponent<Toggle>().enabled = true;
                        obj.GetComponent<UGUIEventListener>().enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// 点击每个子项需要下载的时候调用
        /// </summary>
        /// <param name="go"></param>
        private void OnGetItem(GameObject go)
        {
            // go is the obtain toggle, and its parent's name is the product pid. A download is
            // queued only when AssetPanel has no child with that pid. The toggle and its listener
            // are disabled at once, so repeat clicks can't queue it again while the request is
            // pending.
            if (ResourcesListModuleController.Instance.AssetPanel.transform.Find(go.transform.parent.name) == null)
            {
                go.GetComponent<UGUIEventListener>().enabled = false;
                go.GetComponent<Toggle>().enabled = false;
                NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
                NetWorkManagerModuleController.Instance.WriteData("pid", go.transform.parent.name);
                NetWorkManagerModuleController.Instance.WriteData("platform", GlobalData.Platform);
                ACoroutineManager.StartCoroutineTask(
                    NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_ProductDetailsNew),
                    Obj =>
                    {
                        var www = Obj as WWW;
                        Debug.Log("RPC_C2G_ProductDetails:" + www.text);
                        // On an "error" reply the method returns, and the toggle stays disabled.
                        if (www.text == "error") return;
                        var jsonInfo = JsonMapper.ToObject<categoryData[]>(www.text);
                        // Scale and rotation from the reply are registered for the pid before the
                        // download is queued.
                        RescourcesDetailModuleController.InitSizeAngle(jsonInfo[0].pid, jsonInfo[0].p_scale, jsonInfo[0].p_rotation);
                        string url;
                        // GlobalData.Platform picks the address and size: "ios", "and" and "pc"
                        // each pass their own field pair to DownListAdd, along with the item's
                        // RawImage texture, the pid and p_pic. Any other platform queues nothing.
                        if (GlobalData.Platform == "ios")
                        {
                            url = jsonInfo[0].iosAddr;
                            ResourcesListModuleController.Instance.DownListAdd(jsonInfo[0].iosAddr,
                                jsonInfo[0].iosSize,
                                go.transform.parent.Find("RawImage").GetComponent<RawImage>().texture, jsonInfo[0].pid,
                                null, jsonInfo[0].p_pic);
                        }

                        if (GlobalData.Platform == "and")
                        {
                            url = jsonInfo[0].andAddr;
                            ResourcesListModuleController.Instance.DownListAdd(jsonInfo[0].andAddr,
                                jsonInfo[0].andSize,
                                go.transform.parent.Find("RawImage").GetComponent<RawImage>().texture, jsonInfo[0].pid,
                                null, jsonInfo[0].p_pic);
                        }

                        if (GlobalData.Platform == "pc")
                        {
                            url = jsonInfo[0].winAddr;
                            ResourcesListModuleController.Instance.DownListAdd(jsonInfo[0].winAddr,
                                jsonInfo[0].winSize,
                                go.transform.parent.Find("RawImage").GetComponent<RawImage>().texture, jsonInfo[0].pid,
                                null, jsonInfo[0].p_pic);
                        }
                    });
            }
        }

        /// <summary>
        /// 点击资源详情
        /// </summary>
        /// <param name="go"></param>
        public void OnContentItemClick(GameObject go)
        {
            Debug.Log("点击资源详情:" + go.transform.name);
            // Item names come in two forms. "product_id|42" splits on '|' into "product_id" and
            // "42", and "42" is sent as pid. Any other name is used whole as the pid, and that
            // branch also passes the item's SceneBG/ModeBG/RawImage texture to the detail view. In
            // both forms a "20" reply opens nothing.
            if (go.name.Split('|')[0] == "product_id")
            {
                Debug.Log(go.name.Split('|')[0] + ":" + go.name.Split('|')[1] + ":" + GlobalData.Platform);
                NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
                NetWorkManagerModuleController.Instance.WriteData("pid", go.name.Split('|')[1]);
                NetWorkManagerModuleController.Instance.WriteData("platform", GlobalData.Platform);
                ACoroutineManager.StartCoroutineTask(
                    NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_ProductDetailsNew),
                    Obj =>
                    {
                        var www = Obj as WWW;
                        Debug.Log("RPC_C2G_ProductDetails:" + www.text);
                        if (www.text == "20") return;
                        RescourcesDetailModuleController.Instance.Show(true, www.text);
                        RescourcesDetailModuleController.Instance.pid = go.name.Split('|')[1];
                        Debug.Log("RescourcesDetailModuleController.Instance.ResourcesID:" + go.name.Split('|')[1]);
                    });
            }
            else
            {
                NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
                NetWorkManagerModuleController.Instance.WriteData("pid", go.name);
                NetWorkManagerModuleController.Instance.WriteData("platform", GlobalData.Platform);
                ACoroutineManager.StartCoroutineTask(
                    NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_ProductDetailsNew),
                    Obj =>
                    {
                        var www = Obj as WWW;
                        Debug.Log("RPC_C2G_ProductDetails:" + www.text);
                        if (www.text == "20") return;
                        RescourcesDetailModuleController.Instance.Show(true, www.text,
                            go.transform.Find("SceneBG/ModeBG/RawImage").GetComponent<RawImage>().texture);
                        RescourcesDetailModuleController.Instance.pid = go.name;
                        Debug.Log("RescourcesDetailModuleController.Instance.ResourcesID:" + go.name);
                    });
            }
        }

        /// <summary>
        /// Runs every frame once the panel exists. It swaps the top bars as the content scrolls and
        /// drives the timed paging of the product and news lists.
        /// </summary>
        private void Update()
        {
            if (_storePanel != null)
            {
                // Above anchored y 402, TopBar is hidden and TopBar2 shown; below it, the reverse.
                // At exactly 402 nothing changes, and each swap runs only while the bar being
                // hidden is still active.
                if (AllRoot.anchoredPosition.y > 402)
                {
                    if (Btn_search1.transform.parent.gameObject.activeInHierarchy)
                    {
                        Btn_search1.transform.parent.gameObject.SetActive(false);
                        Btn_search2.transform.parent.gameObject.SetActive(true);
                    }
                }
                else if (AllRoot.anchoredPosition.y < 402)
                {
                    if (Btn_search2.transform.parent.gameObject.activeInHierarchy)
                    {
                        Btn_search1.transform.parent.gameObject.SetActive(true);
                        Btn_search2.transform.parent.gameObject.SetActive(false);
                    }
                }

                // timer grows only while isFinish is true, so a page request fires no sooner than
                // just over one second after a batch finished building.
                if (isFinish)
                {
                    timer += Time.deltaTime;
                }

                // Product paging needs lastProduct to be present with its Image enabled. Both
                // timer and isFinish are reset before the request, so one finished batch starts
                // only one request.
                if (timer > 1 && lastProduct != null && lastProduct.enabled)
                {
                    timer = 0;
                    isFinish = false;
                    //批量加载
                    NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
                    NetWorkManagerModuleController.Instance.WriteData("business_user_id", GlobalData.BusinessID);
                    NetWorkManagerModuleController.Instance.WriteData("frequency", productFrequency.ToString());
                    ACoroutineManager.StartCoroutineTask(
                        NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_UserProducts),
                        _categoryObj =>
                        {
                            var www = _categoryObj as WWW;
                            Debug.Log(productFrequency + "次，全部产品的數據：" + www.text);
                            // Unlike the first load, a later page is passed on whenever the text
                            // is non-empty. A "[]" reply therefore reaches LoadResourcesIntroduce
                            // and builds nothing.
                            if (!string.IsNullOrEmpty(www.text))
                            {
                                LoadResourcesIntroduce(_storeRecommendRoot, www.text);
                            }

                            if (_storeRecommendRoot.GetComponent<UIBeyondCanvas>() == null)
                                _storeRecommendRoot.AddComponent<UIBeyondCanvas>();
                            else
                                _storeRecommendRoot.GetComponent<UIBeyondCanvas>().ResetState();
                        });
                }

                // News paging uses the same shared timer. If the product block above fired this
                // frame, timer is already 0 and this block waits.
                if (timer > 1 && lastNews != null && lastNews.activeInHierarchy)
                {
                    timer = 0;
                    isFinish = false;
                    NetWorkManagerModuleController.Instance.WriteData("business_user_id", GlobalData.BusinessID);
                    NetWorkManagerModuleController.Instance.WriteData("frequency", newsFrequency.ToString());
                    ACoroutineManager.StartCoroutineTask(
                        NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_UserNews),
                        Obj =>
                        {
                            var www = Obj as WWW;
                            Debug.Log(newsFrequency + "次，全部资讯的數據：" + www.text);
                            // A reply of "null" is skipped. Nothing then raises newsFrequency or
                            // sets isFinish, so news paging stops.
                            if (www.text != "null")
                            {
                                var newsData = JsonMapper.ToObject<NewsData[]>(www.text);
                                LoadNewsIntroduce(_storeRecommendRootNews, newsData);
                            }
                        });
                }
            }
        }

        /// <summary>
        /// Builds one news item per entry and appends each in order under parent. Inside this
        /// method the parameter myObject2 hides the field of the same name, so it refers to the
        /// news array, not the merchant profile.
        /// </summary>
        public void LoadNewsIntroduce(GameObject parent, NewsData[] myObject2)
        {
            Debug.Log("第" + newsFrequency + "次获取的资讯长度：" + myObject2.Length);
            for (var i = 0; i < myObject2.Length; i++)
            {
                var gbj = Resources.Load("UI/0_CommonModuleBusiness/InformationItem_Business") as GameObject;
                gbj = Instantiate(gbj);
                // Items are named by nid, which OnNewsContentItemClick later sends as the news id.
                gbj.name = myObject2[i].nid;
                if (parent != null)
                {
                    gbj.transform.SetParent(parent.transform);
                    gbj.transform.SetAsLastSibling();
                    UITools.StretchBottom(gbj);
                }

                gbj.transform.Find("TimeReading/Text_Time").GetComponent<Text>().text =
                    myObject2[i].n_introduce_time;
                gbj.transform.Find("Title").GetComponent<Text>().text =
                    AssetStoreModuleController.Instance.DealTitleName(myObject2[i].n_title);
                gbj.transform.Find("TimeReading/ReadingVolume/Text").GetComponent<Text>().text =
                    myObject2[i].n_views;
                // n_type values "0" and "1" each set one of two label texts, and any other value
                // keeps the prefab's label.
                if (myObject2[i].n_type == "0")
                    gbj.transform.Find("TimeReading/Label/Text").GetComponent<Text>().text = "文章";
                else if (myObject2[i].n_type == "1")
                    gbj.transform.Find("TimeReading/Label/Text").GetComponent<Text>().text = "视频";
                // Covers load from the local cache at 1000 by 562. Otherwise they are downloaded
                // with 1000 passed to GetCompressedPicture and saved under that compressed name.
                if (LoadedPicturesData.Instance.HasLoadedPicture(myObject2[i].n_cover))
                {
                    gbj.transform.Find("RawImage").GetComponent<RawImage>().texture =
                        LoadedPicturesData.Instance.LoadTextureFromLocal(myObject2[i].n_cover, 1000, 562);
                }
                else
                {
                    var pictureName =
                        UserModuleController.Instance.GetCompressedPicture(myObject2[i].n_cover, 1000);
                    ACoroutineManager.StartCoroutineTask(
                        NetWorkManagerModuleController.Instance.get_image(Protocol.RPC_C2G_NewsPics + pictureName),
                        textureobj =>
                        {
                            var wwwbytes = textureobj as WWW;
                            gbj.transform.Find("RawImage").GetComponent<RawImage>().texture = wwwbytes.texture;
                            LoadedPicturesData.Instance.SaveToLocal(pictureName, wwwbytes.texture);
                        });
                }

                var btn = gbj.GetComponent<Button>();
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() => { OnNewsContentItemClick(gbj.gameObject); });
                // The last item of a non-empty batch sets isFinish, takes its own first child as
                // lastNews and raises newsFrequency. An empty array changes none of them.
                if (i == myObject2.Length - 1)
                {
                    isFinish = true;
                    lastNews = gbj.transform.GetChild(0).gameObject;
                    newsFrequency++;
                }
            }

            if (!AllText.activeInHierarchy)
                AllText.SetActive(true);
        }

        /// <summary>
        /// Opens a news detail. The clicked button is disabled and kept in IntoNewBtn, with its
        /// view-count Text in IntoNewText. DealAssetNew is subscribed to FinishGetInformationData
        /// before the request starts, so it is in place when the data arrives.
        /// </summary>
        public void OnNewsContentItemClick(GameObject go)
        {
            Debug.Log("点击用户资讯详情, ID:" + go.name);
            IntoNewBtn = go.GetComponent<Button>();
            IntoNewBtn.enabled = false;
            IntoNewText = go.transform.Find("TimeReading/ReadingVolume/Text").GetComponent<Text>();
            InformationDetailModuleController.Instance.FinishGetInformationData += DealAssetNew;
            InformationDetailModuleController.Instance.GetInformationDetailData(go.transform.name);
        }

        /// <summary>
        /// Re-enables the stored button and writes the count it receives into the stored view-count
        /// Text. It then unsubscribes itself, so later detail loads do not touch this item.
        /// </summary>
        private void DealAssetNew(string count)
        {
            IntoNewBtn.enabled = true;
            IntoNewText.text = count;
            InformationDetailModuleController.Instance.FinishGetInformationData -= DealAssetNew;
        }

        /// <summary>
        /// Builds the profile tab from myObject[0] as up to four cards under parent, in this order:
        /// basic information, introduction, contact details and personal links. Every card except
        /// the introduction is a titled container that gets one Title1 row per non-empty field.
        /// Such a card left with only its title, a childCount of 1 or less, is destroyed.
        /// </summary>
        public void LoadUserInformation(Transform parent, UserInformation[] myObject)
        {
            var gbj = Resources.Load("UI/0_CommonModuleBusiness/UserInformationItem_Business") as GameObject;
            gbj = Instantiate(gbj);
            if (parent != null)
            {
                gbj.transform.SetParent(parent);
                UITools.StretchBottom(gbj);
            }

            gbj.transform.Find("Title/Text").GetComponent<Text>().text = "基本信息";
            if (!string.IsNullOrEmpty(myObject[0].user_name))
            {
                var userName = Resources.Load("UI/0_CommonModuleBusiness/Title1") as GameObject;
                userName = Instantiate(userName);
                userName.transform.SetParent(gbj.transform);
                UITools.StretchBottom(userName);
                userName.transform.Find("Text_1").GetComponent<Text>().text = "用户名";
                userName.transform.Find("Text_2").GetComponent<Text>().text = myObject[0].user_name;
            }

            // Location shows when either province or city is set. The two are joined with no
            // separator, so a missing part is simply left out.
            if (!string.IsNullOrEmpty(myObject[0].user_province) || !string.IsNullOrEmpty(myObject[0].user_city))
            {
                var userLocal = Resources.Load("UI/0_CommonModuleBusiness/Title1") as GameObject;
                userLocal = Instantiate(userLocal);
                userLocal.transform.SetParent(gbj.transform);
                UITools.StretchBottom(userLocal);
                userLocal.transform.Find("Text_1").GetComponent<Text>().text = "所在地";
                userLocal.transform.Find("Text_2").GetComponent<Text>().text =
                    myObject[0].user_province + myObject[0].user_city;
            }

            if (!string.IsNullOrEmpty(myObject[0].industry_name))
            {
                var userIndustry = Resources.Load("UI/0_CommonModuleBusiness/Title1") as GameObject;
                userIndustry = Instantiate(userIndustry);
                userIndustry.transform.SetParent(gbj.transform);
                UITools.StretchBottom(userIndustry);
                userIndustry.transform.Find("Text_1").GetComponent<Text>().text = "行业";
                userIndustry.transform.Find("Text_2").GetComponent<Text>().text = myObject[0].industry_name;
            }

            if (!string.IsNullOrEmpty(myObject[0].user_register_time))
            {
                var userIndustry = Resources.Load("UI/0_CommonModuleBusiness/Title1") as GameObject;
                userIndustry = Instantiate(userIndustry);
                userIndustry.transform.SetParent(gbj.transform);
                UITools.StretchBottom(userIndustry);
                userIndustry.transform.Find("Text_1").GetComponent<Text>().text = "注册时间";
                userIndustry.transform.Find("Text_2").GetComponent<Text>().text = myObject[0].user_register_time;
            }

            // For example, a profile with only user_name set leaves this card with its title plus
            // one row, 2 children, so it is kept. With none of the four fields it holds only the
            // title and is removed.
            if (gbj.transform.childCount <= 1)
                Destroy(gbj);

            // The introduction card exists only when user_intro is non-empty, and HTML-escaped
            // &quot; sequences become double quotes before display.
            if (!string.IsNullOrEmpty(myObject[0].user_intro))
            {
                var userIntro = Resources.Load("UI/0_CommonModuleBusiness/UserInformationItem_Business2") as GameObject;
                userIntro = Instantiate(userIntro);
                if (parent != null)
                {
                    userIntro.transform.SetParent(parent);
                    UITools.StretchBottom(userIntro);
                }

                userIntro.transform.Find("Text2").GetComponent<Text>().text =
                    myObject[0].user_intro.Replace("&quot;", "\"");
            }

            var userIntroduce = Resources.Load("UI/0_CommonModuleBusiness/UserInformationItem_Business") as GameObject;
            userIntroduce = Instantiate(userIntroduce);
            if (parent != null)
            {
                userIntroduce.transform.SetParent(parent);
                UITools.StretchBottom(userIntroduce);
            }

            userIntroduce.transform.Find("Title/Text").GetComponent<Text>().text = "联系方式";
            if (!string.IsNullOrEmpty(myObject[0].user_contacts))
            {
                var userIndustry = Resources.Load("UI/0_CommonModuleBusiness/Title1") as GameObject;
                userIndustry = Instantiate(userIndustry);
                userIndustry.transform.SetParent(userIntroduce.transform);
                UITools.StretchBottom(userIndustry);
                userIndustry.transform.Find("Text_1").GetComponent<Text>().text = "联系人";
                userIndustry.transform.Find("Text_2").GetComponent<Text>().text = myObject[0].user_contacts;
            }

            if (!string.IsNullOrEmpty(myObject[0].user_qq))
            {
                var userIndustry = Resources.Load("UI/0_CommonModuleBusiness/Title1") as GameObject;
                userIndustry = Instantiate(userIndustry);
                userIndustry.transform.SetParent(userIntroduce.transform);
                UITools.StretchBottom(userIndustry);
                userIndustry.transform.Find("Text_1").GetComponent<Text>().text = "QQ";
                userIndustry.transform.Find("Text_2").GetComponent<Text>().text = myObject[0].user_qq;
            }

            if (!string.IsNullOrEmpty(myObject[0].user_wechat))
            {
                var userIndustry = Resources.Load("UI/0_CommonModuleBusiness/Title1") as GameObject;
                userIndustry = Instantiate(userIndustry);
                userIndustry.transform.SetParent(userIntroduce.transform);
                UITools.StretchBottom(userIndustry);
                userIndustry.transform.Find("Text_1").GetComponent<Text>().text = "微信";
                userIndustry.transform.Find("Text_2").GetComponent<Text>().text = myObject[0].user_wechat;
            }

            if (!string.IsNullOrEmpty(myObject[0].user_contact_num))
            {
                var userIndustry = Resources.Load("UI/0_CommonModuleBusiness/Title1") as GameObject;
                userIndustry = Instantiate(userIndustry);
                userIndustry.transform.SetParent(userIntroduce.transform);
                UITools.StretchBottom(userIndustry);
                userIndustry.transform.Find("Text_1").GetComponent<Text>().text = "手机";
                userIndustry.transform.Find("Text_2").GetComponent<Text>().text = myObject[0].user_contact_num;
            }

            if (!string.IsNullOrEmpty(myObject[0].user_email))
            {
                var userIndustry = Resources.Load("UI/0_CommonModuleBusiness/Title1") as GameObject;
                userIndustry = Instantiate(userIndustry);
                userIndustry.transform.SetParent(userIntroduce.transform);
                UITools.StretchBottom(userIndustry);
                userIndustry.transform.Find("Text_1").GetComponent<Text>().text = "邮箱";
                userIndustry.transform.Find("Text_2").GetComponent<Text>().text = myObject[0].user_email;
            }

            // The contact card is removed when none of user_contacts, user_qq, user_wechat,
            // user_contact_num or user_email added a row.
            if (userIntroduce.transform.childCount <= 1)
                Destroy(userIntroduce);
            var contactToWay = Resources.Load("UI/0_CommonModuleBusiness/UserInformationItem_Business") as GameObject;
            contactToWay = Instantiate(contactToWay);
            if (parent != null)
            {
                contactToWay.transform.SetParent(parent);
                UITools.StretchBottom(contactToWay);
            }

            contactToWay.transform.Find("Title/Text").GetComponent<Text>().text = "个人链接";
            if (!string.IsNullOrEmpty(myObject[0].user_url))
            {
                var userIndustry = Resources.Load("UI/0_CommonModuleBusiness/Title1") as GameObject;
                userIndustry = Instantiate(userIndustry);
                userIndustry.transform.SetParent(contactToWay.transform);
                UITools.StretchBottom(userIndustry);
                userIndustry.transform.Find("Text_1").GetComponent<Text>().text = "用户主页";
                userIndustry.transform.Find("Text_2").GetComponent<Text>().text = myObject[0].user_url;
            }

            if (!string.IsNullOrEmpty(myObject[0].user_weibo_url))
            {
                var userIndustry = Resources.Load("UI/0_CommonModuleBusiness/Title1") as GameObject;
                userIndustry = Instantiate(userIndustry);
                userIndustry.transform.SetParent(contactToWay.transform);
                UITools.StretchBottom(userIndustry);
                userIndustry.transform.Find("Text_1").GetComponent<Text>().text = "微博";
                userIndustry.transform.Find("Text_2").GetComponent<Text>().text = myObject[0].user_weibo_url;
            }

            // The links card is kept only when user_url or user_weibo_url added a row.
            if (contactToWay.transform.childCount <= 1)
                Destroy(contactToWay);
        }
    }
}
