/*
 * Builds and drives the platform asset store UI. Panels are instantiated from Resources the first
 * time they are needed, and each network request runs through ACoroutineManager; its callback
 * parses the LitJson response and fills prefab items. Each request stages its fields with
 * WriteData just before the matching WriteSend. Opened panels are pushed onto
 * ClientStartManager.panelListAnd so the back key can close them, and they are removed when
 * closed. Search history lives as item names under SearchHistoryRoot; it is loaded from
 * PlayerPrefs in InitSearch and saved in OnApplicationQuit. Detail, banner and compilation views
 * are delegated to AssetStoreModuleControllerBusiness.
 */
using Assets.Script.Core.Common;
using Assets.Script.Modules.RescourcesDetailModule;
using Assets.Script.Modules.RescourcesListModule;
using Assets.Script.Modules.UserModule;
using Assets.Script.NetWorkManagerModule;
using LitJson;
using System.Collections;
using UGUIEventModule;
using UnityEngine;
using UnityEngine.UI;
using WTFramework;
using Debug = Assets.Script.Core.Helper.Debug;

namespace Assets.Script.Modules.AssetStoreModule
{
    /// <summary>
    /// 平台资源商店（GlobalData.BusinessID 为 "0" 时显示）
    /// </summary>
    public class AssetStoreModuleController : WTMonoSingleton<AssetStoreModuleController>
    {
        //商店面板
        public GameObject _storePanel;
        //搜索框按钮
        public GameObject _btnSearchField;
        //分类面板
        public GameObject _classPanel;

        /// Search面板
        public GameObject _searchModule;
        /// <summary>
        /// These search references are filled by InitSearch, so they stay null until the search
        /// panel is first opened.
        /// </summary>
        public GameObject SearchExecutionPanel;
        public GameObject SearchContentSuccessPanel;
        public GameObject SearchContentFailurePanel;
        public GameObject SearchContentFailPanelRecommend;
        public GameObject SearchContentSuccessPanelRoot;
        public GameObject SearchHistoryRoot;
        public GameObject Btn_CleanHistory;
        public InputField InputSearchField;

        /// 合集展示详情（与商家商店共用）
        public GameObject CompilationDetailsPanel
        {
            // Nothing is stored here; both compilation properties read the business store's
            // instances on each access.
            get { return AssetStoreModuleControllerBusiness.Instance.CompilationDetailsPanel; }
        }
        public GameObject CompilationRecommend
        {
            get { return AssetStoreModuleControllerBusiness.Instance.CompilationRecommend; }
        }

        /// <summary>
        /// 控制module显示状态，第一次显示时创建商店面板
        /// </summary>
        public void ShowModule(bool isShow)
        {
            // Hiding before the store was ever built returns without creating it; the first show
            // builds it.
            if (_storePanel == null)
            {
                if (!isShow)
                    return;
                InitStorePanel();
            }
            _storePanel.SetActive(isShow);
            // The list accepts duplicates and Remove drops only the first match, so each show
            // should be paired with one hide.
            if (isShow)
                ClientStartManager.ClientStartManager.panelListAnd.Add(_storePanel);
            else
                ClientStartManager.ClientStartManager.panelListAnd.Remove(_storePanel);
        }

        private void InitStorePanel()
        {
            _storePanel = Instantiate(Resources.Load("UI/1_AssetStoreModule/StorePanel") as GameObject);
            _storePanel.name = "StorePanel";
            _storePanel.transform.SetParent(GameObject.Find("2D_UI/Layer_1").transform);
            UITools.FullParent(_storePanel);
            // ShowOcclusion only activates the Recommend2 object.
            ClientStartManager.ClientStartManager.ShowOcclusion(_storePanel.transform.Find("ScrollAll/Viewport/Content/Recommend2").gameObject);//开启门帘效果

            _btnSearchField = _storePanel.transform.Find("ScrollAll/Viewport/Content/ScrollBanner/TopBar/SearchBar/Btn_SearchField").gameObject;
            UGUIEventListener.Get(_btnSearchField).onClick = OnSearchClick;

            // The three requests run concurrently and their callbacks may finish in any order;
            // each callback looks up its own container, so the order does not matter.
            InitBanner();
            InitClassification();
            InitRecommend(_storePanel.transform.Find("ScrollAll/Viewport/Content/Recommend").gameObject);

            //分享链接打开的资源
            if (!string.IsNullOrEmpty(GlobalData.Message) && GlobalData.Message.Split('=')[0] == "ResourcesID")
            {
                // For example, Message "ResourcesID=123" splits into "ResourcesID" and "123", and
                // 123 opens as a resource detail; clearing Message keeps the link from opening
                // again.
                AssetStoreModuleControllerBusiness.Instance.OnContentItemClick(GlobalData.Message.Split('=')[1], null);
                GlobalData.Message = string.Empty;
            }
        }

