/*
 * Shows the detail screen for one news item. GetInformationDetailData fetches the item by id and
 * keeps only the first element of the returned JSON array in InformationDetailData. Show then
 * builds one of two layouts depending on whether n_video is empty: an article layout (InitWrite
 * plus the DealWriteContent coroutine) or a video layout (InitVideo). After that it fills the
 * shared header, reloads comments through InitComment and loads recommended products through
 * InitRandom. Each server request here that goes through the shared NetWorkManagerModuleController
 * stages its fields with WriteData and then calls WriteSend, and several of the resulting
 * coroutines are kept in InformationIens so ExitInformation can stop them before clearing all
 * cached state. Update polls two things every frame: the scroll position of the last comment's
 * divider, which triggers loading the next comment page, and the touch keyboard status, which
 * triggers sending a reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Core.Common;
using Assets.Script.Modules.AssetStoreModule;
using Assets.Script.Modules.ClientStartManager;
using Assets.Script.Modules.CommonModule;
using Assets.Script.Modules.RescourcesDetailModule;
using Assets.Script.Modules.UserModule;
using Assets.Script.Modules.ResourcesActiveModule;
using Assets.Script.NetWorkManagerModule;
using LitJson;
using UGUIEventModule;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using WTFramework;
using System.Text.RegularExpressions;
using System.IO;

namespace Assets.Script.Modules.InformationDetailModule
{
    using ClientStartManager = Assets.Script.Modules.ClientStartManager.ClientStartManager;

    /// <summary>
    /// Singleton MonoBehaviour, so a single controller instance holds the state of the detail
    /// screen that is currently open, and each open replaces the panel references below.
    /// </summary>
    public class InformationDetailModuleController : WTMonoSingleton<InformationDetailModuleController>
    {
        /// <summary>
        /// Optional callback. If it is assigned, it is invoked with the item's n_views string once
        /// the detail JSON has been parsed and Show has run.
        /// </summary>
        public DealClickInformationFinish FinishGetInformationData = null;

        //声明资讯详情UI对象
        public GameObject ShareListPanel;
        /// <summary>
        /// Root of the panel built by InitWrite or InitVideo. ExitInformation destroys it, and the
        /// share panel is parented under it.
        /// </summary>
        public GameObject InformationDetailPanel;


        //上部状态栏对象
        public GameObject TitleText;
        /// <summary>
        /// The header references from here down are looked up by path inside the freshly
        /// instantiated panel each time InitWrite or InitVideo runs.
        /// </summary>
        public GameObject LOGOTexture;
        public GameObject AuthorNameText;
        public GameObject TimeText;
        public GameObject BrowseCountText;
        public GameObject RecommendRoot;
        public GameObject CommentRoot;
        public GameObject AllText;

        public GameObject Btn_Back;
        public GameObject Btn_Share;
        public GameObject Btn_Comment;

        /// <summary>
        /// The currently shown item. It is null outside the span between a detail response and
        /// ExitInformation, and most methods below dereference it, so they must only run while a
        /// screen is open.
        /// </summary>
        public InformationData InformationDetailData = null;

        /// <summary>
        /// Last comment page parsed by InitComment, sorted newest first by SortInTime.
        /// </summary>
        public InformationComment[] CommentData = null;

        public GameObject RecommendTitle;

        public GameObject CommentTitle;

        public GameObject Disclaimer;

        /// <summary>
        /// Coroutine enumerators keyed by a label or a protocol path plus an id. ExitInformation
        /// stops every stored entry and then clears the dictionary.
        /// </summary>
        public Dictionary<string, IEnumerator> InformationIens = new Dictionary<string, IEnumerator>();

        /// <summary>
        /// The TextContent node. DealWriteContent inserts text and image items into it, and
        /// OnShareResourcesClick reads the text items back from it.
        /// </summary>
        public GameObject InformationContentRoot;

        /// <summary>
        /// Pieces of n_content after splitting on the two tag delimiters. Pieces at odd indexes (1,
        /// 3, 5...) sit between delimiters and are treated as possible image file names.
        /// </summary>
        public string[] InformationContent = null;

        /// <summary>
        /// Number of pieces DealWriteContent has handled so far. Each piece adds exactly one in the
        /// first pass, and the second pass waits until the count equals InformationContent.Length.
        /// </summary>
        public int Count = 0;

        /// <summary>
        /// Downloaded article images keyed by the piece string they came from. The second pass of
        /// DealWriteContent only renders an image when a non-null texture is stored here.
        /// </summary>
        public Dictionary<string, Texture2D> ContentTextures = new Dictionary<string, Texture2D>();


        /// <summary>
        /// Banner button in the video layout. Tapping it plays the video, and its parent's height
        /// is the threshold SliderTopBar compares against.
        /// </summary>
        public GameObject Btn_Video;

        /// <summary>
        /// RawImage child of the banner that shows the video cover picture.
        /// </summary>
        public GameObject VedioTexture;

        /// <summary>
        /// Top bar inside the scrolling content of the video layout. It is shown while the banner
        /// is in view.
        /// </summary>
        public GameObject TopBar;

        /// <summary>
        /// Top bar fixed outside the scroll view of the video layout. SliderTopBar shows it once
        /// the banner has scrolled away.
        /// </summary>
        public GameObject TopBar1;

        public GameObject Btn_Back1;

        public GameObject Btn_Share1;

        public GameObject ShowVideoMessage;

        /// <summary>
        /// Title rect, only looked up in the video layout.
        /// </summary>
        public RectTransform Title;

        /// <summary>
        /// Divider image ("1_line") of the last comment in the most recently loaded page. Update
        /// watches its position to decide when to request the next page.
        /// </summary>
        private Image lastCommentImage;

        /// <summary>
        /// Comment page number sent as "frequency". It is reset to 1 before a full reload and
        /// incremented after each page that contains comments.
        /// </summary>
        private int commentFrequency = 1;

        /// <summary>
        /// Set to true once a comment page has finished building. Only while it is true does Update
        /// advance the paging timer.
        /// </summary>
        public bool isFinish = false;

        /// <summary>
        /// Seconds accumulated since the last page finished. Update requires more than 1 before it
        /// requests another page.
        /// </summary>
        private float timer = 0;

        /// <summary>
        /// 初始化UI面板
        /// </summary>
        public void InitWrite()
        {
            // Builds the article layout from its prefab. This must run before DealWriteContent,
            // which writes into the references found here.
            var panelObject = Resources.Load("UI/7_Information/WritingInformationPanel") as GameObject;
            InformationDetailPanel = Instantiate(panelObject);
            InformationDetailPanel.name = "InformationDetailPanel";
            // The panel only works under the 2D_UI/Layer_3 canvas layer. If that layer is absent,
            // the instance is destroyed and the method returns before any child lookup.
            var layer3 = GameObject.Find("2D_UI/Layer_3");
            if (layer3)
            {
                InformationDetailPanel.transform.SetParent(layer3.transform);
                InformationDetailPanel.transform.SetAsLastSibling();
                UITools.FullParent(InformationDetailPanel);
                ClientStartManager.panelListAnd.Add(InformationDetailPanel);
                if (GlobalData.isIphoneX)
                {
                    // On iPhone X the bottom edge is pushed 102 units below the parent to reach
                    // past the home indicator area.
                    InformationDetailPanel.GetComponent<RectTransform>().offsetMin = new Vector2(0, -102);
                }
            }
            else
            {
                Destroy(InformationDetailPanel);
                ClientStartManager.panelListAnd.Remove(InformationDetailPanel);
                return;
            }
            ClientStartManager.panelListAnd.Add(InformationDetailPanel);
            // The scroll view height is the root UI height minus 316 units for the fixed bars; for
            // example, a root height of 1920 gives 1604.
            InformationDetailPanel.transform.Find("ScrollAll").GetComponent<RectTransform>().sizeDelta = new Vector2(0, GameObject.Find("2D_UI").GetComponent<RectTransform>().sizeDelta.y - 316);
            // The node named "Recommend1" is used as the comment list root, and the node named
            // "TitleCompilation1" as the recommendation heading.
            CommentRoot = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/Recommend1").gameObject;
            RecommendTitle = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/TitleCompilation1").gameObject;
            Disclaimer = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/TextContent/Text").gameObject;
            CommentTitle = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/TitleCompilation2").gameObject;
            TitleText = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/Title/Text").gameObject;
             LOGOTexture = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/TextContent/LOGO/LOGO/RawImage").gameObject;
             AuthorNameText = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/TextContent/LOGO/Text_Name").gameObject;
             TimeText = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/TextContent/LOGO/ReadingVolume/Time").gameObject;
             BrowseCountText = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/TextContent/LOGO/ReadingVolume/Text").gameObject;
             RecommendRoot = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/ScrollRecommend/Viewport/Content").gameObject;
             AllText = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/Recommend2/AllText/AllText").gameObject;
            InformationContentRoot = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/TextContent").gameObject;
            Btn_Back = InformationDetailPanel.transform.Find("TopBar/TopBar2/Btn_Back").gameObject;
            // Back, share and comment buttons get listeners on this new instance. The share lambda
            // captures the panel so the share sheet opens on top of it.
            Btn_Back.GetComponent<Button>().onClick.AddListener(ExitInformation);
            Btn_Share = InformationDetailPanel.transform.Find("TopBar/TopBar2/Btn_share").gameObject;
            Btn_Share.GetComponent<Button>().onClick.AddListener(() => { InitShareListPanel(InformationDetailPanel); });
            Btn_Comment = InformationDetailPanel.transform.Find("CommentTableBar/Btn_Comment").gameObject;
            Btn_Comment.GetComponent<Button>().onClick.AddListener(OnEvaluation);
            // The lower sections stay hidden until DealWriteContent has finished laying out the
            // body. It activates them again at its end.
            Disclaimer.SetActive(false);
            RecommendTitle.SetActive(false);
            CommentTitle.SetActive(false);
            RecommendRoot.SetActive(false);
            CommentRoot.SetActive(false);
            AllText.SetActive(false);
        }

       
        /// <summary>
        /// 初始化UI面板
        /// </summary>
        public void InitVideo()
        {
            // Builds the video layout. Unlike the article layout, it has a banner with the cover
            // image and two top bars, and the body is a single text field.
            var panelObject = Resources.Load("UI/7_Information/VideoInformationPanel") as GameObject;
            InformationDetailPanel = Instantiate(panelObject);
            InformationDetailPanel.name = "InformationDetailPanel";
            var layer3 = GameObject.Find("2D_UI/Layer_3");
            if (layer3)
            {
                InformationDetailPanel.transform.SetParent(layer3.transform);
                InformationDetailPanel.transform.SetAsLastSibling();
                UITools.FullParent(InformationDetailPanel);
                ClientStartManager.panelListAnd.Add(InformationDetailPanel);
                if (GlobalData.isIphoneX)
                {
                    InformationDetailPanel.GetComponent<RectTransform>().offsetMin = new Vector2(0, -102);
                    // On iPhone X the video panel also extends 72 units past the top edge, and the
                    // two top bars are repositioned below.
                    InformationDetailPanel.GetComponent<RectTransform>().offsetMax = new Vector2(0, 72);
                }
            }
            else
            {
                Destroy(InformationDetailPanel);
                ClientStartManager.panelListAnd.Remove(InformationDetailPanel);
                return;
            }
            ClientStartManager.panelListAnd.Add(InformationDetailPanel);
            if (GlobalData.isIphoneX)
            {
                InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/TOP/TopBar").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -124f);
                InformationDetailPanel.transform.Find("TopBar/TopBar2").GetComponent<RectTransform>().anchoredPosition=new Vector2(0,-51.7f);
            }
            InformationDetailPanel.transform.Find("ScrollAll").GetComponent<RectTransform>().sizeDelta = new Vector2(0, GameObject.Find("2D_UI").GetComponent<RectTransform>().sizeDelta.y - 316);
           
            CommentRoot = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/Recommend1").gameObject;
            TitleText = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/Title/Text").gameObject;
            LOGOTexture = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/TextContent/LOGO/LOGO/RawImage").gameObject;
            AuthorNameText = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/TextContent/LOGO/Text_Name").gameObject;
            TimeText = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/TextContent/LOGO/ReadingVolume/Time").gameObject;
            BrowseCountText = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/TextContent/LOGO/ReadingVolume/Text").gameObject;
            RecommendRoot = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/ScrollRecommend/Viewport/Content").gameObject;
            AllText = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/Recommend2/AllText/AllText").gameObject;
            ShowVideoMessage = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/TextContent/Text/T_Message").gameObject;
            Title = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/Title").GetComponent<RectTransform>();
            // The banner is the button that plays the video. Its RawImage child receives the cover
            // texture in Show.
            Btn_Video = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/TOP/Banner").gameObject;
            Btn_Video.GetComponent<Button>().onClick.AddListener(PlayVideo);

            VedioTexture = Btn_Video.transform.Find("RawImage").gameObject;

            // Both top bars get the same back and share handlers, so whichever bar SliderTopBar
            // leaves visible behaves the same.
            TopBar = InformationDetailPanel.transform.Find("ScrollAll/Viewport/Content/TOP/TopBar").gameObject;
            Btn_Back = TopBar.transform.Find("TopBar1/Btn_Back").gameObject;
            Btn_Back.GetComponent<Button>().onClick.AddListener(ExitInformation);
            Btn_Share = TopBar.transform.Find("TopBar1/Btn_share").gameObject;
            Btn_Share.GetComponent<Button>().onClick.AddListener(()=> {InitShareListPanel(InformationDetailPanel);});

            TopBar1 = InformationDetailPanel.transform.Find("TopBar").gameObject;
            Btn_Back1 = TopBar1.transform.Find("TopBar2/Btn_Back").gameObject;
            Btn_Back1.GetComponent<Button>().onClick.AddListener(ExitInformation);
            Btn_Share1 = TopBar1.transform.Find("TopBar2/Btn_share").gameObject;
            Btn_Share1.GetComponent<Button>().onClick.AddListener(() => { InitShareListPanel(InformationDetailPanel); });

            Btn_Comment = InformationDetailPanel.transform.Find("CommentTableBar/Btn_Comment").gameObject;
            Btn_Comment.GetComponent<Button>().onClick.AddListener(OnEvaluation);
        }

        /// <summary>
        /// Plays the video at StorageAddress + RPC_C2G_NewsPics + n_video. The URL is logged, and
        /// the work is handed to the PlayMoves coroutine.
        /// </summary>
        private void PlayVideo()
        {
            Debug.Log("播放视屏" + GlobalData.StorageAddress + Protocol.RPC_C2G_NewsPics + InformationDetailData.n_video);
            StartCoroutine("PlayMoves");
        }

        /// <summary>
        /// Waits for the end of the frame before handing control to the platform full-screen
        /// player. A tap on the player cancels playback.
        /// </summary>
        IEnumerator PlayMoves()
        {
            yield return new WaitForEndOfFrame();
            Handheld.PlayFullScreenMovie(GlobalData.StorageAddress + Protocol.RPC_C2G_NewsPics + InformationDetailData.n_video, Color.black, FullScreenMovieControlMode.CancelOnInput);
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// 评价资讯
        /// </summary>
        public void OnEvaluation()
        {
            // The login state is a string. "Success" opens the comment input panel, "None" opens
            // the sign-in screen, and any other value does nothing.
            if (GlobalData.isLogin == "Success")
            {
                Debug.Log("开启评价面板");
                // Reuses the resource-module comment input prefab, renamed for this screen. It is
                // registered in panelListAnd even when Layer_3 is missing.
                var panelPrefab = Resources.Load("UI/6_ResourceDetailModule/ResourceCommentInputPanel") as GameObject;
                panelPrefab = Instantiate(panelPrefab);
                panelPrefab.name = "InformationCommentInputPanel";
                var layer3 = GameObject.Find("2D_UI/Layer_3");
                if (layer3 != null)
                {
                    panelPrefab.transform.SetParent(layer3.transform);
                    UITools.FullParent(panelPrefab);
                }
                ClientStartManager.panelListAnd.Add(panelPrefab);
                // Each lambda captures this particular input panel, so the back, send and
                // character counter handlers all act on the instance they were created for.
                panelPrefab.transform.Find("TopBar/TopBar/Btn_Back").gameObject.GetComponent<Button>().onClick.AddListener(() => { OnResourceEvaluationBack(panelPrefab); });
                panelPrefab.transform.Find("TopBar/TopBar/Btn_ResourcesIcon").gameObject.GetComponent<Button>().onClick.AddListener(() => { OnSendResourceEvaluation(panelPrefab); });
                panelPrefab.transform.Find("InputField").GetComponent<InputField>().onValueChanged.AddListener((string str) => { OnValueChanged(str, panelPrefab); });
                // The counter starts at "0/90", which matches the 90-character limit enforced in
                // OnSendResourceEvaluation.
                panelPrefab.transform.Find("InputField/Text (1)").GetComponent<Text>().text = "0/90";
            }
            else if (GlobalData.isLogin == "None")
            {
                WTMonoSingleton<UserModuleController>.Instance.SigninInterface();
            }
        }

        /// <summary>
        /// 评论字数改变事件
        /// </summary>
        public void OnValueChanged(string str, GameObject go)
        {
            // Rewrites the counter after each edit; for example, 12 typed characters show "12/90".
            go.transform.Find("InputField/Text (1)").GetComponent<Text>().text = str.Length + "/90";
        }

        /// <summary>
        /// 资源评价返回
        /// </summary>
        public void OnResourceEvaluationBack(GameObject go)
        {
            Destroy(go);
            ClientStartManager.panelListAnd.Remove(go);

        }

        /// <summary>
        /// 发送评价事件
        /// </summary>
        public void OnSendResourceEvaluation(GameObject go)
        {
            
            // The send button is disabled first to block repeated taps. It is re-enabled only when
            // validation fails, because on success the whole panel is destroyed below.
            go.transform.Find("TopBar/TopBar/Btn_ResourcesIcon").gameObject.GetComponent<Button>().enabled=false;
            string msg = go.transform.Find("InputField").GetComponent<InputField>().text;
            // Accepted length is 1 to 90 characters. An empty message or an over-long one shows a
            // prompt and returns without sending.
            if (msg.Length <= 0 || msg.Length > 90)
            {
                Debug.Log("请输入内容");
                WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("请输入评价内容");
                WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod(Vector3.zero, PromptModuleController.PromptType.NoneCircular);
                go.transform.Find("TopBar/TopBar/Btn_ResourcesIcon").gameObject.GetComponent<Button>().enabled = true;
                return;
            }
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("comment_content", msg);
            // The comment targets the current item's nid, with the comments_sign "news" marking it
            // as a news comment.
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("targetId", InformationDetailData.nid);
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("comments_sign", "news");
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("ip", ClientStartManager.ipAddr);
            Debug.Log("pid" + InformationDetailData.nid);
            ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_CreateComments), (textureobj) =>
            {
                var www = textureobj as WWW;
                Debug.Log("评价资源：" + www.text);
                // The server replies with the literal "200" on success and "error" on failure.
                // Other replies produce no prompt.
                if (www.text == "200")
                {
                    Debug.Log("评价成功");
                    WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("评论成功");
                    WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod(Vector3.zero, PromptModuleController.PromptType.NoneCircular);

                    // The list is rebuilt from page 1 only when the comment section is visible. In
                    // the article layout it stays hidden until the body has loaded.
                    if (CommentRoot.activeInHierarchy)
                    {
                        commentFrequency = 1;
                        DestoryAllComment();
                        InitComment();
                    }
                }
                else if (www.text == "error")
                {
                    WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("评论失败");
                    WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod(Vector3.zero, PromptModuleController.PromptType.NoneCircular);
                }
            });
            // The input panel is destroyed right after the request starts, not when the reply
            // arrives. The callback only touches the comment list and never the destroyed panel.
            Destroy(go);
            ClientStartManager.panelListAnd.Remove(go);
        }



        /// <summary>
        /// 获取详情数据
        /// </summary>
        /// <param name="informationID"></param>
        public void GetInformationDetailData(string informationID)
        {
            // Requests the detail for one item id for the current user. Everything else on the
            // screen is built from this response.
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("news_id", informationID);
            ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_InformationDetail), (Obj) =>
            {
                var www = Obj as WWW;
                Debug.Log("资讯详情" + www.text);
                // The response is a JSON array. Only element 0 is used, so an empty array throws
                // here and Show never runs.
                InformationDetailData = JsonMapper.ToObject<InformationData[]>(www.text)[0];
                // Stores the item owner's uid, which SendComment sends as business_user_id with
                // every reply.
                business_user_id = InformationDetailData.uid;
                Show();
                if (FinishGetInformationData != null)
                {
                    FinishGetInformationData(InformationDetailData.n_views);
                }
            });
        }
        private void Show()
        {
            // Starts a fresh screen: comments restart at page 1 and the content counter restarts
            // at 0 so the wait in DealWriteContent can complete.
            commentFrequency = 1;
            Count = 0;
            // An empty or null n_video selects the article layout. Any other value selects the
            // video layout.
            if (string.IsNullOrEmpty(InformationDetailData.n_video))
            {
                InitWrite();
                // The coroutine is stored under a fixed key so ExitInformation can stop it if the
                // screen closes mid-load.
                InformationIens["DealWriteContent"] = DealWriteContent();
                StartCoroutine(InformationIens["DealWriteContent"]);
            }
            else
            {
                InitVideo();
                // The video layout starts with the in-content bar visible and the fixed bar
                // hidden. SliderTopBar swaps them as the user scrolls.
                TopBar.SetActive(true);
                TopBar1.SetActive(false);
                // The cover comes from the local picture cache at 1080x608 if it is there.
                // Otherwise a compressed 1080-wide copy is downloaded and then saved to the cache.
                if (WTMonoSingleton<LoadedPicturesData>.Instance.HasLoadedPicture(InformationDetailData.n_vid_cover))
                {
                    VedioTexture.GetComponent<RawImage>().texture = WTMonoSingleton<LoadedPicturesData>.Instance.LoadTextureFromLocal(InformationDetailData.n_vid_cover, 1080, 608);
                }
                else
                {
                    InformationIens[Protocol.RPC_C2G_NewsPics + InformationDetailData.n_vid_cover] = WTMonoSingleton<NetWorkManagerModuleController>.Instance.get_image(Protocol.RPC_C2G_NewsPics + WTMonoSingleton<UserModuleController>.Instance.GetCompressedPicture(InformationDetailData.n_vid_cover, 1080));
                    ACoroutineManager.StartCoroutineTask(InformationIens[Protocol.RPC_C2G_NewsPics + InformationDetailData.n_vid_cover], (obj) =>
                    {
                        var www = obj as WWW;
                        VedioTexture.GetComponent<RawImage>().texture = www.texture;
                        var rawRect = VedioTexture.transform.parent.parent.GetComponent<RectTransform>();
                        // Resizes the banner so its height follows the cover's aspect ratio at the
                        // current width; for example, width 1080 with a 1920x1080 cover gives 1080
                        // * 1080 / 1920 = 607.5.
                        rawRect.sizeDelta = new Vector2(rawRect.sizeDelta.x, rawRect.sizeDelta.x * www.texture.height / www.texture.width);
                        Debug.Log("视频" + rawRect.sizeDelta.x + "|" + www.texture.height + "|" + www.texture.width);
                        WTMonoSingleton<LoadedPicturesData>.Instance.SaveToLocal(InformationDetailData.n_vid_cover, www.texture);
                    });
                }
                // The video body is plain text, with only the &quot; entity turned back into a
                // double quote.
                ShowVideoMessage.GetComponent<Text>().text = InformationDetailData.n_content.Replace("&quot;", "\"");
                InformationDetailPanel.transform.Find("ScrollAll").GetComponent<ScrollRect>().onValueChanged.AddListener(SliderTopBar);
            }
            // Unity's boolean test is false for a missing or destroyed panel, so header filling
            // stops here in that case.
            if (!InformationDetailPanel)
            {
                return;
            }
            
            TitleText.GetComponent<Text>().text = InformationDetailData.n_title;
            // The author logo is read from the local cache at 88x88, or fetched at 88 pixels
            // through the asset store module.
            if (WTMonoSingleton<LoadedPicturesData>.Instance.HasLoadedPicture(InformationDetailData.n_logo))
            {
                LOGOTexture.GetComponent<RawImage>().texture = WTMonoSingleton<LoadedPicturesData>.Instance.LoadTextureFromLocal(InformationDetailData.n_logo, 88, 88);
            }
            else
            {
                WTMonoSingleton<AssetStoreModuleController>.Instance.GetUserLogo(LOGOTexture.GetComponent<RawImage>(), InformationDetailData.n_logo, 88);
            }
            AuthorNameText.GetComponent<Text>().text = InformationDetailData.n_author;
            TimeText.GetComponent<Text>().text = InformationDetailData.n_introduce_time;
            BrowseCountText.GetComponent<Text>().text = InformationDetailData.n_views;
            // Clears any old comments and loads page 1, then starts loading the recommended
            // products.
            DestoryAllComment();
            InitComment();
            InitRandom();
            InformationDetailPanel.SetActive(true);
            ClientStartManager.panelListAnd.Add(InformationDetailPanel);
        }

        /// <summary>
        /// Called on every scroll change of the video layout. It compares how far the content has
        /// scrolled up (CommentRoot's parent is the content node) with the height of the TOP block
        /// that holds the banner.
        /// </summary>
        private void SliderTopBar(Vector2 value)
        {
            // For example, with a TOP block 700 tall, scrolling the content 800 up shows the fixed
            // bar, and scrolling back to 600 restores the in-content bar. The activeSelf checks
            // avoid toggling again on every event.
            if (CommentRoot.transform.parent.GetComponent<RectTransform>().anchoredPosition3D.y > Btn_Video.transform.parent.GetComponent<RectTransform>().sizeDelta.y)
            {
                if (TopBar.activeSelf)
                {
                    TopBar.SetActive(false);
                    TopBar1.SetActive(true);
                }
            }
            else
            {
                if (!TopBar.activeSelf)
                {
                    TopBar.SetActive(true);
                    TopBar1.SetActive(false);
                }
            }

        }

        /// <summary>
        /// 处理富文本内容
        /// </summary>
        /// <returns></returns>
        IEnumerator DealWriteContent()
        {
            // Splits the decoded body on both delimiters; for example, "Hello</a.jpg/>World"
            // becomes ["Hello", "a.jpg", "World"], and index 1 is then checked as an image name.
            InformationContent = InformationDetailData.n_content.Replace("&quot;", "\"").Split(new string[] { "</", "/>" }, StringSplitOptions.None);
            for (int i = 0; i < InformationContent.Length; i++)
            {
                // Empty pieces, such as those from two adjacent delimiters, are counted and
                // skipped in both passes.
                if (InformationContent[i] == string.Empty)
                {
                    Count += 1;
                    continue;
                }
                // Only odd indexes can hold images. Even pieces are always body text and are just
                // counted here.
                if ((i + 1) % 2 == 0)
                {
                    if (IsImage(InformationContent[i]))
                    {
                        // An image already in ContentTextures, for example a name repeated in the
                        // body, is counted without loading it again.
                        if (ContentTextures.ContainsKey(InformationContent[i]))
                        {
                            Count++;
                            continue;
                        }
                        if (WTMonoSingleton<LoadedPicturesData>.Instance.HasLoadedPicture(InformationContent[i]))
                        {
                            // For a locally cached image, the cache coroutine is awaited before
                            // the piece is counted.
                            yield return StartCoroutine(WTMonoSingleton<LoadedPicturesData>.Instance.LoadLocalFromWWW(InformationContent[i], null, i, null));
                            Count += 1;
                        }
                        else
                        {
                            // Otherwise the image is downloaded from StorageAddress +
                            // RPC_C2G_NewsPics + name, and the loop waits for the download to
                            // finish.
                            var www = new WWW(GlobalData.StorageAddress + Protocol.RPC_C2G_NewsPics + InformationContent[i]);
                            yield return www;
                            // The piece is counted before checking the error, so a failed download
                            // still lets the wait below finish. That piece then falls back to text
                            // in the second pass.
                            Count++;
                            if (www.error != null)
                            {
                                continue;
                            }
                            if (ContentTextures.ContainsKey(InformationContent[i]))
                            {
                                ContentTextures[InformationContent[i]] = www.texture;
                            }
                            else
                            {
                                ContentTextures.Add(InformationContent[i], www.texture);
                            }
                            // Successful downloads are stored both in memory for this screen and
                            // in the local picture cache for later opens.
                            WTMonoSingleton<LoadedPicturesData>.Instance.SaveToLocal(InformationContent[i], www.texture);
                        }
                    }
                    else
                    {
                        Count += 1;
                    }
                }
                else
                {
                    Count += 1;
                }
                // One frame is yielded per piece, so a long body spreads its work over several
                // frames.
                yield return null;
            }

            Debug.Log(Count + "数量" + InformationContent.Length);
            // Blocks until every piece has been counted, since the second pass must see the final
            // state of ContentTextures.
            while (Count != InformationContent.Length)
            {
                yield return null;
            }
            // The second pass creates the UI in body order. Text pieces are merged by
            // LoadWriteText, and images become separate tappable items.
            for (int i = 0; i < InformationContent.Length; i++)
            {

                if (InformationContent[i] == string.Empty)
                {
                    continue;
                }
                if (((i + 1) % 2) == 0)
                {
                    if (ContentTextures.ContainsKey(InformationContent[i]) && ContentTextures[InformationContent[i]] != null)
                    {
                        var panelObject = Resources.Load("UI/0_CommonModule/DetailsImageItem") as GameObject;
                        panelObject = Instantiate(panelObject);
                        // The insertion index is childCount - 2, so new items always go before the
                        // last two children of TextContent and those two stay at the end.
                        var Index = InformationContentRoot.transform.childCount - 2;
                        panelObject.name = "DetailsImageItem" + Index;
                        var image = ContentTextures[InformationContent[i]];
                        panelObject.transform.Find("Image/RawImage").GetComponent<RawImage>().texture = image;
                        panelObject.transform.SetParent(InformationContentRoot.transform);
                        UITools.StretchBottom(panelObject);
                        LayoutRebuilder.ForceRebuildLayoutImmediate(InformationContentRoot.GetComponent<RectTransform>());
                        var panel = panelObject.GetComponent<RectTransform>();
                        // Image height follows the texture's aspect ratio over the width minus 96
                        // units of padding; for example, width 1080 and an 800x600 image give 984
                        // * 600 / 800 = 738. The layout is rebuilt first so the stretched width is
                        // already known.
                        panel.sizeDelta = new Vector2(panel.sizeDelta.x, (panel.sizeDelta.x - 96) * image.height / image.width);
                        panelObject.transform.SetSiblingIndex(Index);
                        // Each image item captures its own texture, and tapping it opens the
                        // full-screen viewer.
                        panelObject.transform.Find("Image").GetComponent<Button>().onClick.AddListener(() => { ShowImage(image); });
                    }
                    else
                    {
                        // An odd piece with no texture (not an image name, or a failed download)
                        // gets its delimiters put back, so "b" becomes "</b/>" and is shown as
                        // text.
                        InformationContent[i] = "</" + InformationContent[i] + "/>";
                        LoadWriteText(i);
                    }
                }
                else
                {
                    LoadWriteText(i);
                }
                yield return null;
            }
            // The body is complete, so the sections hidden in InitWrite are shown again.
            AllText.SetActive(true);
            Disclaimer.SetActive(true);
            RecommendTitle.SetActive(true);
            CommentTitle.SetActive(true);
            RecommendRoot.SetActive(true);
            CommentRoot.SetActive(true);
            Debug.Log("内容加载结束");
        }

        /// <summary>
        /// Opens a full-screen image viewer on Layer_3 and hands the texture to an ImageController
        /// added to it.
        /// </summary>
        private void ShowImage(Texture texture)
        {
            var panelpre = Resources.Load("UI/6_ResourceDetailModule/ResourcesImagePanel") as GameObject;
            panelpre = Instantiate(panelpre);
            panelpre.name = "ResourcesImagePanel";
            panelpre.transform.SetParent(GameObject.Find("2D_UI/Layer_3").transform);
            UITools.FullParent(panelpre);
            panelpre.AddComponent<ImageController>().Init(panelpre, texture);
        }

        /// <summary>
        /// Appends piece a to the body. If the child just before the insertion point already has a
        /// DetailsText, the piece is added to that text; otherwise a new text item is created.
        /// </summary>
        private void LoadWriteText(int a)
        {
            var Index = InformationContentRoot.transform.childCount - 2;
            // For example, with 5 children the index is 3, and child 2 is checked. Index 0 always
            // creates a new item because there is no earlier child to extend.
            if (Index > 0 && InformationContentRoot.transform.GetChild(Index - 1).transform.Find("DetailsText") != null)
            {
                InformationContentRoot.transform.GetChild(Index - 1).transform.Find("DetailsText").GetComponent<Text>().text += InformationContent[a];
            }
            else
            {
                var panelObject = Resources.Load("UI/0_CommonModule/DetailsTextItem") as GameObject;
                panelObject = Instantiate(panelObject);
                panelObject.name = "DetailsTextItem" + Index;
                panelObject.transform.Find("DetailsText").GetComponent<Text>().text = InformationContent[a];
                panelObject.transform.SetParent(InformationContentRoot.transform);
                UITools.StretchBottom(panelObject);
                panelObject.transform.SetSiblingIndex(Index);
            }
        }


        /// <summary>
        /// Compares the extension from Path.GetExtension, which includes the dot, against the list
        /// by exact string equality. The check is case-sensitive, so "a.JPG" gives ".JPG" and is
        /// not treated as an image.
        /// </summary>
        private bool IsImage(string str)
        {
            string[] format = new string[] { ".jpeg", ".gif", ".jpg", ".png", ".bmp", ".pic", ".tiff", ".ico", ".iff", ".lbm", ".mag", ".mac", ".mpt", ".opt" };
            string extension = Path.GetExtension(str);
            for (int i = 0; i < format.Length; i++)
            {
                if (extension == format[i])
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// 清除之前评论
        /// </summary>
        private void DestoryAllComment()
        {
            // Unity defers Destroy to the end of the frame, so childCount stays the same during
            // the loop and every child is visited.
            for (int i = 0; i < CommentRoot.transform.childCount; i++)
            {
                Destroy(CommentRoot.transform.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// 初始化评论
        /// </summary>
        private void InitComment()
        {
            // Clearing isFinish stops Update from asking for another page while this request is
            // pending.
            isFinish = false;
            // Requests page commentFrequency of the comments on this item. Each call appends a
            // page to CommentRoot, so a full reload must call DestoryAllComment and reset the page
            // number first.
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("frequency", commentFrequency.ToString());
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("comments_sign", "news");
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("targetId", InformationDetailData.nid);
            InformationIens[Protocol.RPC_C2G_ShowComments] = WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_ShowComments);
            ACoroutineManager.StartCoroutineTask(InformationIens[Protocol.RPC_C2G_ShowComments], (Obj) =>
            {
                var www = Obj as WWW;
                Debug.Log(www.text + "评论");
                // The response is parsed as an array. A page with comments is sorted and appended,
                // and an empty page leaves the list as it is.
                CommentData = JsonMapper.ToObject<InformationComment[]>(www.text);
                Debug.Log(CommentData.Length);
                if (CommentData.Length > 0)
                {
                    SortInTime(ref CommentData);
                    for (int i = 0; i < CommentData.Length; i++)
                    {
                        var panelObject = Resources.Load("UI/7_Information/CommentItem2") as GameObject;
                        panelObject = Instantiate(panelObject);
                        // Each item is named after its comment id. GiveUp reads that name three
                        // levels above the Like node, and SendComment sends it as comments_id.
                        panelObject.name = CommentData[i].nc_id;
                        panelObject.transform.SetParent(CommentRoot.transform);
                        UITools.StretchBottom(panelObject);
                        panelObject.transform.Find("User/UserName").GetComponent<Text>().text = CommentData[i].username;
                        if (WTMonoSingleton<LoadedPicturesData>.Instance.HasLoadedPicture(CommentData[i].user_img))
                        {
                            panelObject.transform.Find("User/Logo/RawImage").GetComponent<RawImage>().texture = WTMonoSingleton<LoadedPicturesData>.Instance.LoadTextureFromLocal(CommentData[i].user_img, 58, 58);

                        }
                        else
                        {
                            WTMonoSingleton<AssetStoreModuleController>.Instance.GetUserLogo(panelObject.transform.Find("User/Logo/RawImage").GetComponent<RawImage>(), CommentData[i].user_img, 58);
                        }
                        panelObject.transform.Find("Comment/T_Comment").GetComponent<Text>().text = CommentData[i].comment_content;
                        panelObject.transform.Find("Comment/UserNameTime/Time/Text").GetComponent<Text>().text = CommentData[i].comment_time;
                        panelObject.transform.Find("Comment/UserNameTime/Like/Text").GetComponent<Text>().text = CommentData[i].comment_likes;
                        // The like toggle passes its Like node to GiveUp, which finds the count
                        // text and the toggle again from it.
                        panelObject.transform.Find("Comment/UserNameTime/Like/Toggle").GetComponent<Toggle>().onValueChanged.AddListener((isSelect) => { GiveUp(isSelect, panelObject.transform.Find("Comment/UserNameTime/Like").gameObject); });
                        if (CommentData[i].nc_id == "17")
                        {
                            Debug.Log("点赞次数" + CommentData[i].comment_likes);
                        }
                        // The reply button passes the comment item itself, so SendComment sees a
                        // name without "|" and posts a reply to the comment.
                        panelObject.transform.Find("Comment/UserNameTime/Btn_Comment").GetComponent<Button>().onClick.AddListener(() => { OnReplyBtnClick(panelObject); });
                        // Replies are fetched only when the reply count is not "0". Each fetch is
                        // stored under the protocol path plus the comment id.
                        if (CommentData[i].comment_replies != "0")
                        {
                            InformationIens[Protocol.RPC_C2G_CommentsReplies + CommentData[i].nc_id] = WTMonoSingleton<RescourcesDetailModuleController>.Instance.WriteSend(CommentData[i].nc_id, Protocol.RPC_C2G_CommentsReplies);
                            ACoroutineManager.StartCoroutineTask(InformationIens[Protocol.RPC_C2G_CommentsReplies + CommentData[i].nc_id], (obj) =>
                            {
                                var resultWww = obj as WWW;
                                Debug.Log("资源评价数据" + resultWww.text);
                                CommentsReplies[] resultData = JsonMapper.ToObject<CommentsReplies[]>(resultWww.text);
                                if (resultWww.text != string.Empty && resultData.Length > 0)
                                {
                                    Debug.Log(JsonMapper.ToJson(resultData));
                                    // Replies are added in reverse order of the response under the
                                    // comment's Comment/Comment node.
                                    for (int j = resultData.Length - 1; j >= 0; j--)
                                    {
                                        var itemReply = Resources.Load("UI/7_Information/Text_CommenItem") as GameObject;
                                        itemReply = Instantiate(itemReply);
                                        itemReply.transform.SetParent(panelObject.transform.Find("Comment/Comment"));
                                        UITools.StretchBottom(itemReply);
                                        // Reply items are named "nc_id|cr_id". The "|" is how
                                        // SendComment tells a reply to a reply apart from a reply
                                        // to a comment.
                                        itemReply.name = resultData[j].nc_id + "|" + resultData[j].cr_id;
                                        itemReply.transform.Find("Text").GetComponent<Text>().text = resultData[j].cr_content;
                                        // Shows only the sender when the reply is addressed to the
                                        // sender or to nobody. Otherwise it shows the sender and
                                        // the recipient joined by the reply marker.
                                        if (resultData[j].to_username == resultData[j].from_username || string.IsNullOrEmpty(resultData[j].to_username))
                                        {
                                            itemReply.transform.Find("Name").GetComponent<Text>().text = resultData[j].from_username;
                                        }
                                        else
                                        {
                                            itemReply.transform.Find("Name").GetComponent<Text>().text = resultData[j].from_username + " 回复 " + resultData[j].to_username;
                                        }
                                        // The first child is renamed to the sender's uid.
                                        // SendComment sends that name as be_returned_user_id.
                                        itemReply.transform.GetChild(0).name = resultData[j].from_uid;
                                        itemReply.GetComponent<Button>().onClick.AddListener(() => { OnReplyBtnClick(itemReply); });
                                    }
                                }
                            });
                        }
                        panelObject.transform.GetChild(0).name = CommentData[i].uid;
                        // After the last item of the page, its divider becomes the scroll sentinel
                        // for Update, paging is re-armed, and the page number advances.
                        if (i == CommentData.Length - 1)
                        {
                            lastCommentImage = panelObject.transform.Find("1_line").GetComponent<Image>();
                            isFinish = true;
                            commentFrequency++;
                        }
                    }
                    // After a page with comments, the footer shows the all-shown message.
                    AllText.GetComponent<Text>().text = "已展示所有内容";
                }
                else
                {
                    // An empty page shows the no-comments message only when nothing is listed.
                    // After earlier pages, the footer keeps its current text.
                    if (CommentRoot.transform.childCount < 1)
                    {
                        AllText.GetComponent<Text>().text = "暂无评论";
                    }
                }
            });
        }
        /// <summary>
        /// 排序评论
        /// </summary>
        private void SortInTime(ref InformationComment[] datas)
        {
            // Bubble sort by nc_create_date, descending. Whenever item j is earlier than item j +
            // 1 they are swapped, so the newest comment ends up first.
            for (int i = 0; i < datas.Length - 1; i++)//排序趟数
            {
                for (int j = 0; j < datas.Length - 1 - i; j++)//比较次数
                {
                    // Convert.ToDateTime throws a FormatException for text it cannot parse, which
                    // ends the response callback before any item is built.
                    System.DateTime dt1 = Convert.ToDateTime(datas[j].nc_create_date);
                    System.DateTime dt2 = Convert.ToDateTime(datas[j + 1].nc_create_date);

                    if (DateTime.Compare(dt1, dt2) < 0)//前面的值小于后面的值
                    {
                        InformationComment temp = datas[j];//交换数据
                        datas[j] = datas[j + 1];
                        datas[j + 1] = temp;
                    }
                }
            }
        }

        /// <summary>
        /// 点赞
        /// </summary>
        public void GiveUp(bool isSelect, GameObject go)
        {
            // Sends a like (isSelect true, "1") or an unlike ("0") for the comment that owns this
            // Like node, then shows the count returned by the server.
            Debug.Log("点赞事件");
            Text text = go.transform.Find("Text").GetComponent<Text>();
            Toggle toggle = go.transform.Find("Toggle").GetComponent<Toggle>();
            // toggle.enabled serves as an in-flight flag: further changes are ignored until the
            // reply arrives.
            if (!toggle.enabled) return;//上次请求未返回（含失败还原）时不再发送
            toggle.enabled = false;
            var src = string.Empty;
            if (isSelect)
            {
                src = "1";
            }
            else
            {
                src = "0";
            }
            Debug.Log("id" + go.transform.parent.parent.parent.name);
            // The comment id is the name of the comment item three levels above the Like node
            // (Like, UserNameTime, Comment, item).
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("comments_id", go.transform.parent.parent.parent.name);
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("likes_sign", src);
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("ip", ClientStartManager.ipAddr);
            ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_CommentsLikes), (textureobj) =>
            {
                var www = textureobj as WWW;
                Debug.Log("提交收藏返回結果：" + www.text);
                // A literal "0" means failure. Setting isOn back fires onValueChanged again, but
                // toggle.enabled is still false at that point, so the re-entrant call stops at the
                // guard. It is only re-enabled on the next line.
                if (www.text == "0")
                {
                    Debug.Log("失败");
                    toggle.isOn = !isSelect;
                    toggle.enabled = true;
                }
                else
                {
                    toggle.enabled = true;
                    // Any other reply is parsed as a FabulousNumber, and its likes value replaces
                    // the displayed count.
                    var data = JsonMapper.ToObject<FabulousNumber>(www.text);
                    Debug.Log("成功");
                    text.text = data.likes.ToString();
                }
            });
        }

        /// <summary>
        /// 初始化推荐内容
        /// </summary>
        private void InitRandom()
        {
            //产品推荐
            InformationIens[Protocol.RPC_C2G_ProductRandomNew] = WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_ProductRandomNew);
            // Sends the user and this item's nid to the random-product endpoint, and stores the
            // coroutine so it can be stopped on exit.
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("nid", InformationDetailData.nid);

            ACoroutineManager.StartCoroutineTask(InformationIens[Protocol.RPC_C2G_ProductRandomNew], (Obj) =>
            {
                var www = Obj as WWW;
                Debug.Log("InformationRPC_C2G_ProductsRandom:" + www.text);
                // An "error" reply leaves the recommendation row empty.
                if (www.text == "error")
                {
                    return;
                }
                productsRandom[] resultData = JsonMapper.ToObject<productsRandom[]>(www.text);
                for (int i = 0; i < resultData.Length; i++)
                {
                    var panelObject = Resources.Load("UI/0_CommonModule/ModelContentItem3") as GameObject;
                    panelObject = Instantiate(panelObject);
                    panelObject.transform.SetParent(RecommendRoot.transform);
                    UITools.StretchBottom(panelObject);
                    InstantiateRandomProduct(panelObject, resultData[i]);
                }
                // A NestedScrollRect is added to the ScrollRecommend object two levels above the
                // item container, once the items exist.
                RecommendRoot.transform.parent.parent.gameObject.AddComponent<NestedScrollRect>();
            });
        }

        /// <summary>
        /// 实例化资讯详情中产品
        /// </summary>
        /// <param name="go"></param>
        public void InstantiateRandomProduct(GameObject go, productsRandom productsRandom)
        {
            // The product picture comes from the local cache at 400x400 if it is there. Otherwise
            // a compressed 400-pixel copy is downloaded.
            if (WTMonoSingleton<LoadedPicturesData>.Instance.HasLoadedPicture(productsRandom.p_pic))
            {
                go.transform.Find("Image/RawImage").GetComponent<RawImage>().texture = WTMonoSingleton<LoadedPicturesData>.Instance.LoadTextureFromLocal(productsRandom.p_pic, 400, 400);

            }
            else
            {
                var url = WTMonoSingleton<UserModuleController>.Instance.GetCompressedPicture(productsRandom.p_pic, 400);
                // The download enumerator is created once per URL key and then reused, so two
                // items with the same picture share one stored entry.
                if (!InformationIens.ContainsKey(Protocol.RPC_C2G_Products + url))
                {
                    InformationIens.Add(Protocol.RPC_C2G_Products + url, WTMonoSingleton<NetWorkManagerModuleController>.Instance.get_image(Protocol.RPC_C2G_Products + url));
                }
                ACoroutineManager.StartCoroutineTask(InformationIens[Protocol.RPC_C2G_Products + url], (textureobj) =>
                {
                    var www = textureobj as WWW;
                    go.transform.Find("Image/RawImage").GetComponent<RawImage>().texture = www.texture;
                    WTMonoSingleton<LoadedPicturesData>.Instance.SaveToLocal(url, www.texture);
                });
            }
            go.transform.Find("Text").GetComponent<Text>().text = productsRandom.p_name;
            // The product id is stored as the object name, and the click handler reads it back.
            go.name = productsRandom.pid;
            var button = go.GetComponent<Button>();
            // Old listeners are removed so the item only ever has the single handler added below.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => { IntoRandom(go.name); });
        }

        /// <summary>
        /// 进入资源详情
        /// </summary>
        /// <param name="str">资源ID</param>
        public void IntoRandom(string str)
        {
            // Closes this screen first, then asks for the product detail and hands the raw
            // response to the resource detail module.
            ExitInformation();
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("pid", str);
            WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("platform", GlobalData.Platform);
            ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_ProductDetailsNew), (Obj) =>
            {
                var www = Obj as WWW;
                Debug.Log("RPC_C2G_ProductDetails:" + www.text);
                if (www.text == "error")
                {
                    return;
                }
                // The pid is set on the resource module after its Show call, using the id captured
                // when the item was built.
                WTMonoSingleton<RescourcesDetailModuleController>.Instance.Show(true, www.text, null, false);
                WTMonoSingleton<RescourcesDetailModuleController>.Instance.pid = str;
                Debug.Log("RescourcesDetailModuleController.Instance.ResourcesID:" + str);
            });
        }

        /// <summary>
        /// 退出资讯详情
        /// </summary>
        public void ExitInformation()
        {
            // Closes an open touch keyboard so Update does not send a pending reply after the
            // screen is gone.
            if (keyBoard != null && keyBoard.active)
            {
                keyBoard.active = false;
                keyBoard = null;
            }
            lastCommentImage = null;
            Destroy(InformationDetailPanel);
            ClientStartManager.panelListAnd.Remove(InformationDetailPanel);
            // Each stored enumerator is stopped both on this MonoBehaviour and in
            // ACoroutineManager, because the enumerators were started through either one.
            foreach (var item in InformationIens)
            {
                StopCoroutine(item.Value);
                ACoroutineManager.StopCoroutineTask(item.Value);
            }
            // Clears every cache tied to this item. A later open therefore starts with no
            // textures, no content and a zero counter.
            InformationIens.Clear();
            ContentTextures.Clear();
            InformationDetailData = null;
            CommentData = null;
            InformationContent = null;
            Count = 0;
        }


        /// <summary>
        /// 初始化分享界面
        /// </summary>
        /// <param name="parent"></param>
        public void InitShareListPanel(GameObject parent)
        {
            // Builds the share sheet as a child of the given panel. Destroying that panel also
            // removes the sheet.
            var prefab = Resources.Load("UI/0_CommonModule/SharePanelItem") as GameObject;
            ShareListPanel = Instantiate(prefab);
            ShareListPanel.transform.SetParent(parent.transform);
            UITools.FullParent(ShareListPanel);
            ClientStartManager.panelListAnd.Add(ShareListPanel);
            // A click on the sheet's background closes it.
            UGUIEventListener.Get(ShareListPanel).onClick = ExitShareInformationPanel;

            // The first two share buttons are greyed out and get no handler. Only buttons 3 and 4
            // share.
            ShareListPanel.transform.Find("SharePanel/Btnshare1").GetComponent<Image>().color = Color.grey;
            ShareListPanel.transform.Find("SharePanel/Btnshare2").GetComponent<Image>().color = Color.grey;
            UGUIEventListener.Get(ShareListPanel.transform.Find("SharePanel/Btnshare3").gameObject).onClick = OnShareResourcesClick;
            UGUIEventListener.Get(ShareListPanel.transform.Find("SharePanel/Btnshare4").gameObject).onClick = OnShareResourcesClick;
        }

        /// <summary>
        /// 退出分享
        /// </summary>
        public void ExitShareInformationPanel(GameObject go)
        {
            Destroy(ShareListPanel);
            ClientStartManager.panelListAnd.Remove(ShareListPanel);
        }

        public void OnShareResourcesClick(GameObject go)
        {
            var msg = string.Empty;
            // In the article layout, the description is built by joining the text of every
            // DetailsTextItem child of TextContent. In the video layout, the decoded n_content is
            // used.
            if (string.IsNullOrEmpty(InformationDetailData.n_video))
            {
                foreach (Transform item in InformationContentRoot.transform)
                {
                    if (item.name.Contains("DetailsTextItem"))
                    {
                        msg += item.transform.GetChild(0).GetComponent<Text>().text;
                    }
                }
            }
            else
            {
                msg = InformationDetailData.n_content.Replace("&quot;", "\"");
            }
            Debug.Log(msg);
            if (!string.IsNullOrEmpty(msg))
            {
                // All whitespace is removed and the result is cut to 25 characters; for example,
                // 40 characters become the first 25.
                msg = Regex.Replace(msg, @"\s", String.Empty);
                if (msg.Length > 25)
                {
                    msg = msg.Substring(0, 25);
                }
            }
            else
            {
                // When there is no text at all, a fixed default description is used.
                msg = "来自视趣AR的精选内容";
            }
            Debug.Log("题" + InformationDetailData.n_title + "描述" + msg + "封面图" + InformationDetailData.n_cover + "ID" + InformationDetailData.nid);
            // The button name selects the last argument: Btnshare3 passes 1 and Btnshare4 passes
            // 0. Any other name shares nothing.
            switch (go.name)
            {
                case "Btnshare3":
                    WTMonoSingleton<ShareController>.Instance.ShareInformation(InformationDetailData.n_title, msg, InformationDetailData.n_cover, InformationDetailData.nid, 1);
                    break;
                case "Btnshare4":
                    WTMonoSingleton<ShareController>.Instance.ShareInformation(InformationDetailData.n_title, msg, InformationDetailData.n_cover, InformationDetailData.nid, 0);
                    break;
            }
        }
        #region 评论框事件处理
        /// <summary>
        /// Keyboard opened by OnReplyBtnClick. Update polls its status, and setting it back to null
        /// ends that polling.
        /// </summary>
        public TouchScreenKeyboard keyBoard;
        /// <summary>
        /// Target of the pending reply: either a comment item or a reply item named with "|".
        /// </summary>
        GameObject commentObj;

        /// <summary>
        /// Remembers what is being replied to and opens the touch keyboard with input visible. The
        /// text is only read later, by Update, when the keyboard reports Done.
        /// </summary>
        public void OnReplyBtnClick(GameObject go)
        {
            commentObj = go;
            Debug.Log("Open Keyboard");
            TouchScreenKeyboard.hideInput = false;//调整软键盘，选择visiable或hidden
            keyBoard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, true, false);
        }

        /// <summary>
        /// Owner uid of the current item, set when the detail loads and sent with each reply.
        /// </summary>
        string business_user_id;
        private void SendComment(GameObject go, string text)
        {
            // Empty text sends nothing, but the keyboard and target are still cleared at the end.
            if (!string.IsNullOrEmpty(text))
            {
                // A name containing "|" is a reply item: part 0 is the comment id and part 1 is
                // the reply id. This branch also sends comments_reply_id.
                if (go.name.Contains("|"))
                {
                    Debug.Log(commentObj.name.Split('|')[0] + "  " + commentObj.name.Split('|')[1] + "  " + commentObj.transform.GetChild(0).name + "   " + business_user_id + "     发送回复");
                    WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("comment_content", text);//评论内容
                    WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("comments_id", go.name.Split('|')[0]);//评论ID
                    WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("ip", ClientStartManager.ipAddr);
                    WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);//当前登陆用户
                    WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("business_user_id", business_user_id);//当前评论对象资源创建者
                    WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("be_returned_user_id", go.transform.GetChild(0).name);//当前回复对象的ID
                    WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("comments_reply_id", go.name.Split('|')[1]);                    

                    ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_CreateCommentsReply), (obj) =>
                    {
                        var resultWww = obj as WWW;
                        Debug.Log("资源评价回复数据：" + resultWww.text);
                        if (resultWww.text == "200")
                        {
                            // On "200" the whole list is reloaded from page 1 so the new reply
                            // appears, and the footer is shown if it was hidden.
                            commentFrequency = 1;
                            DestoryAllComment();
                            InitComment();
                            if (!AllText.activeInHierarchy)
                            {
                                AllText.SetActive(true);
                            }
                        }
                        else
                        {
                            WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("回复失败");
                            WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod(Vector3.zero, PromptModuleController.PromptType.NoneCircular);
                        }
                    });
                }
                else
                {
                    // A name without "|" is a comment item, whose name is the comment id itself.
                    // No comments_reply_id is sent.
                    Debug.Log(go.name + "  " + business_user_id + "  " + commentObj.transform.GetChild(0).name + "     发送评论");
                    WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("comment_content", text);//评论内容
                    WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("comments_id", go.name);//评论ID
                    WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("ip", ClientStartManager.ipAddr);
                    WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);//当前登陆用户
                    WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("business_user_id", business_user_id);//当前评论对象资源创建者
                    WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("be_returned_user_id", go.transform.GetChild(0).name);//当前回复对象的ID

                    ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_CreateCommentsReply), (obj) =>
                    {
                        var resultWww = obj as WWW;
                        Debug.Log("资源评价回复数据：" + resultWww.text);
                        if (resultWww.text == "200")
                        {
                            commentFrequency = 1;
                            DestoryAllComment();
                            InitComment();
                            if (!AllText.activeInHierarchy)
                            {
                                AllText.SetActive(true);
                            }
                        }
                        else
                        {
                            WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("回复失败");
                            WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod(Vector3.zero, PromptModuleController.PromptType.NoneCircular);
                        }
                    });

                }
            }
            // Clearing keyBoard stops Update from sending again on the next frame, since the
            // keyboard status would still read Done.
            keyBoard = null;
            commentObj = null;
        }
        #endregion
        void Update()
        {
            // The timer only runs after a page has finished, so at least one second passes between
            // page requests.
            if (isFinish)
            {
                timer += Time.deltaTime;
            }
            if (timer > 1f && lastCommentImage != null)
            {
                // When the last comment's divider has moved above a world y of 5, the next page is
                // requested and paging is disarmed until that page finishes.
                if (lastCommentImage.GetComponent<RectTransform>().position.y > 5f)
                {
                    InitComment();
                    timer = 0f;
                    isFinish = false;
                }
            }
            // Done sends the keyboard text to the stored target, and Canceled drops both the
            // keyboard and the target without sending.
            if (keyBoard != null && keyBoard.status == TouchScreenKeyboard.Status.Done)
            {
                SendComment(commentObj, keyBoard.text);
            }
            else if (keyBoard != null && keyBoard.status == TouchScreenKeyboard.Status.Canceled)
            {
                keyBoard = null;
                commentObj = null;
            }
        }
    }
}
