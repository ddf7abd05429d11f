/*
 * Builds and drives a store item's detail panel. Show calls Init to rebuild the panel from a
 * prefab, parses the item's JSON into myObject2, and fills the title, texts, banners and button
 * states from its first element. Button and toggle handlers then send requests through the network
 * controller for favorites, comments, likes and download counts, and update the panel in their
 * response callbacks. The panel instance, pid and myObject2 are shared by all handlers, so Show
 * must run before any handler that reads myObject2[0]. OnExit unsubscribes from the list
 * controller, removes the panel from the shared panel list and destroys it.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Assets.Script.Modules.AssetStoreModule;
using Assets.Script.Modules.ClientStartManager;
using Assets.Script.Modules.CommonModule;
using Assets.Script.Modules.RescourcesListModule;
using Assets.Script.Modules.ScenesModule;
using Assets.Script.Modules.UserModule;
using Assets.Script.NetWorkManagerModule;

using LitJson;

using UGUIEventModule;

using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

using WTFramework;

namespace Assets.Script.Modules.RescourcesDetailModule
{
    /// <summary>
    /// Singleton MonoBehaviour, reached through
    /// WTMonoSingleton&lt;ResourcesDetailModuleControllerBusiness&gt;.Instance in the same way this
    /// class reaches the list, store, user and scene controllers.
    /// </summary>
    public class ResourcesDetailModuleControllerBusiness : WTMonoSingleton<ResourcesDetailModuleControllerBusiness>
    {
        /// <summary>
        /// Item id that ResourcesDetailsCommentsBusinesUI compares against list-controller
        /// notifications, and that OnGet and the share buttons send; Show itself reads the id from
        /// myObject2 rather than from this field.
        /// </summary>
        public string pid;
        /// <summary>
        /// The live panel instance. Init destroys any earlier one before creating a new copy, and
        /// OnExit destroys it, so a repeated Show does not leave an older panel behind.
        /// </summary>
        public GameObject ResourcesDetailsCommentsPanel;
        public GameObject ShareListPanel;
        /// <summary>
        /// Init points this at the banner ScrollRect's Content, so the banner items created in Show
        /// are parented there and not on the ScrollRect itself.
        /// </summary>
        public GameObject ScrollBanner;
        public GameObject Btn_Back;
        public GameObject Toggle_Details;
        public GameObject Toggle_Evaluation;
        public GameObject CommentParent;
        public GameObject DetailsParent;
        public GameObject CommentRoot;
        public GameObject TypeRoot;
        public GameObject AllText;
        public Text DetailTitle;
        public Text DetailScore;
        public Text DetailDownloads;
        public Text DetailComments;
        public Text DetailText;
        public Text ParameterText;
        public Text UserName;
        public Image UserImage;
        public Text CreativeTime;
        public GameObject TagParent;
        public GameObject Btn_Share;
        public GameObject Toggle_Favorite;
        public GameObject Btn_Evaluation;
        public GameObject Btn_Download;
        public GameObject BuyItemBusiness;
        public GameObject Btn_Apply;

        /// <summary>
        /// Parsed detail response. Every reader uses only element 0, and Refresh replaces the whole
        /// array with the server's latest copy.
        /// </summary>
        public DetailData[] myObject2;
        /// <summary>
        /// Icon passed to DownListAdd in OnGet. Show fills it from its texture argument or, when
        /// that is null, from an asynchronous picture download, so it stays null until that
        /// download returns.
        /// </summary>
        public Texture IconTexurte;
        //是否已经点击
        public bool isclick = false;

        /// <summary>
        /// 加载资源详情UI
        /// </summary>
        public void Init()
        {
            // Each Init starts from scratch: the old panel is destroyed and dropped from the
            // shared panel list before the new copy is created.
            if (ResourcesDetailsCommentsPanel != null)
            {
                UnityEngine.Object.Destroy(ResourcesDetailsCommentsPanel);
                ClientStartManager.ClientStartManager.panelListAnd.Remove(ResourcesDetailsCommentsPanel);
            }
            // Cleared here because OnFavorite returns early while it is true, and a freshly built
            // panel must accept its first favorite click.
            isclick = false;
            GameObject prefab = Resources.Load("UI/6_ResourceDetailModuleBusiness/ResourcesDetailsCommentsPanelBusiness") as GameObject;
            prefab = GameObject.Instantiate(prefab);
            prefab.name = "ResourcesDetailsCommentsPanelBusiness";
            // The panel is parented only when 2D_UI/Layer_3 exists; otherwise it stays at the
            // scene root without being stretched.
            GameObject go = GameObject.Find("2D_UI/Layer_3");

            if (go != null)
            {
                prefab.transform.SetParent(go.transform);
                // After SetParent the new panel is the last child. Moving it to childCount - 4
                // leaves three later siblings drawn above it; childCount - 3 leaves two. For
                // example, with 10 children a logged-in user gets index 6, so children 7 to 9 sit
                // above the panel.
                if (WTMonoSingleton<UserModule.UserModuleController>.Instance.LoginStateCheak())
                {
                    prefab.transform.SetSiblingIndex(go.transform.childCount - 4);
                }
                else
                {
                    prefab.transform.SetSiblingIndex(go.transform.childCount - 3);
                }

                UITools.FullParent(prefab);
            }
            ResourcesDetailsCommentsPanel = prefab;
            // Kept hidden until Show has filled it; Init on its own leaves the panel inactive.
            ResourcesDetailsCommentsPanel.SetActive(false);

            ScrollBanner = ResourcesDetailsCommentsPanel.transform.Find("ScrollBanner/Viewport/Content").gameObject;
            // Inertia is off, so a banner drag stops when it is released rather than coasting on.
            ResourcesDetailsCommentsPanel.transform.Find("ScrollBanner").GetComponent<ScrollRect>().inertia = false;
            Btn_Back = ResourcesDetailsCommentsPanel.transform.Find("TopBar/TopBar/Btn_Back").gameObject;

            Toggle_Details = ResourcesDetailsCommentsPanel.transform.Find("DetailsEvaluation/TableBar/Toggle_Details").gameObject;
            DetailsParent = ResourcesDetailsCommentsPanel.transform.Find("DetailsPageResourceStore").gameObject;

            Toggle_Evaluation = ResourcesDetailsCommentsPanel.transform.Find("DetailsEvaluation/TableBar/Toggle_Evaluation").gameObject;
            CommentRoot = ResourcesDetailsCommentsPanel.transform.Find("Comment/Viewport/Content").gameObject;
            CommentParent = ResourcesDetailsCommentsPanel.transform.Find("Comment").gameObject;
            // The details view is the starting view; the comment list appears only when the
            // evaluation toggle turns on.
            CommentParent.SetActive(false);
            AllText = CommentParent.transform.Find("Viewport/Content/AllText").gameObject;

            DetailTitle = ResourcesDetailsCommentsPanel.transform.Find("DetailsPageResourceStore/ScrollAll/Viewport/Content/ResourcesInformationItemBusiness/Image0/Text").GetComponent<Text>();
            DetailText = ResourcesDetailsCommentsPanel.transform.Find("DetailsPageResourceStore/ScrollAll/Viewport/Content/ResourcesInformationItemBusiness/Text").GetComponent<Text>();
            // The path ends with a space, and Transform.Find matches it literally against the
            // child's name.
            ParameterText = ResourcesDetailsCommentsPanel.transform.Find("DetailsPageResourceStore/ScrollAll/Viewport/Content/ResourcesProductInformationItemBusiness/Text ").GetComponent<Text>();

            Btn_Share = ResourcesDetailsCommentsPanel.transform.Find("TopBar/TopBar/Btn_share").gameObject;
            Toggle_Favorite = ResourcesDetailsCommentsPanel.transform.Find("ResourceStoreTableBar/Toggle_Favorite").gameObject;
            Btn_Evaluation = ResourcesDetailsCommentsPanel.transform.Find("ResourceStoreTableBar/Btn_Evaluation").gameObject;
            Btn_Download = ResourcesDetailsCommentsPanel.transform.Find("ResourceStoreTableBar/Toggle_Download").gameObject;
            BuyItemBusiness = ResourcesDetailsCommentsPanel.transform.Find("ResourceStoreTableBar/Btn_BuyItemBusiness").gameObject;
            Btn_Apply = ResourcesDetailsCommentsPanel.transform.Find("ResourceStoreTableBar/Btn_Apply").gameObject;
            // Apply starts hidden; Show or ResourcesDetailsCommentsBusinesUI reveal it once the
            // item is in the downloaded pool.
            Btn_Apply.SetActive(false);

            WTMonoSingleton<ResourcesListModuleController>.Instance.uistateHandle -= ResourcesDetailsCommentsBusinesUI;//旧页面的订阅先移除，避免重复
            WTMonoSingleton<ResourcesListModuleController>.Instance.uistateHandle += ResourcesDetailsCommentsBusinesUI;
            // The listener is added to the toggle of the panel just instantiated, so it does not
            // accumulate across Init calls.
            Toggle_Evaluation.GetComponent<Toggle>().onValueChanged.AddListener(OnToggle_Evaluation);
            #region 按钮监测
            // UGUIEventListener handlers are assigned, not added, so a later assignment replaces
            // them. Show relies on this to swap the back button's handler for notification pages.
            UGUIEventListener.Get(Toggle_Details).onClick = OnToggle_Details;
            UGUIEventListener.Get(Btn_Apply).onClick = JumpTOSlam;
            UGUIEventListener.Get(Btn_Share).onClick = OnShare;
            UGUIEventListener.Get(Toggle_Favorite).onClick = OnFavorite;
            // Double clicks reach the same handlers as single clicks. OnFavorite's isclick guard
            // drops the extra call while a request is pending, and OnGet disables its toggle once
            // the item is queued.
            UGUIEventListener.Get(Toggle_Favorite).onDoubleClick = OnFavorite;
            UGUIEventListener.Get(Btn_Evaluation).onClick = OnEvaluation;
            UGUIEventListener.Get(Btn_Download).onClick = OnGet;
            UGUIEventListener.Get(Btn_Download).onDoubleClick = OnGet;
            UGUIEventListener.Get(Btn_Back).onClick = OnExit;
            UGUIEventListener.Get(BuyItemBusiness).onClick = OnBuy;
            #endregion
            // OnExit calls ShowEntry(false) only in the search and logged-in user-module cases.
            WTMonoSingleton<ResourcesListModuleController>.Instance.ShowEntry(true);
        }

        /// <summary>
        /// 购买跳转AR
        /// </summary>
        /// <param name="go"></param>
        public void JumpTOSlam(GameObject go)
        {
            //关闭资源商店
            if (ResourcesDetailsCommentsPanel != null&&ResourcesDetailsCommentsPanel.activeInHierarchy)
            {
                // Passing null is fine because OnExit never reads its argument. It destroys the
                // detail panel immediately.
                OnExit(null);
            }
            //关闭搜索界面
            if(WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance._searchModule!=null&& WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance._searchModule.activeInHierarchy)
            {
                // Each of these closers runs only when its panel exists and is active in the
                // hierarchy.
                WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.OnSearchBack(null);
            }
            //关闭汇编详情
            if(WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.CompilationDetailsPanel!=null&&WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.CompilationDetailsPanel.activeInHierarchy)
            {
                WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.OnCompilationDetailsBack(null);
            }
            //跳转AR  
            WTMonoSingleton<ScenesModuleController>.Instance.ToggleARisOn = true;
            // The flag is set first, so it is already true when OnSlamClick runs.
            WTMonoSingleton<ScenesModuleController>.Instance.OnSlamClick(null);
        }

        //控制资源商店应用下载按钮和资源详情下载按钮状态
        public void ResourcesDetailsCommentsBusinesUI(string id)
        {
            // Called through uistateHandle with the id of an item whose state changed. It acts
            // only when a panel exists and the id matches pid, so notifications for other items
            // leave this page unchanged.
            if (ResourcesDetailsCommentsPanel!=null && pid == id)
            {
                // There are three outcomes. An item in the downloaded pool shows Apply. An item in
                // the downloaded data list but not the pool shows a ticked, locked Download
                // toggle. An item in neither restores a clickable Download toggle.
                if (WTMonoSingleton<ResourcesListModuleController>.Instance.ResourcesDownLoadedObjPool.ContainsKey(id))
                {
                    Btn_Apply.SetActive(true);
                    Btn_Download.SetActive(false);
                }
                else
                {
                    Btn_Download.SetActive(true);
                    Btn_Apply.SetActive(false);
                    if (WTMonoSingleton<ResourcesListModuleController>.Instance.ResourcesDownLoadedDataList.ContainsKey(id))
                    {
                        Btn_Download.transform.Find("Background").GetComponent<Image>().enabled = false;
                        Btn_Download.GetComponent<Toggle>().isOn = true;
                        // Both the Toggle and its UGUIEventListener are disabled, so neither the
                        // toggle nor onClick or onDoubleClick can start another download.
                        Btn_Download.GetComponent<Toggle>().enabled = false;
                        Btn_Download.GetComponent<UGUIEventListener>().enabled = false;
                    }
                    else
                    {
                        Btn_Download.transform.Find("Background").GetComponent<Image>().enabled = true;
                        Btn_Download.GetComponent<Toggle>().isOn = false;
                        Btn_Download.GetComponent<Toggle>().enabled = true;
                        Btn_Download.GetComponent<UGUIEventListener>().enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// 资源详情顶部按键显示
        /// </summary>
        /// <param name="isShow"></param>
        public void Show(bool isShow, string detailData, UnityEngine.Texture tex, bool notification = false)
        {
            // Init runs first, so every Show builds a fresh panel and resets buttons, listeners
            // and isclick before the data is applied.
            Init();
            if (notification)
            {

                // For pages opened from a notification, the back button switches to the business
                // id stored in PlayerPrefs under "BusinessID" instead of calling OnExit.
                UGUIEventListener.Get(Btn_Back).onClick = (go) =>
                {
                    AssetStoreModuleControllerBusiness.backHome = true;
                    WTMonoSingleton<UserModuleController>.Instance.tempbussID = PlayerPrefs.GetString("BusinessID");
                    WTMonoSingleton<UserModuleController>.Instance.OnSwitchBusinessComfirm(null);
                };

            }
            if (GameObject.Find("2D_UI/Layer_1/BusinessStorePanel4") && !WTMonoSingleton<AssetStoreModuleControllerBusiness4>.Instance.ClassificationTitleIsDown)
            {
            }
            ResourcesDetailsCommentsPanel.SetActive(true);
            // panelListAnd tracks open panels, and every path in this class that destroys this
            // panel also removes it from the list.
            ClientStartManager.ClientStartManager.panelListAnd.Add(ResourcesDetailsCommentsPanel);
            // The detail JSON is an array and must hold at least one element, because only element
            // 0 is read throughout the class.
            myObject2 = JsonMapper.ToObject<DetailData[]>(detailData);
            RescourcesDetailModuleController.InitSizeAngle(myObject2[0].pid, myObject2[0].p_scale, myObject2[0].p_rotation);
            Debug.Log("///****----+++" + myObject2[0].p_name);
            Debug.Log(myObject2[0].pid);
            DetailTitle.text = myObject2[0].p_name;
            if (!String.IsNullOrEmpty(myObject2[0].p_description))
            {
                // The HTML entity &quot; is turned back into a literal double quote. Note that the
                // description is shown in ParameterText and the parameter string below in
                // DetailText.
                ParameterText.text = myObject2[0].p_description.Replace("&quot;", "\"");
            }
            else
            {
                ParameterText.text = string.Empty;
            }

            if (!String.IsNullOrEmpty(myObject2[0].p_parameter))
            {
                // Each "|" separator becomes a run of spaces, so "a|b" shows a and b on one line
                // with a wide gap.
                DetailText.text = myObject2[0].p_parameter.Replace("|", "        ");
                DetailText.lineSpacing = 2;
            }
            else
            {
                DetailText.text = string.Empty;
                // With no parameters, every sibling after the first child under DetailText's
                // parent is hidden, while child 0 stays visible.
                for (int i = 1; i < DetailText.transform.parent.childCount; i++)
                {
                    DetailText.transform.parent.GetChild(i).gameObject.SetActive(false);
                }
            }

            if (tex != null)
            {
                IconTexurte = tex;
            }
            else
            {
                // With no texture supplied, the picture is fetched by appending p_pic to the
                // products address, and IconTexurte is set when the response arrives.
                ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.get_image(Protocol.RPC_C2G_Products + myObject2[0].p_pic),
                (object textureobj) =>
                {
                    WWW www = textureobj as WWW;
                    IconTexurte = www.texture;
                });
            }
            // Only fav_status "0" turns the toggle off; any other value, including null, turns it
            // on.
            if (myObject2[0].fav_status == "0")
            {
                Toggle_Favorite.GetComponent<Toggle>().isOn = false;
            }
            else
            {
                Toggle_Favorite.GetComponent<Toggle>().isOn = true;
            }

            //加载轮播图
            if (myObject2[0].p_pic1 != string.Empty)
            {
                // Up to three banner items are created, one for each of p_pic1 to p_pic3 that is
                // not an empty string. All use the same prefab and receive their texture when that
                // image download completes.
                GameObject prefab1 = Resources.Load("UI/6_ResourceDetailModule/Btn_BannerItem") as GameObject;
                prefab1 = GameObject.Instantiate(prefab1);
                if (ScrollBanner != null)
                {
                    prefab1.transform.SetParent(ScrollBanner.transform);
                    UITools.StretchBottom(prefab1);
                }

                ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.get_image(Protocol.RPC_C2G_Products + myObject2[0].p_pic1),
                (object textureobj) =>
                {
                    WWW www = textureobj as WWW;
                    // A destroyed Unity object compares equal to null, so if the panel is closed
                    // before the image arrives, the texture is simply not applied.
                    if (prefab1 != null)
                    {
                        prefab1.GetComponent<RawImage>().texture = www.texture;
                    }
                });

            }
            if (myObject2[0].p_pic2 != string.Empty)
            {
                GameObject prefab2 = Resources.Load("UI/6_ResourceDetailModule/Btn_BannerItem") as GameObject;
                prefab2 = GameObject.Instantiate(prefab2);
                if (ScrollBanner != null)
                {
                    prefab2.transform.SetParent(ScrollBanner.transform);
                    UITools.StretchBottom(prefab2);
                }
                ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.get_image(Protocol.RPC_C2G_Products + myObject2[0].p_pic2),
                (object textureobj) =>
                {
                    WWW www = textureobj as WWW;
                    if (prefab2 != null)
                    {
                        prefab2.GetComponent<RawImage>().texture = www.texture;
                    }
                });
            }

            if (myObject2[0].p_pic3 != string.Empty)
            {
                GameObject prefab3 = Resources.Load("UI/6_ResourceDetailModule/Btn_BannerItem") as GameObject;
                prefab3 = GameObject.Instantiate(prefab3);
                if (ScrollBanner != null)
                {
                    prefab3.transform.SetParent(ScrollBanner.transform);
                    UITools.StretchBottom(prefab3);
                }
                ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.get_image(Protocol.RPC_C2G_Products + myObject2[0].p_pic3),
                (object textureobj) =>
                {
                    WWW www = textureobj as WWW;
                    if (prefab3 != null)
                    {
                        prefab3.GetComponent<RawImage>().texture = www.texture;
                    }
                });
            }

            ScrollBanner.AddComponent<UIBeyondCanvas>();

            //收藏按钮状态
            if (myObject2[0].fav_status == "1")
            {
                // An existing favorite hides the toggle's background image, matching the state
                // Favorite sets after a successful add.
                Toggle_Favorite.transform.Find("Background").GetComponent<Image>().enabled = false;
            }
            // Membership in the pool takes priority over IsObtain. A downloaded item shows Apply,
            // and an obtained one shows a locked Download toggle. Otherwise the buttons keep their
            // prefab defaults, with Apply already hidden by Init.
            if (WTMonoSingleton<ResourcesListModuleController>.Instance.ResourcesDownLoadedObjPool.ContainsKey(myObject2[0].pid))
            {
                Debug.Log("状态控制");
                Btn_Apply.SetActive(true);
                Btn_Download.SetActive(false);
            }
            else if (WTMonoSingleton<ResourcesListModuleController>.Instance.IsObtain(myObject2[0].pid))
            {
                Btn_Apply.SetActive(false);
                Btn_Download.SetActive(true);
                Btn_Download.transform.Find("Background").GetComponent<Image>().enabled = false;
                Btn_Download.GetComponent<Toggle>().isOn = true;
                Btn_Download.GetComponent<Toggle>().enabled = false;
                Btn_Download.GetComponent<UGUIEventListener>().enabled = false;
            }
            // Without a purchase URL the buy button is destroyed, so OnBuy runs only for items
            // that have p_url.
            if (string.IsNullOrEmpty(myObject2[0].p_url))
                GameObject.Destroy(ResourcesDetailsCommentsPanel.transform.Find("ResourceStoreTableBar/Btn_BuyItemBusiness").gameObject);
            // ScrollRectMe is attached last, after the banner content has been created.
            ResourcesDetailsCommentsPanel.transform.Find("ScrollBanner").gameObject.AddComponent<ScrollRectMe>();
        }

        //切换到详情
        public void OnToggle_Details(GameObject go)
        {
            // The reverse of the evaluation toggle: comments are hidden and details shown. The
            // comment items themselves are cleared only when the evaluation toggle turns off.
            CommentParent.SetActive(false);
            DetailsParent.SetActive(true);
        }

        //刷新详细页面评价星星个数跟评论人数
        void Refresh()
        {
            // Requests fresh details for the current pid and replaces myObject2 with the response,
            // so handlers that run later read the refreshed first element.
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("pid", myObject2[0].pid);
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("platform", GlobalData.Platform);
            ACoroutineManager.StartCoroutineTask(
                WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_ProductDetailsNew),
                (object Obj) =>
                {
                    WWW www = Obj as WWW;
                    myObject2 = JsonMapper.ToObject<DetailData[]>(www.text);
                    DetailScore.text = myObject2[0].p_rating;
                    DetailDownloads.text = myObject2[0].p_downloads;
                    // A missing comment count is shown as "0" rather than leaving the label empty.
                    if (myObject2[0].p_comment_no == null)
                    {
                        DetailComments.text = "0";
                    }
                    else
                    {
                        DetailComments.text = myObject2[0].p_comment_no;
                    }
                });
        }

        //加载评论按钮
        public void OnToggle_Evaluation(bool isSelect)
        {
            // Turning the toggle on loads comments and swaps the visible view. Turning it off only
            // clears the comment items, because OnToggle_Details performs the swap back.
            if (isSelect)
            {
                LoadEvaluate();
                CommentParent.SetActive(true);
                DetailsParent.SetActive(false);
            }
            else
            {
                DestoryAllEvaluate();
            }

        }

        //删除所有评论
        public void DestoryAllEvaluate()
        {
            // Walks backwards from the second-to-last child down to index 0, leaving the last
            // child in place. Comment items and the empty placeholder are inserted at low sibling
            // indexes, so they fall inside this range. Destroy takes effect at frame end, so
            // childCount does not shrink during the loop.
            GameObject content = CommentParent.transform.Find("Viewport/Content").gameObject;
            for (int i = content.transform.childCount - 2; i >= 0; i--)
            {
                UnityEngine.Object.Destroy(content.transform.GetChild(i).gameObject);
            }
        }

        //加载评论
        public void LoadEvaluate()
        {

            // The list is cleared first so that repeated loads do not stack duplicate comment
            // items.
            DestoryAllEvaluate();
            //在资源详情界面时调用获取评论函数
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("pid", myObject2[0].pid);
            Debug.Log("pid" + myObject2[0].pid);
            ACoroutineManager.StartCoroutineTask(
                WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_BusinessEvaluate),
            (object textureobj) =>
            {
                WWW www = textureobj as WWW;
                Debug.Log("资源评价数据" + www.text);
                CommentsListData[] myObject = JsonMapper.ToObject<CommentsListData[]>(www.text);
                
                // The response is parsed before this check. The list branch needs non-empty text
                // and at least one comment; anything else shows the placeholder item instead.
                if (www.text != string.Empty && myObject.Length > 0)
                {
                    // Sorted newest first before the items are built.
                    SortInTime(ref myObject);
                    if (AllText != null)
                    {
                        AllText.SetActive(true);
                    }

                    GameObject content = CommentParent.transform.Find("Viewport/Content").gameObject;
                    for (int i = 0; i < myObject.Length; i++)
                    {
                        GameObject prefab = Resources.Load("UI/6_ResourceDetailModule/CommentItem") as GameObject;
                        prefab = GameObject.Instantiate(prefab);
                        // The item is named with com_id. GiveUp later recovers the id by walking
                        // four parents up from the like toggle: Toggle (4), UserNameTime,
                        // GameObject and Text (1), which leads to this item.
                        prefab.name = myObject[i].com_id;
                        if (content != null)
                        {
                            prefab.transform.SetParent(content.transform);
                            // Sibling index i keeps the sorted order and places each item ahead of
                            // the content's trailing child.
                            prefab.transform.SetSiblingIndex(i);
                            UITools.StretchBottom(prefab);
                        }
                        prefab.transform.Find("Text (1)").GetComponent<Text>().text = myObject[i].com_detail;
                        GameObject goToggle = prefab.transform.Find("Text (1)/GameObject/UserNameTime/Toggle (4)").gameObject;

                        goToggle.transform.Find("Text").GetComponent<Text>().text = myObject[i].com_likes;
                        prefab.transform.Find("Text (1)/GameObject/UserNameTime/Time/Text").GetComponent<Text>().text = GetRightTime(myObject[i].com_create_time);

                        //星星个数，服务器传的评分数
                        int StarNumber = int.Parse(myObject[i].com_rate);

                        // A rating of "4" creates four star prefabs. When GlobalData.BusinessID is
                        // anything other than "0", the count is forced to zero and no stars are
                        // drawn.
                        if (GlobalData.BusinessID != "0")//如果是商业用户
                        {
                            StarNumber = 0;//把星星干掉
                        }
                        Debug.Log("星星个数" + StarNumber + "服务器传递个数" + myObject[i].com_rate);
                        Debug.Log("实际星星个数" + StarNumber);
                        GameObject Stars = prefab.transform.Find("GameObject/Image/User/Content").gameObject;
                        for (int j = 0; j < StarNumber; j++)
                        {
                            GameObject prefabStar = Resources.Load("UI/0_CommonModule/Star") as GameObject;
                            prefabStar = GameObject.Instantiate(prefabStar);
                            prefabStar.name = myObject[i].com_id;
                            prefabStar.transform.SetParent(Stars.transform);
                            UITools.StretchBottom(prefabStar);

                        }
                        //当喜欢状态发送改变时候，会将喜欢状态根据toggle的IsOn状态进行对应修改
                        goToggle.GetComponent<Toggle>().onValueChanged.AddListener((bool isSelect) => { GiveUp(isSelect, goToggle); });

                        string ImageName = string.Empty;
                        string CommentsName = string.Empty;
                        // Name and avatar come from the author fields when user_name is empty, and
                        // from the user fields otherwise.
                        if (string.IsNullOrEmpty(myObject[i].user_name))
                        {
                            CommentsName = myObject[i].author_name;
                            ImageName = myObject[i].author_portrait;
                        }
                        else
                        {
                            CommentsName = myObject[i].user_name;
                            // A one-character user_img is used directly as the avatar prefab
                            // suffix, so "3" loads AvatarSetting3. Longer values fall back to
                            // suffix "1" and are fetched as a remote image below.
                            if (myObject[i].user_img.Length == 1)
                            {
                                ImageName = myObject[i].user_img;
                            }
                            else
                            {
                                ImageName = "1";
                            }
                        }
                        prefab.transform.Find("GameObject/Image/User/UserName").GetComponent<Text>().text = CommentsName;
                        GameObject goIMG = Resources.Load("UI/0_CommonModule/AvatarSetting" + ImageName) as GameObject;
                        goIMG = GameObject.Instantiate(goIMG);
                        goIMG.name = "AvatarSetting" + ImageName;
                        if (myObject[i].user_img != null && myObject[i].user_img.Length > 1)
                        {
                            // The request path drops the last three characters of user_img and
                            // appends "0", so a 12-character value keeps its first 9 characters
                            // followed by "0".
                            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.Get_Headimg(myObject[i].user_img.Substring(0, myObject[i].user_img.Length - 3) + "0"), (object obj) =>
                                {
                                    WWW www1 = obj as WWW;
                                    if (goIMG != null)
                                    {
                                        goIMG.transform.Find("RawImage").GetComponent<RawImage>().texture = www1.texture;
                                    }
                                });
                        }
                        goIMG.transform.SetParent(prefab.transform.Find("GameObject/Image/User"));
                        UITools.StretchBottom2(goIMG);

                    }

                }
                else
                {
                    // For an empty response or no comments, AllText is hidden and a placeholder
                    // item is inserted at sibling index 0, where the next DestoryAllEvaluate will
                    // remove it.
                    AllText.SetActive(false);
                    GameObject prefab = Resources.Load("UI/6_ResourceDetailModule/Resourcellustration1Item") as GameObject;
                    prefab = GameObject.Instantiate(prefab);

                    GameObject content = CommentParent.transform.Find("Viewport/Content").gameObject;
                    if (content != null)
                    {
                        prefab.transform.SetParent(content.transform);
                        prefab.transform.SetSiblingIndex(0);
                        UITools.StretchBottom(prefab);
                    }
                }
            });
        }

        //根据时间排序
        void SortInTime(ref CommentsListData[] datas)
        {

            // Bubble sort in descending order of parsed com_create_time: a pair is swapped when
            // the earlier time comes first. With t1 < t2 at positions 0 and 1, the swap moves t2
            // to the front. Each pass settles the oldest remaining entry at the end, so n - 1
            // passes suffice. Strings that Convert.ToDateTime cannot parse throw a
            // FormatException.
            for (int i = 0; i < datas.Length - 1; i++)
            {
                for (int j = 0; j < datas.Length - 1 - i; j++)
                {
                    if (Convert.ToDateTime(datas[j].com_create_time).CompareTo(Convert.ToDateTime(datas[j + 1].com_create_time)) < 0)
                    {
                        CommentsListData temp = datas[j];
                        datas[j] = datas[j + 1];
                        datas[j + 1] = temp;
                    }

                }
            }
        }

        /// <summary>
        /// 获取当前年月日
        /// </summary>
        /// <returns></returns>
        public string GetRightTime(string times)
        {
            // Null or empty input returns an empty string.
            string str = string.Empty;
            if (!string.IsNullOrEmpty(times))
            {

                // Only the year is compared. TimeStr[0] is the current year, and DstTimeStr[0] is
                // the first dash-separated part of the comment time.
                string currentTimes = System.DateTime.Now.ToString("yyyy:MM:dd");
                string[] TimeStr = currentTimes.Split(':');
                string[] DstTimeStr = times.Split('-');
                if (TimeStr[0] == DstTimeStr[0])
                {
                    // In the same year the result is month plus day, where the day is the text
                    // before the first space in the third part; other years give year plus month.
                    // So a time of the form year-MM-dd hh:mm becomes "MM月dd日" in the current year
                    // and "year年MM月" for earlier years.
                    str = DstTimeStr[1] + "月" + DstTimeStr[2].Split(' ')[0] + "日";
                }
                else
                {
                    str = DstTimeStr[0] + "年" + DstTimeStr[1] + "月";
                }
            }

            return str;

        }

        //点赞按钮
        public void GiveUp(bool isSelect, GameObject go)
        {
            Debug.Log("点赞事件");
            if (!go.GetComponent<Toggle>().enabled) return;//上次请求未返回（含失败还原）时不再发送
            // The toggle stays disabled while the request is pending, and the callback re-enables
            // it through ChangeToggleState whatever the response.
            ChangeToggleState(go, false);

            Text text = go.transform.Find("Text").GetComponent<Text>();
            string states = string.Empty;
            if (isSelect)
            {
                states = "1";
            }
            else
            {
                states = "0";
            }
            // Four parent hops from the toggle reach the comment item that LoadEvaluate named with
            // com_id.
            Debug.Log("++++++++++++++++++++++++++++++++++++++++++++评论内容的id" + go.transform.parent.parent.parent.parent.name + "状态" + states);
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("com_id", go.transform.parent.parent.parent.parent.name);
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("status", states);
            ACoroutineManager.StartCoroutineTask(
                WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_EvaluateGiveUp),
            (object textureobj) =>
            {
                WWW www = textureobj as WWW;
                Debug.Log("提交收藏返回結果：" + www.text);
                // A response of "0" restores the previous toggle value. Because the toggle is
                // still disabled at that moment, the value-changed call this raises returns at the
                // guard instead of sending another request. Any other response is parsed as
                // FabulousNumber, and its likes count replaces the label.
                if (www.text == "0")
                {
                    Debug.Log("失败");
                    go.GetComponent<Toggle>().isOn = !isSelect;
                }
                else
                {
                    FabulousNumber fn = JsonMapper.ToObject<FabulousNumber>(www.text);
                    Debug.Log("成功");
                    text.text = fn.likes.ToString();
                }
                ChangeToggleState(go, true);
            });
        }

        //点赞按钮状态控制
        public void ChangeToggleState(GameObject go, bool state)
        {
            go.GetComponent<Toggle>().enabled = state;
        }

        //评论详情分享
        public void OnShare(GameObject go)
        {
            Debug.Log("點擊分享");
            // Each click opens another share panel over the detail panel, and ShareListPanel holds
            // the most recent one.
            InitShareListPanel(ResourcesDetailsCommentsPanel);
        }

        //加载分享UI
        public void InitShareListPanel(GameObject parent)
        {
            GameObject prefab = Resources.Load("UI/0_CommonModule/SharePanelItem") as GameObject;
            this.ShareListPanel = GameObject.Instantiate(prefab);
            ShareListPanel.transform.SetParent(parent.transform);
            UITools.FullParent(ShareListPanel);
            ClientStartManager.ClientStartManager.panelListAnd.Add(ShareListPanel);
            // Clicking the share panel's own background closes it.
            UGUIEventListener.Get(ShareListPanel).onClick = this.ExitShareInformationPanel;

            // Buttons 1 and 2 are greyed and receive no handler; only buttons 3 and 4 share.
            ShareListPanel.transform.Find("SharePanel/Btnshare1").GetComponent<Image>().color = Color.grey;//cancel btn

            ShareListPanel.transform.Find("SharePanel/Btnshare2").GetComponent<Image>().color = Color.grey;//cancel btn

            UGUIEventListener.Get(ShareListPanel.transform.Find("SharePanel/Btnshare3").gameObject).onClick = this.OnShareResourcesClick;
            UGUIEventListener.Get(ShareListPanel.transform.Find("SharePanel/Btnshare4").gameObject).onClick = this.OnShareResourcesClick;
        }

        #region 分享评论的分享界面
        /// <summary>
        /// 退出分享资源界面
        /// </summary>
        /// <param name="go"></param>
        public void ExitShareInformationPanel(GameObject go)
        {
            UnityEngine.Object.Destroy(ShareListPanel);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(ShareListPanel);
        }

        /// <summary>
        /// 分享评论内容
        /// </summary>
        /// <param name="go"></param>
        public void OnShareResourcesClick(GameObject go)
        {
            // The button's object name selects the last argument to ShareContentURL: 1 for
            // Btnshare3 and 0 for Btnshare4. The share uses the pid field, with the name and
            // picture taken from myObject2[0].
            switch (go.name)
            {
                case "Btnshare3":
                    WTMonoSingleton<ShareController>.Instance.ShareContentURL(pid, myObject2[0].p_name, myObject2[0].p_pic, 1);
                    break;
                case "Btnshare4":
                    WTMonoSingleton<ShareController>.Instance.ShareContentURL(pid, myObject2[0].p_name, myObject2[0].p_pic, 0);
                    break;
            }
        }
        #endregion

        //个人收藏
        public void OnFavorite(GameObject go)
        {
            // isclick, together with disabling both the Toggle and its UGUIEventListener, blocks
            // repeat clicks. Favorite's response handler clears the flag and re-enables both.
            if (isclick)
                return;
            isclick = true;
            Toggle_Favorite.GetComponent<Toggle>().enabled = false;
            Toggle_Favorite.GetComponent<UGUIEventListener>().enabled = false;
            // A toggle reading on is set back to off, with its background shown, until the server
            // confirms the add. A toggle reading off leads to CancelFavorite.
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

        //添加收藏
        public void Favorite(GameObject go)
        {
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
            Debug.Log("user_id" + GlobalData.UserId);
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("pid", myObject2[0].pid);
            Debug.Log("pid" + myObject2[0].pid);
            ACoroutineManager.StartCoroutineTask(
                WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_Favorite),
                (object textureobj) =>
                {
                    WWW www = textureobj as WWW;
                    Debug.Log("提交收藏返回結果：" + www.text);
                    // Only these three responses change the UI. "13" turns the toggle on, hides
                    // its background, shows a prompt, and reloads the personal collection when the
                    // user module is current. "14" is only logged. "error" closes the detail panel
                    // and opens the user module. Every response then releases the click guard.
                    if (www.text == "13")
                    {
                        if (GlobalData.CurrentState == "UserModule")
                        {
                            WTMonoSingleton<UserModuleController>.Instance.DestroyAllPresonCollection();
                            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
                            WTMonoSingleton<UserModuleController>.Instance.LoadPresonCollectionData();
                        }
                        Toggle_Favorite.GetComponent<Toggle>().isOn = true;
                        Toggle_Favorite.transform.Find("Background").GetComponent<Image>().enabled = false;
                        WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("收藏成功");
                        WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod();
                    }
                    else if (www.text == "14")
                    {
                        Debug.Log("收藏失敗");
                    }
                    else if (www.text == "error")
                    {
                        UnityEngine.Object.Destroy(ResourcesDetailsCommentsPanel);
                        ClientStartManager.ClientStartManager.panelListAnd.Remove(ResourcesDetailsCommentsPanel);
                        WTMonoSingleton<ScenesModuleController>.Instance.ToggleUserisOn = true;
                        WTMonoSingleton<ScenesModuleController>.Instance.OnUserModuleClick(go);
                        Toggle_Favorite.GetComponent<Toggle>().isOn = false;
                    }
                    isclick = false;
                    Toggle_Favorite.GetComponent<Toggle>().enabled = true;
                    Toggle_Favorite.GetComponent<UGUIEventListener>().enabled = true;
                });
        }

        //取消收藏
        public void CancelFavorite(GameObject go)
        {
            // The pid is parsed to an int and sent as a one-element JSON array, so pid "57"
            // becomes "[57]". A non-numeric pid throws a FormatException.
            int[] pids = { int.Parse(myObject2[0].pid) };
            WTMonoSingleton<UserModuleController>.Instance.DeleteCollectionToServer(JsonMapper.ToJson(pids));
        }
        private void OnBuy(GameObject go)
        {
            Debug.Log("跳轉購買" + myObject2[0].p_url);
            string url = myObject2[0].p_url.Replace(" ", String.Empty);
            if (!url.Contains("Http") && !url.Contains("Https") && !url.Contains("https") && !url.Contains("http") && !url.Contains("HTTP") && !url.Contains("HTTPS"))
            {
                url = "http://" + url;
            }
            Debug.Log(url);
            Application.OpenURL(url);
        }

        //评论
        public void OnEvaluation(GameObject go)
        {
            // Only isLogin "Success" opens the input panel. "None" destroys the detail panel and
            // sends the user to the user module, and any other value does nothing.
            if (GlobalData.isLogin == "Success")
            {
                Debug.Log("开启评价面板");

                GameObject prefab = Resources.Load("UI/6_ResourceDetailModule/ResourceCommentInputPanel") as GameObject;
                prefab = GameObject.Instantiate(prefab);
                prefab.name = "ResourceCommentInputPanel";
                GameObject go2 = GameObject.Find("2D_UI/Layer_3");
                if (go2 != null)
                {
                    prefab.transform.SetParent(go2.transform);
                    UITools.FullParent(prefab);
                }

                ClientStartManager.ClientStartManager.panelListAnd.Add(prefab);
                UGUIEventListener.Get(prefab.transform.Find("TopBar/TopBar/Btn_Back").gameObject).onClick = this.OnResourceEvaluationBack;
                UGUIEventListener.Get(prefab.transform.Find("TopBar/TopBar/Btn_ResourcesIcon").gameObject).onClick = this.OnSendResourceEvaluation;
                GameObject StarGo = prefab.transform.Find("Content").gameObject;
                // Star children are renamed to their indexes "0", "1" and so on, but the star row
                // and score text are hidden below, and OnSendResourceEvaluation always sends
                // com_rate "0".
                for (int i = 0; i < StarGo.transform.childCount; i++)
                {
                    StarGo.transform.GetChild(i).name = i.ToString();
                }
                // The lambda captures this panel instance, so the character counter updates the
                // panel the user is typing in.
                prefab.transform.Find("InputField").GetComponent<InputField>().onValueChanged.AddListener((string str) => { OnValueChanged(str, prefab); });
                // The counter starts at 0 against the 90-character limit that
                // OnSendResourceEvaluation enforces.
                prefab.transform.Find("InputField/Text (1)").GetComponent<Text>().text = "0/90";
                StarGo.SetActive(false);
                prefab.transform.Find("ScoreText").gameObject.SetActive(false);
                prefab.transform.Find("TopBar/TopBar/Text").GetComponent<Text>().text = "评价产品";
            }
            else if (GlobalData.isLogin == "None")
            {
                UnityEngine.Object.Destroy(ResourcesDetailsCommentsPanel);
                ClientStartManager.ClientStartManager.panelListAnd.Remove(ResourcesDetailsCommentsPanel);
                WTMonoSingleton<ScenesModuleController>.Instance.ToggleUserisOn = true;
                WTMonoSingleton<ScenesModuleController>.Instance.OnUserModuleClick(go);
            }
        }

        //输入框判断输入的字数
        public void OnValueChanged(string str, GameObject go)
        {
            go.transform.Find("InputField/Text (1)").GetComponent<Text>().text = str.Length + "/90";
        }

        //退出评论
        public void OnResourceEvaluationBack(GameObject go)
        {
            // Btn_Back sits at TopBar/TopBar/Btn_Back, so three parents up is the input panel's
            // root. Destroy is deferred to frame end, so the second lookup still finds the same
            // object for the Remove call.
            UnityEngine.Object.Destroy(go.transform.parent.parent.parent.gameObject);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(go.transform.parent.parent.parent.gameObject);
        }

        //发送评论
        public void OnSendResourceEvaluation(GameObject go)
        {
            GameObject SenderPrefab = go.transform.parent.parent.parent.gameObject;
            string InputText = SenderPrefab.transform.Find("InputField").GetComponent<InputField>().text;
            // Input of 1 to 90 characters is accepted. Empty or longer input shows a prompt and
            // leaves the panel open.
            if (InputText.Length > 0 && InputText.Length <= 90)
            {
                WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
                WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("com_rate", "0");
                WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("com_detail", InputText);

                WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("pid", myObject2[0].pid);
                Debug.Log("pid" + myObject2[0].pid);
                ACoroutineManager.StartCoroutineTask(
                    WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_Evaluate),
                    (object textureobj) =>
                {
                    WWW www = textureobj as WWW;
                    Debug.Log("评价资源：" + www.text);
                    if (www.text == "success")
                    {
                        Debug.Log("评价成功");
                        WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("评论成功");
                        WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod();
                        // On success, the comment list is reloaded only while the comments view is
                        // visible.
                        if (CommentParent.activeInHierarchy)
                        {
                            DestoryAllEvaluate();
                            LoadEvaluate();
                            if (!AllText.activeInHierarchy)
                            {
                                AllText.SetActive(true);
                            }
                        }
                    }
                    else if (www.text == "error")
                    {
                        WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("评论失败");
                        WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod();
                    }
                });
                // The input panel is destroyed right after the request starts, not when it
                // answers; the callback only touches the detail panel.
                UnityEngine.Object.Destroy(SenderPrefab);
                ClientStartManager.ClientStartManager.panelListAnd.Remove(SenderPrefab);
            }
            else
            {
                Debug.Log("请输入内容");

                WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("请输入评价内容");
                WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod();
            }

        }

        //获取资源
        public void OnGet(GameObject go)
        {

            // Downloads are capped at 20 entries in ResourcesDownLoadedDataList. At the cap the
            // toggle is reset to off and nothing is sent.
            if (ResourcesListModuleController.Instance.ResourcesDownLoadedDataList.Count >= 20)
            {
                WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("资源已满，请删除后重试");
                WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod();
                go.GetComponent<Toggle>().isOn = false;

            }
            else
            {
                WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("已添加到下载列表");
                WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod();
                // The response to this request is only logged, and the download entry below is
                // added without waiting for it.
                WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("product_id", pid);
                WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("company_id", GlobalData.BusinessID);
                ACoroutineManager.StartCoroutineTask(
                    WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_ProductDownload),
                    (object Obj) =>
                {
                    WWW www = Obj as WWW;
                    Debug.Log("统计资源下载数量+++++++++++" + pid + ":服务器返回的数据:" + www.text);
                });

                // An item already present as a child named pid under AssetPanel is not added
                // again. The platform string selects the address and size: "ios", "and" or "pc".
                // Any other value adds nothing, although the prompt has already been shown.
                if (ResourcesListModuleController.Instance.AssetPanel.transform.Find(pid) == null)
                {
                    if (GlobalData.Platform == "ios")
                    {
                        WTMonoSingleton<ResourcesListModuleController>.Instance.DownListAdd(myObject2[0].iosAddr, myObject2[0].iosSize, IconTexurte, pid, null, myObject2[0].p_pic);
                        Btn_Download.transform.Find("Background").GetComponent<Image>().enabled = false;
                        go.GetComponent<Toggle>().enabled = false;
                    }
                    if (GlobalData.Platform == "and")
                    {
                        WTMonoSingleton<ResourcesListModuleController>.Instance.DownListAdd(myObject2[0].andAddr, myObject2[0].andSize, IconTexurte, pid, null, myObject2[0].p_pic);
                        Btn_Download.transform.Find("Background").GetComponent<Image>().enabled = false;
                        go.GetComponent<Toggle>().enabled = false;
                    }
                    if (GlobalData.Platform == "pc")
                    {
                        WTMonoSingleton<ResourcesListModuleController>.Instance.DownListAdd(myObject2[0].winAddr, myObject2[0].winSize, IconTexurte, pid, null, myObject2[0].p_pic);
                        Btn_Download.transform.Find("Background").GetComponent<Image>().enabled = false;
                        go.GetComponent<Toggle>().enabled = false;
                    }
                }

            }
        }

        /// <summary>
        /// 退出资源商店
        /// </summary>
        /// <param name="go"></param>
        public void OnExit(GameObject go)
        {
            // When both the business store panel and the resources icon button exist, the icon
            // button is hidden.
            if (GameObject.Find("2D_UI/Layer_1/BusinessStorePanel4") && GameObject.Find("2D_UI/Layer_3/Btn_ResourcesIcon/Btn_ResourcesIcon"))
            {
                if (!WTMonoSingleton<AssetStoreModuleControllerBusiness4>.Instance.ClassificationTitleIsDown)
                {
                }
                GameObject.Find("2D_UI/Layer_3/Btn_ResourcesIcon/Btn_ResourcesIcon").SetActive(false);
            }
            // ShowEntry(false) undoes Init's ShowEntry(true) only when the search module is active
            // or the user module is current with a successful login.
            if (WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance._searchModule != null && WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance._searchModule.activeSelf)
            {
                WTMonoSingleton<ResourcesListModuleController>.Instance.ShowEntry(false);
            }
            if (GlobalData.CurrentState == "UserModule" && GlobalData.isLogin == "Success")
            {
                WTMonoSingleton<ResourcesListModuleController>.Instance.ShowEntry(false);
            }
            // Unsubscribing before the panel is destroyed stops list notifications from reaching
            // this page.
            WTMonoSingleton<ResourcesListModuleController>.Instance.uistateHandle -= ResourcesDetailsCommentsBusinesUI;
            ClientStartManager.ClientStartManager.panelListAnd.Remove(ResourcesDetailsCommentsPanel);
            // The panel is removed from the list first, then destroyed immediately rather than at
            // frame end, so checks made later in the same frame already see it as gone.
            UnityEngine.Object.DestroyImmediate(ResourcesDetailsCommentsPanel);
            if (WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance != null && WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.themeResourceBtnState != null)
            {
                // The store's themeResourceBtnState delegate, when set, runs after the panel is
                // gone.
                WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.themeResourceBtnState();
            }
        }

        //评论数据结构
        public class CommentsListData
        {

            /// <summary>
            /// Property names match the comment JSON keys that LitJson maps onto them. Every field,
            /// including com_rate and com_likes, is kept as a string and parsed only where it is
            /// used.
            /// </summary>
            public string com_id { get; set; }
            public string com_detail { get; set; }
            public string com_create_time { get; set; }
            public string com_rate { get; set; }
            public string com_likes { get; set; }
            public string author_name { get; set; }
            public string author_portrait { get; set; }
            public string user_name { get; set; }
            public string user_img { get; set; }
            public override string ToString()
            {
                // Formats every field as name:value pairs separated by semicolons, as used in log
                // output.
                return string.Format("com_id:{0};com_detail:{1};com_create_time:{2};com_rate:{3};com_likes:{4};author_name:{5};author_portrait:{6};user_name:{7};user_img:{8}", com_id, com_detail, com_create_time, com_rate, com_likes, author_name, author_portrait, user_name, user_img);
            }
        }

    }
}