        /// <summary>
        /// 初始化Banner，点击打开资源详情或合集详情
        /// </summary>
        private void InitBanner()
        {
            // The response is a JSON array of banners, and each entry becomes one BannerItem under
            // the banner scroll content.
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_ShowBanner), (obj) =>
            {
                WWW www = obj as WWW;
                Debug.Log("收到Banner信息：" + www.text);
                Transform bannerRoot = _storePanel.transform.Find("ScrollAll/Viewport/Content/ScrollBanner/Viewport/Content");
                foreach (bannerData banner in JsonMapper.ToObject<bannerData[]>(www.text))
                {
                    GameObject item = Instantiate(Resources.Load("UI/1_AssetStoreModule/BannerItem") as GameObject);
                    if (banner.product_id != null)
                        item.name = "product_id" + "|" + banner.product_id;
                    // When both ids are present, ban_gid wins because it is assigned last; for
                    // example, only product_id "12" gives the name "product_id|12". The name is
                    // what OnBannerItemClick gets through the item.
                    if (banner.ban_gid != null)
                        item.name = "ban_gid" + "|" + banner.ban_gid;
                    item.transform.SetParent(bannerRoot);
                    UITools.StretchBottom(item);
                    RawImage rawImage = item.transform.Find("RawImage").GetComponent<RawImage>();
                    // rawImage and item are declared inside the loop, so each lambda captures its
                    // own banner's objects.
                    ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.get_image(Protocol.RPC_C2G_Image + banner.ban_thumbnail), (textureobj) =>
                    {
                        rawImage.texture = (textureobj as WWW).texture;
                    });
                    item.GetComponent<Button>().onClick.AddListener(() => { AssetStoreModuleControllerBusiness.Instance.OnBannerItemClick(item); });
                }
            });
        }

        /// <summary>
        /// 初始化分类（行业）
        /// </summary>
        private void InitClassification()
        {
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_ShowIndustry), (obj) =>
            {
                WWW www = obj as WWW;
                Debug.Log("初始化行业分类：" + www.text);
                Transform tableBar = _storePanel.transform.Find("ScrollAll/Viewport/Content/TitleCompilation/Scroll View/Viewport/Content");
                foreach (Industries industry in JsonMapper.ToObject<Industries[]>(www.text))
                {
                    GameObject label = Instantiate(Resources.Load("UI/0_CommonModule/Btn_TypeLabel") as GameObject);
                    // The label's name carries the industry id; OnClassClick sends it back to the
                    // server as industry_id.
                    label.name = industry.industry_id;
                    label.transform.SetParent(tableBar);
                    UITools.StretchBottom(label);
                    label.transform.Find("Text").GetComponent<Text>().text = industry.industry_name;
                    UGUIEventListener.Get(label).onClick = OnClassClick;
                }
            });
        }

        /// <summary>
        /// 打开一个分类的资源面板
        /// </summary>
        private void OnClassClick(GameObject go)
        {
            // Each click builds a new ClassPanel and overwrites _classPanel, so OnExitClass
            // destroys only the most recent one.
            _classPanel = Instantiate(Resources.Load("UI/1_AssetStoreModule/ClassPanel") as GameObject);
            _classPanel.name = "ClassPanel";
            _classPanel.transform.SetParent(GameObject.Find("2D_UI/Layer_2").transform);
            _classPanel.transform.SetAsLastSibling();
            UITools.FullParent(_classPanel);
            ClientStartManager.ClientStartManager.panelListAnd.Add(_classPanel);
            // The panel title is copied from the clicked label's text.
            _classPanel.transform.Find("TopBar/TopBar/Text").GetComponent<Text>().text = go.transform.Find("Text").GetComponent<Text>().text;
            UGUIEventListener.Get(_classPanel.transform.Find("TopBar/TopBar/Btn_Back").gameObject).onClick = OnExitClass;

            GameObject content = _classPanel.transform.Find("Scroll View/Viewport/Content").gameObject;
            // Both fields are staged before WriteSend for the industry product request.
            NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
            NetWorkManagerModuleController.Instance.WriteData("industry_id", go.name);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_ShowIndustryProducts), (obj) =>
            {
                LoadResourcesIntroduce(content, (obj as WWW).text);
            });
        }

        /// <summary>
        /// 退出分类面板
        /// </summary>
        public void OnExitClass(GameObject go)
        {
            // Destroy takes effect at the end of the frame, and Remove matches by reference, so
            // the entry is still found and removed. The go argument is unused, so null is allowed.
            Destroy(_classPanel);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(_classPanel);
        }

        /// <summary>
        /// 载入推荐资源（首页与搜索失败时）
        /// </summary>
        private void InitRecommend(GameObject parent)
        {
            // parent is either the home Recommend area or the search failure recommend area.
            NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_SearchRecommend), (obj) =>
            {
                LoadResourcesIntroduce(parent, (obj as WWW).text);
            });
        }

        /// <summary>
        /// 载入资源预览（推荐、分类、搜索）
        /// </summary>
        private void LoadResourcesIntroduce(GameObject parent, string str)
        {
            foreach (productData item in JsonMapper.ToObject<productData[]>(str))
            {
                GameObject card = Instantiate(Resources.Load("UI/0_CommonModule/ModelContentItem4") as GameObject);
                // The card is named by product id, and OnProductContentItemClick reads that name
                // back.
                card.name = item.pid;
                card.transform.SetParent(parent.transform);
                UITools.StretchBottom(card);
                // Product names pass through DealName with a limit of 9, while titles in
                // DealTitleName use 30.
                card.transform.Find("Text").GetComponent<Text>().text = AssetStoreModuleControllerBusiness.Instance.DealName(item.p_name, 9);
                card.transform.Find("1_UserNameBG/UserName").GetComponent<Text>().text = item.user_name;
                card.transform.Find("LabelReading/ReadingVolume/Text").GetComponent<Text>().text = item.p_views;
                card.transform.Find("LabelReading/Btn_TypeLabel/Text").GetComponent<Text>().text = item.industry_name;
                GetUserLogo(card.transform.Find("LOGO/RawImage").GetComponent<RawImage>(), item.user_img, 58);
                NewsModuleController.Instance.GetResourcesPictures(card.transform.Find("RawImage").GetComponent<RawImage>(), item.p_pic, 482, true);
                // card is a loop local, so each listener opens its own product.
                card.GetComponent<Button>().onClick.AddListener(() => { OnProductContentItemClick(card); });
            }
        }

        /// <summary>
        /// 显示一个资源详情，go 以资源id命名
        /// </summary>
        public void OnProductContentItemClick(GameObject go)
        {
            AssetStoreModuleControllerBusiness.Instance.OnContentItemClick(go.name, null);
        }

        /// <summary>
        /// 获取用户头像：网络头像、默认头像或服务器图片
        /// </summary>
        public void GetUserLogo(RawImage rawImage, string userImg, int size)
        {
            // url is computed for every branch and serves as the cache key in SaveToLocal, even
            // for http avatars.
            string url = UserModuleController.Instance.GetCompressedPicture(userImg, size);
            IEnumerator load;
            if (userImg.Contains("http"))
            {
                load = NetWorkManagerModuleController.Instance.Get_Headimg(userImg);
            }
            else if (userImg.Length == 1 && int.Parse(userImg) < 5)
            {
                GameObject avatar = Instantiate(Resources.Load("UI/0_CommonModule/AvatarItem" + userImg) as GameObject);
                rawImage.texture = avatar.GetComponentInChildren<RawImage>().texture;
                Destroy(avatar);
                return;
            }
            else
            {
                load = NetWorkManagerModuleController.Instance.get_image(Protocol.RPC_C2G_Image + url);
            }
            ACoroutineManager.StartCoroutineTask(load, (obj) =>
            {
                WWW www = obj as WWW;
                // The image may have been destroyed while downloading; Unity's null check skips
                // the assignment, but the texture is still saved.
                if (rawImage != null)
                    rawImage.texture = www.texture;
                LoadedPicturesData.Instance.SaveToLocal(url, www.texture);
            });
        }

        /// <summary>
        /// 处理标题名字（长度）
        /// </summary>
        public string DealTitleName(string title)
        {
            return AssetStoreModuleControllerBusiness.Instance.DealName(title, 30);
        }

        /// <summary>
        /// 切换到商家（go 以商家标识码命名）
        /// </summary>
        public void SwitchBusiness(GameObject go)
        {
            // go.name is the business sign; it is stored on the user module before the
            // confirmation runs with the same object.
            UserModuleController.Instance.tempbussID = go.name;
            UserModuleController.Instance.OnSwitchBusinessComfirm(go);
        }

        ///直达拼热点，callback 为获取资源（详情页获取按钮）
        public void JumpTOSlam(DelegateConst.OnButtonEventHander callback)
        {
            if (callback != null)
            {
                // The obtain action runs first, with the detail page's Obtain button.
                callback(RescourcesDetailModuleController.Instance.Btn_Obtain);
            }
            // Open search and class panels are closed before the jump; their handlers ignore the
            // argument, so null is passed.
            if (_searchModule != null && _searchModule.activeInHierarchy)
            {
                OnSearchBack(null);
            }
            if (_classPanel != null && _classPanel.activeInHierarchy)
            {
                OnExitClass(null);
            }
            AssetStoreModuleControllerBusiness.Instance.JumpTOSlam();
        }

        /// <summary>
        /// 返回合集展示
        /// </summary>
        public void OnCompilationDetailsBack(GameObject go)
        {
            AssetStoreModuleControllerBusiness.Instance.OnCompilationDetailsBack(go);
        }

        #region Search
        /// <summary>
        /// 打开搜索面板
        /// </summary>
        public void OnSearchClick(GameObject go)
        {
            if (_searchModule == null)
            {
                InitSearch();
            }
            else
            {
                // A reused panel only has its input cleared; history and hot tags built earlier
                // remain.
                InputSearchField.text = string.Empty;
            }
            _searchModule.SetActive(true);
            ClientStartManager.ClientStartManager.panelListAnd.Add(_searchModule);
            // Every open resets to the history and hot tags view and hides both result panels. The
            // resource list entry stays hidden until OnSearchBack shows it again.
            SearchExecutionPanel.SetActive(true);
            SearchContentFailurePanel.SetActive(false);
            SearchContentSuccessPanel.SetActive(false);
            ResourcesListModuleController.Instance.ShowEntry(false);
        }

        private void InitSearch()
        {
            _searchModule = Instantiate(Resources.Load("UI/1_AssetStoreModule/Search/SearchModule") as GameObject);
            _searchModule.name = "SearchModule";
            _searchModule.transform.SetParent(GameObject.Find("2D_UI/Layer_3").transform);
            // As the first child of Layer_3, the search module is drawn beneath that layer's other
            // panels.
            _searchModule.transform.SetSiblingIndex(0);
            UITools.FullParent(_searchModule);
            SearchExecutionPanel = _searchModule.transform.Find("SearchExecutionPanel").gameObject;
            SearchContentFailurePanel = _searchModule.transform.Find("SearchContentFailurePanel").gameObject;
            SearchContentFailPanelRecommend = _searchModule.transform.Find("SearchContentFailurePanel/Scroll View/Viewport/Content/Recommend").gameObject;
            SearchContentSuccessPanel = _searchModule.transform.Find("SearchContentSuccessPanel").gameObject;
            SearchContentSuccessPanelRoot = _searchModule.transform.Find("SearchContentSuccessPanel/Scroll View/Viewport/Content").gameObject;
            SearchHistoryRoot = _searchModule.transform.Find("SearchExecutionPanel/SearchHistorySet/Content").gameObject;
            Btn_CleanHistory = _searchModule.transform.Find("SearchExecutionPanel/SearchHistorySet/Btn_CleanHistory").gameObject;
            InputSearchField = _searchModule.transform.Find("SearchBar/InputSearchField").GetComponent<InputField>();

            UGUIEventListener.Get(_searchModule.transform.Find("SearchBar/Btn_Back").gameObject).onClick = OnSearchBack;
            UGUIEventListener.Get(_searchModule.transform.Find("SearchBar/Btn_Search").gameObject).onClick = OnSearchBtnClick;
            // The clear button empties only the input field.
            UGUIEventListener.Get(_searchModule.transform.Find("SearchBar/Btn_ClearInput").gameObject).onClick = (g) => { InputSearchField.text = string.Empty; };
            UGUIEventListener.Get(Btn_CleanHistory).onClick = DestroySearchHistory;

            //历史记录
            Btn_CleanHistory.SetActive(false);
            // History is stored per BusinessID as names each ending in "/". For example,
            // "chair/lamp/" splits into "chair", "lamp" and "", and the loop stops before the
            // trailing empty part. An empty stored value yields no items.
            string[] searchHistory = PlayerPrefs.GetString(GlobalData.BusinessID).Split('/');
            for (int i = 0; i < searchHistory.Length - 1; i++)
            {
                // AddHistoryItem puts each new item first, so moving it last here rebuilds the
                // saved top-to-bottom order.
                AddHistoryItem(searchHistory[i]).transform.SetAsLastSibling();
            }

            //热门标签
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_HotTags), (obj) =>
            {
                WWW www = obj as WWW;
                Debug.Log("热门标签：" + www.text);
                foreach (HotTagsData tag in JsonMapper.ToObject<HotTagsData[]>(www.text))
                {
                    GameObject item = Instantiate(Resources.Load("UI/1_AssetStoreModule/Search/HotTagItem") as GameObject);
                    // Hot tags are named by their text, so OnTagsClick searches for it.
                    item.name = tag.tg_subname;
                    item.transform.SetParent(SearchExecutionPanel.transform.Find("HotTags"));
                    UITools.StretchBottom(item);
                    item.transform.Find("Text").GetComponent<Text>().text = tag.tg_subname;
                    UGUIEventListener.Get(item).onClick = OnTagsClick;
                }
            });
        }

        /// <summary>
        /// 加入一条历史记录（放在最前）
        /// </summary>
        private GameObject AddHistoryItem(string req)
        {
            GameObject item = Instantiate(Resources.Load("UI/1_AssetStoreModule/Search/SearchHistoryItem") as GameObject);
            // The item name is the query; OnSearchRequest matches on it to avoid duplicates, and
            // OnApplicationQuit saves it.
            item.name = req;
            item.transform.SetParent(SearchHistoryRoot.transform);
            // The newest query goes on top.
            item.transform.SetAsFirstSibling();
            UITools.StretchBottom(item);
            GameObject btn_History = item.transform.Find("Btn_History").gameObject;
            btn_History.transform.Find("Text").GetComponent<Text>().text = req;
            // The click is redirected to the parent item because the query is in the item's name,
            // not the button's.
            UGUIEventListener.Get(btn_History).onClick = (g) => { OnTagsClick(g.transform.parent.gameObject); };
            UGUIEventListener.Get(item.transform.Find("Btn_Delete").gameObject).onClick = DeletHistory;
            Btn_CleanHistory.SetActive(true);
            return item;
        }

        /// <summary>
        /// 删除一条历史记录
        /// </summary>
        private void DeletHistory(GameObject go)
        {
            Destroy(go.transform.parent.gameObject);
            // The destroyed item still counts until the frame ends, so > 1 means another item
            // remains. With two items, deleting one gives a childCount of 2 and the button stays;
            // with one item, the button hides.
            Btn_CleanHistory.SetActive(SearchHistoryRoot.transform.childCount > 1);
        }

        /// <summary>
        /// 清除历史记录
        /// </summary>
        private void DestroySearchHistory(GameObject go)
        {
            foreach (Transform child in SearchHistoryRoot.transform)
            {
                // Only the on-screen history is cleared; PlayerPrefs changes only when the app
                // quits.
                Destroy(child.gameObject);
            }
            Btn_CleanHistory.SetActive(false);
        }

        /// <summary>
        /// 点击标签（热门标签、历史记录、资源标签），以 go 的名字搜索
        /// </summary>
        public void OnTagsClick(GameObject go)
        {
            InputSearchField.text = go.name;
            OnSearchRequest(go.name);
        }

        private void OnSearchBtnClick(GameObject go)
        {
            if (!string.IsNullOrEmpty(InputSearchField.text))
            {
                OnSearchRequest(InputSearchField.text);
            }
            else
            {
                PromptModuleController.Instance.PromptMessage.Enqueue("请输入搜索内容");
                // An empty query only shows a prompt; nothing is sent.
                PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
            }
        }

        /// <summary>
        /// 提交搜索内容同时展示搜索内容
        /// </summary>
        private void OnSearchRequest(string req)
        {
            NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
            NetWorkManagerModuleController.Instance.WriteData("search_value", req);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_SearchNew), (obj) =>
            {
                WWW www = obj as WWW;
                Debug.Log("搜索结果:" + www.text);
                // A response of "error" or "[]" counts as no result.
                bool found = www.text != "error" && www.text != "[]";
                GameObject root = found ? SearchContentSuccessPanelRoot : SearchContentFailPanelRecommend;
                // Only the panel about to be filled is cleared, so repeated searches do not stack
                // cards.
                foreach (Transform child in root.transform)
                {
                    Destroy(child.gameObject);
                }
                SearchExecutionPanel.SetActive(false);
                SearchContentSuccessPanel.SetActive(found);
                SearchContentFailurePanel.SetActive(!found);
                // History is recorded only for successful searches. An existing entry with the
                // same name moves to the top instead of being duplicated.
                if (found)
                {
                    LoadResourcesIntroduce(root, www.text);
                    Transform history = null;
                    foreach (Transform child in SearchHistoryRoot.transform)
                    {
                        if (child.name == req)
                            history = child;
                    }
                    if (history != null)
                        history.SetAsFirstSibling();
                    else
                        AddHistoryItem(req);
                }
                else
                {
                    //搜索不到任何结果的时候显示推荐
                    InitRecommend(root);
                }
            });
        }

        /// <summary>
        /// 退出搜索面板
        /// </summary>
        public void OnSearchBack(GameObject go)
        {
            _searchModule.SetActive(false);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(_searchModule);
            // Closing search while in the user module refreshes that user's data if someone is
            // logged in.
            if (GlobalData.CurrentState == "UserModule" && GlobalData.isLogin == "Success")
            {
                UserModuleController.Instance.RefreshPreson();
            }
            ResourcesListModuleController.Instance.ShowEntry(true);
        }
        #endregion

        public void OnApplicationQuit()
        {
            // History is saved only if search was ever opened this run; otherwise the stored value
            // is left unchanged.
            if (SearchHistoryRoot != null)
            {
                string searchHistoryS = string.Empty;
                foreach (Transform child in SearchHistoryRoot.transform)
                {
                    // Items are written top to bottom, each followed by "/". For example, "lamp"
                    // above "chair" saves as "lamp/chair/", which InitSearch splits back into the
                    // same order.
                    searchHistoryS = searchHistoryS + child.name + "/";
                }
                PlayerPrefs.SetString(GlobalData.BusinessID, searchHistoryS);
            }
        }
    }
}
