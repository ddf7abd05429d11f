/*
 * Drives the client app from its start scene against canned server replies, then checks the
 * product page a store card opens and the company product page a custom-scheme link opens, along
 * with the viewers and panels each one launches. Each test registers replies first, stores a user
 * id unless it runs signed out, loads the scene table and starts the Client scene. It then sends
 * the host text commands (click, type, keyboard, touch, set, send, wait, frames) and asserts on
 * the scene hierarchy, logged platform calls and recorded request strings. State is shared through
 * GlobalData, PlayerPrefs, ClientStartManager.panelListAnd and
 * ResourcesListModuleController.Instance.
 */
using System.Linq;
using Assets.Script;
using Assets.Script.Modules.ClientStartManager;
using Assets.Script.Modules.RescourcesListModule;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStub;
using Xunit;

// Issue 6: the product page (RescourcesDetailModuleController), the company product page a link
// opens (ResourcesDetailModuleControllerBusiness) and the viewers they open, from the app's start.
public class Issue6ProductPageTests : Harness
{
    /// <summary>
    /// The card's last segment is the pid of the single recommend.php entry, so the store names
    /// cards by product id; the leaving test reads this card's view counter.
    /// </summary>
    const string Card = "2D_UI/Layer_1/StorePanel/ScrollAll/Viewport/Content/Recommend/101";
    /// <summary>
    /// PagePath has no trailing slash so it can find the panel object itself; Page adds the slash
    /// for building child paths.
    /// </summary>
    const string PagePath = "2D_UI/Layer_3/ResourcesDetailsCommentsPanel", Page = PagePath + "/";
    const string Details = Page + "ScrollAll/Viewport/Content/DetailsPage/";
    /// <summary>
    /// Comment objects under this content are named by nc_id, and a "Blank" child marks an empty
    /// list, which the posting test checks is gone.
    /// </summary>
    const string Comments = Details + "Content/";
    const string Bar = Page + "ResourceStoreTableBar/";
    const string Biz = "2D_UI/Layer_3/ResourcesDetailsCommentsPanelBusiness/";
    /// <summary>
    /// The product record the detail fetch returns. The tests depend on these fields: two
    /// '!'-separated p_banner names (two DetailsImageItem clones expected), &amp;quot; entities in
    /// p_description (shown as real quotes), user_sign naming the merchant card, p_views 12 (13
    /// after leaving), user_contact_num for the call, p_video for the movie, and andAddr for the
    /// model download.
    /// </summary>
    const string Product = "{\"pid\":\"101\",\"p_name\":\"北欧沙发\",\"p_pic\":\"sofa.jpg\",\"p_banner\":\"sofa1.jpg!sofa2.jpg\",\"p_description\":\"布艺&quot;北欧&quot;\",\"p_views\":\"12\",\"p_create_date\":\"2019-05-01\",\"fav_status\":\"0\",\"p_show_way\":\"3\",\"andAddr\":\"sofa.assetbundle\",\"andSize\":\"4\",\"p_video\":\"sofa.mp4\",\"p_vr\":\"sofa_vr.jpg\",\"p_scale\":\"1|1|1\",\"p_rotation\":\"0|0|0\",\"user_id\":\"5\",\"user_sign\":\"shop01\",\"user_name\":\"家居馆\",\"user_img\":\"logo1.jpg\",\"industry_name\":\"家居\",\"user_contact_num\":\"02088886666\"}";

    /// <summary>
    /// Baseline replies every product-page test needs; the "[]" bodies give banner, industry,
    /// material and fallback comment requests an empty list, so those loads finish without items.
    /// </summary>
    void Replies()
    {
        Reply("admin_panel/client/show_banner.php", "[]");
        Reply("admin_panel/client_new/show_industry.php", "[]");
        Reply("admin_panel/client_new/recommend.php", "[{\"pid\":\"101\",\"p_name\":\"北欧沙发\",\"p_pic\":\"sofa.jpg\",\"user_name\":\"家居馆\",\"user_img\":\"1\",\"industry_name\":\"家居\",\"p_views\":\"12\"}]");
        Reply("admin_panel/client_new/product_details.php@pid=101", "[" + Product + "]");
        // Product 102 is built from the 101 record by swapping the quoted pid and the name, so a
        // recommended product opens with the same merchant and media but its own title.
        Reply("admin_panel/client_new/product_details.php@pid=102", "[" + Product.Replace("\"101\"", "\"102\"").Replace("北欧沙发", "橡木餐桌") + "]");
        Reply("admin_panel/client_new/products_random.php", "[{\"pid\":\"102\",\"p_name\":\"橡木餐桌\",\"p_pic\":\"t.jpg\"},{\"pid\":\"103\",\"p_name\":\"落地灯\",\"p_pic\":\"l.jpg\"}]");
        // The frequency value acts as a page number: page 1 holds comments 11 and 12, and comment
        // 11 reports one reply, which the comments_id=11 reply below supplies.
        Reply("admin_panel/client_new/show_comments.php@frequency=1", "[{\"nc_id\":\"11\",\"uid\":\"7\",\"username\":\"小李\",\"user_img\":\"2\",\"comment_time\":\"2019-05-03 10:00:00\",\"comment_likes\":\"3\",\"comment_content\":\"颜色很正\",\"comment_replies\":\"1\"},{\"nc_id\":\"12\",\"uid\":\"8\",\"username\":\"阿May\",\"user_img\":\"2\",\"comment_time\":\"2019-05-04 09:30:00\",\"comment_likes\":\"0\",\"comment_content\":\"坐着舒服\",\"comment_replies\":\"0\"}]");
        // Page 2 holds only comment 10, which the scrolling test expects to appear only after the
        // list is scrolled to its end.
        Reply("admin_panel/client_new/show_comments.php@frequency=2", "[{\"nc_id\":\"10\",\"uid\":\"9\",\"username\":\"老王\",\"user_img\":\"3\",\"comment_time\":\"2019-05-02 08:00:00\",\"comment_likes\":\"1\",\"comment_content\":\"发货快\",\"comment_replies\":\"0\"}]");
        // Without a frequency suffix, comment requests get an empty list.
        Reply("admin_panel/client_new/show_comments.php", "[]");
        Reply("admin_panel/client_new/show_comments_replies.php@comments_id=11", "[{\"cr_id\":\"21\",\"nc_id\":\"11\",\"to_username\":\"小李\",\"cr_content\":\"谢谢支持\",\"from_username\":\"家居馆\",\"from_uid\":\"5\"}]");
        Reply("admin_panel/client_new/get_product_material.php", "[]");
        // The body served for the file named by the product's andAddr, which the obtain tests
        // download.
        Reply("products/sofa.assetbundle", "AB01");
    }

    /// <summary>
    /// Call order matters: replies are registered before the Client scene starts, because the start
    /// scene requests banners, industries and recommendations at once.
    /// </summary>
    void StartApp(bool signedIn = true)
    {
        Replies();
        // A stored "userid" makes the app start signed in as user 7, which is also the uid that
        // the favourite and evaluation requests carry; passing false leaves it unset so the
        // sign-in flow can be tested.
        if (signedIn) PlayerPrefs.SetString("userid", "7");
        SceneTable.Load("scenes", Server.Url);
        Host.Start("Client");
    }

    void OpenProduct(bool signedIn = true)
    {
        // OpenProduct waits for three things in turn: the card, comment 11's reply row "11|21"
        // (comment id and reply id), and recommendation 103. Only then have the detail, comment
        // and recommendation loads all finished.
        StartApp(signedIn);
        Assert.True(WaitFor(() => GameObject.Find(Card) != null));
        Host.Execute("click " + Card);
        Assert.True(WaitFor(() => GameObject.Find(Comments + "11/Comment/Comment/11|21") != null));
        Assert.True(WaitFor(() => GameObject.Find(Details + "ScrollRecommend/Viewport/Content/103") != null));
    }

    /// <summary>
    /// Commands run in the order given, so a click that opens a panel can be followed by commands
    /// on that panel.
    /// </summary>
    void Do(params string[] commands) { foreach (string c in commands) Host.Execute(c); }
    /// <summary>
    /// Throws when the path is not found, so waits check Find first before reading text.
    /// </summary>
    static string TextAt(string path) { return GameObject.Find(path).GetComponent<Text>().text; }
    /// <summary>
    /// Takes the lock on Requests for the scan so it does not overlap code that takes the same
    /// lock. Matching is by substring, which is why some patterns end with a space to stop an id
    /// such as 12 from also matching 120.
    /// </summary>
    bool Asked(string request) { lock (Requests) return Requests.Any(r => r.Contains(request)); }
    /// <summary>
    /// Returns null rather than throwing when the prompt has no text component.
    /// </summary>
    static string Prompt() { Text t = PromptModuleController.Instance.PromptText; return t == null ? null : t.text; }

    [Fact]
    public void AStoreCardOpensThePageWithPicturesTextMerchantAndRecommendations()
    {
        OpenProduct();
        Assert.Equal("北欧沙发", TextAt(Details + "TitleCompilation1/Text"));
        // The description's &quot; entities are decoded into real quote marks before display.
        Assert.Equal("布艺\"北欧\"", TextAt(Details + "Message/DetailsTextItem(Clone)/DetailsText"));
        Assert.Equal(2, GameObject.Find(Details + "Message").transform.Cast<Transform>().Count(t => t.name == "DetailsImageItem(Clone)"));
        Assert.NotNull(GameObject.Find(Page + "ScrollAll/Viewport/Content/ScrollBanner/Viewport/Content/Btn_BannerItem(Clone)"));
        // The merchant block is named by user_sign (shop01) and shows user_name; its sibling Text
        // shows industry_name.
        Assert.Equal("家居馆", TextAt(Details + "ScoreDownloadsComments/shop01/UserMessage/Text_Name"));
        Assert.Equal("家居", TextAt(Details + "ScoreDownloadsComments/shop01/Text"));
        Assert.Equal("12", TextAt(Details + "ReadingVolume/Text"));
        Assert.Equal("落地灯", TextAt(Details + "ScrollRecommend/Viewport/Content/103/Text"));
        // Opening registers the page object in panelListAnd; the leaving tests check that it is
        // removed again.
        Assert.Contains(ClientStartManager.panelListAnd, p => p == GameObject.Find(PagePath));
    }

    [Fact]
    public void TheMerchantCardSwitchesToThatMerchantsStore()
    {
        // count_user_enter returns the merchant's user_id for shop01, so the store switch puts the
        // id 5 in GlobalData.BusinessID but stores the sign shop01 under the "BusinessID" pref.
        Reply("admin_panel/client_new/count_user_enter.php@company_sign=shop01", "[{\"user_id\":\"5\",\"user_theme\":\"1\"}]");
        OpenProduct();
        Do("click " + Details + "ScoreDownloadsComments/shop01");
        Assert.True(WaitFor(() => GlobalData.BusinessID == "5" && GameObject.Find("2D_UI/Layer_1/BusinessStorePanel") != null));
        Assert.Equal("shop01", PlayerPrefs.GetString("BusinessID"));
    }

    [Fact]
    public void ARecommendedProductOpensWithItsOwnRecommendations()
    {
        // With the pid=102 suffix, the recommendations for product 102 (just 104) differ from the
        // default list (102 and 103), which proves the list is reloaded for the new product.
        Reply("admin_panel/client_new/products_random.php@pid=102", "[{\"pid\":\"104\",\"p_name\":\"床头柜\",\"p_pic\":\"n.jpg\"}]");
        OpenProduct();
        Do("click " + Details + "ScrollRecommend/Viewport/Content/102");
        // The page is rebuilt when the product changes, so the title object may be briefly
        // missing; Find is checked before TextAt.
        Assert.True(WaitFor(() => GameObject.Find(Details + "TitleCompilation1/Text") != null && TextAt(Details + "TitleCompilation1/Text") == "橡木餐桌"));
        Assert.True(WaitFor(() => GameObject.Find(Details + "ScrollRecommend/Viewport/Content/104") != null));
    }

    [Fact]
    public void CommentsShowTheirRepliesAndScrollingToTheEndLoadsTheNextPage()
    {
        OpenProduct();
        // A reply row's text child is named by from_uid (5) and reads from_username, the reply
        // word, then to_username.
        Assert.Equal("家居馆 回复 小李", TextAt(Comments + "11/Comment/Comment/11|21/5"));
        Assert.Equal("坐着舒服", TextAt(Comments + "12/Comment/T_Comment"));
        Assert.Null(GameObject.Find(Comments + "10"));
        // Moving the content to y 2500 scrolls to the end, which requests the next comment page
        // (frequency=2).
        Do("set " + Page + "ScrollAll/Viewport/Content RectTransform.anchoredPosition 0,2500");
        Assert.True(WaitFor(() => GameObject.Find(Comments + "10") != null));
        Assert.Equal("发货快", TextAt(Comments + "10/Comment/T_Comment"));
    }

    [Fact]
    public void ARepliesTypedOnTheKeyboardGoToTheCommentOrTheReplyTapped()
    {
        Reply("admin_panel/client_new/comments_reply_create.php", "200");
        OpenProduct();
        // Replying to a comment sends its nc_id, the product owner's user_id 5 as
        // business_user_id, and the comment author's uid 8 as be_returned_user_id.
        Do("click " + Comments + "12/Comment/UserNameTime/Btn_Comment", "keyboard 谢谢");
        Assert.True(WaitFor(() => Asked("comment_content=谢谢 comments_id=12 ") && Asked("business_user_id=5 be_returned_user_id=8 ->")));
        Assert.True(WaitFor(() => GameObject.Find(Comments + "11/Comment/Comment/11|21") != null));
        Do("click " + Comments + "11/Comment/Comment/11|21", "keyboard 客气");
        // Replying to reply 21 still sends the parent comment id 11, but now addresses reply 21's
        // from_uid 5 and adds comments_reply_id=21.
        Assert.True(WaitFor(() => Asked("comment_content=客气 comments_id=11") && Asked("be_returned_user_id=5 comments_reply_id=21")));
    }

    [Fact]
    public void LikingShowsTheNewCountAndAFailedLikeIsUndone()
    {
        // likes_sign=1 is a like and 0 an unlike; each reply body carries the count the label then
        // shows.
        Reply("admin_panel/client_new/comments_likes.php@likes_sign=1", "{\"likes\":1}");
        Reply("admin_panel/client_new/comments_likes.php@likes_sign=0", "{\"likes\":0}");
        // A bare "0" for comment 11 is a failed like: the toggle is switched back off without any
        // request.
        Reply("admin_panel/client_new/comments_likes.php@comments_id=11", "0");
        OpenProduct();
        string like = Comments + "12/Comment/UserNameTime/Like/";
        Do("click " + like + "Toggle");
        Assert.True(WaitFor(() => TextAt(like + "Text") == "1"));
        Do("click " + like + "Toggle");
        Assert.True(WaitFor(() => TextAt(like + "Text") == "0"));
        Do("click " + Comments + "11/Comment/UserNameTime/Like/Toggle");
        Assert.True(WaitFor(() => Asked("comments_id=11 likes_sign=1")));
        Do("wait 0.5");
        // After half a second the failed toggle is off again.
        Assert.False(GameObject.Find(Comments + "11/Comment/UserNameTime/Like/Toggle").GetComponent<Toggle>().isOn);
        Assert.False(Asked("comments_id=11 likes_sign=0"));   // the undo sends no opposite like
    }

    [Fact]
    public void PostingACommentAsksToSignInThenPostsAndReloadsTheList()
    {
        Reply("admin_panel/client_new/login.php", "[{\"user_id\":\"7\",\"user_img\":\"2\",\"user_name\":\"小李\",\"user_sign\":\"u00007\"}]");
        Reply("admin_panel/client_new/comments_create.php", "200");
        Reply("admin_panel/client_new/show_comments.php@frequency=1&targetId=101", "[{\"nc_id\":\"12\",\"uid\":\"8\",\"username\":\"阿May\",\"user_img\":\"2\",\"comment_time\":\"2019-05-04\",\"comment_likes\":\"0\",\"comment_content\":\"坐着舒服\",\"comment_replies\":\"0\"}]");
        // Starts signed out, so the first comment tap must go through the sign-in panel.
        StartApp(false);
        Assert.True(WaitFor(() => GameObject.Find(Card) != null));
        Do("click " + Card);
        Assert.True(WaitFor(() => GameObject.Find(Comments + "12") != null));
        // Btn_Evaluation first opens the sign-in panel on Layer_4; a successful login sets
        // GlobalData.isLogin to "Success".
        Do("click " + Bar + "Btn_Evaluation", "type 2D_UI/Layer_4/SignInPanel/InputUserField 13800138000",
            "type 2D_UI/Layer_4/SignInPanel/InputPasswordField pw", "click 2D_UI/Layer_4/SignInPanel/Btn_SignIn");
        Assert.True(WaitFor(() => GlobalData.isLogin == "Success"));
        // After sign-in, the same button opens the comment input panel instead.
        Do("click " + Bar + "Btn_Evaluation", "type 2D_UI/Layer_3/ResourceCommentInputPanel/InputField 很好看");
        // The counter shows characters typed over the limit: three characters give "3/90".
        Assert.Equal("3/90", TextAt("2D_UI/Layer_3/ResourceCommentInputPanel/InputField/Text (1)"));
        Do("click 2D_UI/Layer_3/ResourceCommentInputPanel/TopBar/TopBar/Btn_ResourcesIcon");
        Assert.True(WaitFor(() => Asked("comments_sign=products comment_content=很好看 targetId=101")));
        Assert.True(WaitFor(() => Prompt() == "评论成功"));
        // After posting, the list reloads through the targetId=101 reply, so comment 12 shows and
        // the Blank placeholder is gone.
        Assert.True(WaitFor(() => GameObject.Find(Comments + "12") != null && GameObject.Find(Comments + "Blank") == null));
    }

    [Fact]
    public void TheProductIsFavouritedAndUnfavourited()
    {
        // favourite.php answers "13" and delete_myFavourite.php answers "1"; the tests need only
        // some reply to finish each request.
        Reply("admin_panel/client_new/favourite.php", "13");
        Reply("admin_panel/client_new/delete_myFavourite.php", "1");
        OpenProduct();
        Toggle favourite = GameObject.Find(Bar + "Toggle_Favorite").GetComponent<Toggle>();
        Do("click " + Bar + "Toggle_Favorite");
        // The toggle is disabled while a request is in flight, so waiting for enabled waits for
        // the reply to be handled.
        Assert.True(WaitFor(() => Asked("favourite.php user_id=7 pid=101") && favourite.enabled));
        Assert.True(favourite.isOn);
        Assert.Equal("收藏成功", Prompt());
        Do("click " + Bar + "Toggle_Favorite");
        // Unfavouriting sends the pid inside brackets, as a one-item list.
        Assert.True(WaitFor(() => Asked("delete_myFavourite.php user_id=7 pid=[101]") && favourite.enabled));
        Assert.False(favourite.isOn);
    }

    [Fact]
    public void SharingSendsTheProductLinkToAWeChatChatOrMoments()
    {
        OpenProduct();
        Do("click " + Bar + "Btn_Share", "click " + Page + "SharePanelItem(Clone)/SharePanel/Btnshare3", "click " + Page + "SharePanelItem(Clone)/SharePanel/Btnshare4");
        // Common tail of both logged share calls: the picture URL built from p_pic and the mobile
        // page URL with the pid; the final 1 or 0 tells the two share targets apart.
        string share = "\", \"" + Server.Url + "products/sofa.jpg\", \"" + Server.Url + "mobile/productDetail.html?pid=101\", ";
        Assert.True(Logged("[android] com.CynoVik.Search.AndroidWXSDK.ShareLinkUrl(\"北欧沙发\", \"来自"));
        Assert.True(Logged(share + "1)") && Logged(share + "0)"));
        // Tapping the panel backdrop closes the share panel.
        Do("click " + Page + "SharePanelItem(Clone)");
        Assert.Null(GameObject.Find(Page + "SharePanelItem(Clone)"));
        // The host forwards the share result message, and the app logs its JSON.
        Do("send ShareSDK ShareBack {\"errCode\":0}");
        Assert.True(Logged("{\"errCode\":0}"));
    }

    [Fact]
    public void TheContactPanelCallsTheMerchantAndTheVideoPlaysFullScreen()
    {
        OpenProduct();
        Do("click " + Bar + "Btn_Contact", "click 2D_UI/Layer_4/ContactInformationItem(Clone)/Content/TextPhone");
        Assert.True(Logged("[openurl] tel://02088886666"));
        Do("click " + Page + "ScrollAll/Viewport/Content/ScrollBanner/BtnObject/Btn_Video");
        // The video plays full screen from Server.Url plus "products/" and p_video, in Minimal
        // control mode.
        Assert.True(Logged("[device] movie " + Server.Url + "products/sofa.mp4 Minimal"));
    }

    [Fact]
    public void ObtainingPutsTheModelInTheResourcesListAndGoesToAR()
    {
        OpenProduct();
        // Obtaining downloads the andAddr bundle and stores the model in the pool keyed by pid.
        Do("click " + Details + "ScoreDownloadsComments/Btn_VRAR/AR/TogAsset_Obtain");
        Assert.True(WaitFor(() => ResourcesListModuleController.Instance.ResourcesDownLoadedObjPool.ContainsKey("101")));
        // company_id=0 because this product page was opened from the public store, not from a
        // company store.
        Assert.True(WaitFor(() => Asked("count_download.php product_id=101 company_id=0")));
        Assert.NotNull(ResourcesListModuleController.Instance.AssetPanel.Find("101/TogAsset"));
        // After obtaining, the app logs OnSlamClick, closes the page and sets CurrentState to
        // "Slam".
        Assert.True(Logged("OnSlamClick") && GameObject.Find(PagePath) == null);
        Assert.Equal("Slam", GlobalData.CurrentState);
    }

    [Fact]
    public void ObtainingIsRefusedWhenTheResourcesListHoldsTwenty()
    {
        OpenProduct();
        // Twenty placeholder entries hit the list's limit; only the count matters, so null values
        // are enough.
        for (int i = 0; i < 20; i++) ResourcesListModuleController.Instance.ResourcesDownLoadedDataList.Add("p" + i, null);
        Do("click " + Details + "ScoreDownloadsComments/Btn_VRAR/AR/TogAsset_Obtain", "wait 0.3");
        Assert.Equal("资源已满，请删除后重试", Prompt());
        // A full list is refused before any download count is sent.
        Assert.False(Asked("count_download.php"));
    }

    [Fact]
    public void TheModelViewerTurnsPinchesPansAndResetsTheModel()
    {
        OpenProduct();
        string open3D = "click " + Page + "ScrollAll/Viewport/Content/ScrollBanner/BtnObject/Btn_3D";
        Do(open3D, open3D);   // a double tap opens one viewer
        Assert.True(WaitFor(() => Object.FindObjectOfType<Controller>() != null && !Object.FindObjectOfType<Controller>().isStop));
        // While the model viewer is open, the 2D Layer_1 is no longer found.
        Assert.False(GameObject.Find("2D_UI/Layer_1") != null);
        Transform model = Object.FindObjectOfType<Controller>().activeobject.transform;
        Vector3 scale = model.localScale, place = model.localPosition;
        // Touch arguments read as x, y, delta x, delta y and phase. A single finger moved 20 to
        // the right leaves yaw at 355 (five degrees the other way), checked to one decimal place.
        Do("touch 500,900,20,0,Moved");
        Assert.Equal(355f, model.localEulerAngles.y, 1);
        // Two fingers start 400 apart and each move 50 outward, so they end 500 apart, which
        // scales the model up.
        Do("touch 300,900,0,0,Began 700,900,0,0,Began", "touch 250,900,-50,0,Moved 750,900,50,0,Moved");
        Assert.True(model.localScale.x > scale.x);
        // Two fingers moving 50,50 the same way pan the model instead of scaling it.
        Do("touch 200,900,0,0,Began 400,900,0,0,Began", "touch 250,950,50,50,Moved 450,950,50,50,Moved");
        Assert.True(model.localPosition.x > place.x);
        // Reset runs over time, so a one-second wait comes before checking that scale, position
        // and rotation are back at their start values.
        Do("click FrontCanvas/Resources3DPanel/Btn_Recovery", "wait 1");
        Assert.True(model.localScale == scale && model.localPosition == place && model.localRotation == Quaternion.identity);
        // Back unloads the 3DModule scene within two frames and leaves the product page open.
        Do("click FrontCanvas/Resources3DPanel/Btn_Back", "frames 2");
        Assert.False(SceneManager.GetSceneByName("3DModule").isLoaded);
        Assert.NotNull(GameObject.Find(PagePath));
    }

    [Fact]
    public void TheVRPanoramaShowsThePictureAndTurnsWithTheFinger()
    {
        OpenProduct();
        Do("click " + Details + "ScoreDownloadsComments/Btn_VRAR/TogAsset_Obtain2");
        // The panorama is ready once the LoadingPage child has gone while VRPanel is still
        // present.
        Assert.True(WaitFor(() => GameObject.Find("Canvas/VRPanel/LoadingPage") == null && GameObject.Find("Canvas/VRPanel") != null));
        GameObject picture = GameObject.Find("LeftRight/UpDown/VRPicture(Clone)");
        Assert.NotNull(picture.GetComponent<Renderer>().material.mainTexture);
        Transform leftRight = GameObject.Find("LeftRight").transform;
        Do("touch 500,900,30,0,Moved");
        // A horizontal drag turns the LeftRight pivot away from identity.
        Assert.NotEqual(Quaternion.identity, leftRight.localRotation);
        Do("click Canvas/VRPanel/Btn_Back", "frames 2");
        Assert.False(SceneManager.GetSceneByName("3DModule").isLoaded);
        Assert.NotNull(GameObject.Find(PagePath));
    }

    [Fact]
    public void ADetailPictureOpensFullScreenZoomsAndADoubleTapResetsIt()
    {
        OpenProduct();
        Do("click " + Details + "Message/DetailsImageItem(Clone)");
        Transform image = GameObject.Find("2D_UI/Layer_3/ResourcesImagePanel/Scroll View/Viewport/RawImage").transform;
        // The same spreading pinch as in the model viewer, here scaling the full-screen image
        // above 1.
        Do("touch 300,900,0,0,Began 700,900,0,0,Began", "touch 250,900,-50,0,Moved 750,900,50,0,Moved");
        Assert.True(image.localScale.x > 1);
        // Two Began touches at one point count as a double tap and reset the scale to exactly one.
        Do("touch 500,900,0,0,Began", "touch 500,900,0,0,Began");
        Assert.Equal(Vector3.one, image.localScale);
        // Tapping the background closes the image panel.
        Do("click 2D_UI/Layer_3/ResourcesImagePanel/BG");
        Assert.Null(GameObject.Find("2D_UI/Layer_3/ResourcesImagePanel"));
    }

    [Fact]
    public void LeavingCountsTheViewAndClosesThePage()
    {
        OpenProduct();
        GameObject page = GameObject.Find(PagePath);
        Do("click " + Page + "TopBar/TopBar1/Btn_Back", "frames 1");
        Assert.Null(GameObject.Find(PagePath));
        Assert.DoesNotContain(page, ClientStartManager.panelListAnd);
        // Leaving counts the view, so the store card's counter goes from p_views 12 to 13.
        Assert.Equal("13", TextAt(Card + "/LabelReading/ReadingVolume/Text"));
    }

    [Fact]
    public void LeavingInACompanyStoreClosesThePageAndRebuildsTheResourcesButton()
    {
        Reply("admin_panel/client_new/count_user_enter.php@company_sign=shop02", "[{\"user_id\":\"6\",\"user_theme\":\"1\"}]");
        StartApp();
        Assert.True(WaitFor(() => GameObject.Find(Card) != null));
        // The link carries a company_sign, so the page opens inside that company's store, and its
        // count_user_enter reply sets BusinessID to 6.
        Do("send ShareController OpenIosApp searchar://?ResourcesID=101&company_sign=shop02");
        Assert.True(WaitFor(() => GameObject.Find(Comments + "12") != null));
        Assert.Equal("6", GlobalData.BusinessID);
        GameObject page = GameObject.Find(PagePath);
        Do("click " + Page + "TopBar/TopBar1/Btn_Back");
        Assert.Null(GameObject.Find(PagePath));
        Assert.DoesNotContain(page, ClientStartManager.panelListAnd);
        // Closing the page in a company store rebuilds the resources button, so the controller's
        // reference must be the object now in the scene.
        Assert.Same(ResourcesListModuleController.Instance.Btn_ResourcesIcon, GameObject.Find("2D_UI/Layer_3/Btn_ResourcesIcon/Btn_ResourcesIcon"));
    }

    // ---------------------------------------------------------------- the company product page
    void OpenBusinessProduct()
    {
        // Company product record: p_parameter entries separated by '|', p_url without a scheme,
        // and one empty picture field next to three named pictures.
        Reply("admin_panel/client/tob_product_details.php@pid=201", "[{\"pid\":\"201\",\"p_name\":\"皮质单人椅\",\"p_pic\":\"c.jpg\",\"p_pic1\":\"c1.jpg\",\"p_pic2\":\"c2.jpg\",\"p_pic3\":\"\",\"p_description\":\"头层牛皮\",\"p_parameter\":\"宽80cm|高95cm\",\"p_url\":\"shop.example/chair\",\"fav_status\":\"0\",\"andAddr\":\"sofa.assetbundle\",\"andSize\":\"4\"}]");
        // Comment 31 names its writer with user_name and user_img, and comment 32 with author_name
        // and author_portrait; both forms must display.
        Reply("admin_panel/client/tob_comments.php@pid=201", "[{\"com_id\":\"31\",\"com_detail\":\"很结实\",\"com_create_time\":\"2019-03-01\",\"com_rate\":\"4\",\"com_likes\":\"2\",\"user_name\":\"小张\",\"user_img\":\"3\"},{\"com_id\":\"32\",\"com_detail\":\"皮子软\",\"com_create_time\":\"2019-03-05\",\"com_rate\":\"5\",\"com_likes\":\"0\",\"author_name\":\"店员\",\"author_portrait\":\"2\"}]");
        StartApp();
        Assert.True(WaitFor(() => GameObject.Find(Card) != null));
        // With an empty company_sign, the link opens the company product page (Biz) instead of the
        // regular product page.
        Do("send ShareController OpenIosApp searchar://?ResourcesID=201&company_sign=");
        Assert.True(WaitFor(() => GameObject.Find(Biz + "ScrollBanner/Viewport/Content/Btn_BannerItem(Clone)") != null));
    }

    [Fact]
    public void ACompanyLinkOpensTheBusinessPageWithItsTextBannersAndBuyLink()
    {
        OpenBusinessProduct();
        string info = Biz + "DetailsPageResourceStore/ScrollAll/Viewport/Content/";
        Assert.Equal("皮质单人椅", TextAt(info + "ResourcesInformationItemBusiness/Image0/Text"));
        // The '|'-separated parameters are shown on one line, joined by eight spaces.
        Assert.Equal("宽80cm        高95cm", TextAt(info + "ResourcesInformationItemBusiness/Text"));
        Assert.Equal("头层牛皮", TextAt(info + "ResourcesProductInformationItemBusiness/Text "));
        // The banner holds two items here, one fewer than the record's three named pictures.
        Assert.Equal(2, GameObject.Find(Biz + "ScrollBanner/Viewport/Content").transform.childCount);
        Do("click " + Biz + "ResourceStoreTableBar/Btn_BuyItemBusiness");
        Assert.True(Logged("[openurl] http://shop.example/chair"));
    }

    [Fact]
    public void BusinessCommentsShowTheirStarsAndALikeShowsTheNewCountOrIsUndone()
    {
        Reply("admin_panel/client/comments_likes.php@com_id=31&status=1", "{\"likes\":3}");
        Reply("admin_panel/client/comments_likes.php@com_id=32", "0");
        OpenBusinessProduct();
        string content = Biz + "Comment/Viewport/Content/";
        Do("click " + Biz + "DetailsEvaluation/TableBar/Toggle_Evaluation");
        Assert.True(WaitFor(() => GameObject.Find(content + "31") != null));
        // Comments are listed in the reverse of the reply's order, so 32 comes before 31.
        Assert.Equal(new[] { "32", "31" }, GameObject.Find(Biz + "Comment/Viewport/Content").transform.Cast<Transform>().Take(2).Select(t => t.name));
        // com_rate 4 gives four star children.
        Assert.Equal(4, GameObject.Find(content + "31/GameObject/Image/User/Content").transform.childCount);
        Assert.Equal("店员", TextAt(content + "32/GameObject/Image/User/UserName"));
        Do("click " + content + "31/Text (1)/GameObject/UserNameTime/Toggle (4)");
        // A successful like with status=1 shows the count returned in the reply body.
        Assert.True(WaitFor(() => TextAt(content + "31/Text (1)/GameObject/UserNameTime/Toggle (4)/Text") == "3"));
        // Comment 32's bare "0" reply is a failed like, which is undone the same way as on the
        // product page.
        Do("click " + content + "32/Text (1)/GameObject/UserNameTime/Toggle (4)");
        Assert.True(WaitFor(() => Asked("com_id=32 status=1")));
        Do("wait 0.5");
        Assert.False(GameObject.Find(content + "32/Text (1)/GameObject/UserNameTime/Toggle (4)").GetComponent<Toggle>().isOn);
        Assert.False(Asked("com_id=32 status=0"));   // the undo sends no opposite like
    }

    [Fact]
    public void BusinessEvaluationRefusesAnEmptyTextAndPostsAComment()
    {
        Reply("admin_panel/client/evaluate.php", "success");
        OpenBusinessProduct();
        string input = "2D_UI/Layer_3/ResourceCommentInputPanel/";
        // Submitting with no text shows a prompt and leaves the panel open, titled for product
        // evaluation.
        Do("click " + Biz + "ResourceStoreTableBar/Btn_Evaluation", "click " + input + "TopBar/TopBar/Btn_ResourcesIcon", "frames 1");
        Assert.Equal("请输入评价内容", Prompt());
        Assert.Equal("评价产品", TextAt(input + "TopBar/TopBar/Text"));
        Do("type " + input + "InputField 结实耐用", "click " + input + "TopBar/TopBar/Btn_ResourcesIcon");
        // A non-empty submit closes the input panel at once, before the request finishes.
        Assert.Null(GameObject.Find(input.TrimEnd('/')));
        // No stars were chosen, so com_rate is 0.
        Assert.True(WaitFor(() => Asked("evaluate.php user_id=7 com_rate=0 com_detail=结实耐用 pid=201") && Prompt() == "评论成功"));
    }

    [Fact]
    public void BusinessFavouriteAndShareWork()
    {
        Reply("admin_panel/client_new/favourite.php", "13");
        OpenBusinessProduct();
        Do("click " + Biz + "ResourceStoreTableBar/Toggle_Favorite");
        Assert.True(WaitFor(() => Asked("favourite.php user_id=7 pid=201") && GameObject.Find(Biz + "ResourceStoreTableBar/Toggle_Favorite").GetComponent<Toggle>().isOn));
        Do("click " + Biz + "TopBar/TopBar/Btn_share", "click " + Biz + "SharePanelItem(Clone)/SharePanel/Btnshare3");
        // Sharing the company page uses the same mobile page URL, with pid 201 and target 1.
        Assert.True(Logged("mobile/productDetail.html?pid=201\", 1)"));
    }

    [Fact]
    public void BusinessDownloadTurnsIntoApplyWhichLeavesForAR()
    {
        OpenBusinessProduct();
        GameObject page = GameObject.Find(Biz.TrimEnd('/'));
        Do("click " + Biz + "ResourceStoreTableBar/Toggle_Download");
        Assert.Equal("已添加到下载列表", Prompt());
        // After the download prompt, the Download toggle is replaced by an Apply button.
        Assert.True(WaitFor(() => GameObject.Find(Biz + "ResourceStoreTableBar/Btn_Apply") != null));
        Assert.Null(GameObject.Find(Biz + "ResourceStoreTableBar/Toggle_Download"));
        Do("click " + Biz + "ResourceStoreTableBar/Btn_Apply");
        // page == null holds because Unity's equality treats a destroyed object as null, so Apply
        // closed the page on its way to AR.
        Assert.True(Logged("OnSlamClick") && page == null);
    }

    [Fact]
    public void BusinessBackClosesThePage()
    {
        OpenBusinessProduct();
        GameObject page = GameObject.Find(Biz.TrimEnd('/'));
        Do("click " + Biz + "TopBar/TopBar/Btn_Back");
        // The back button destroys the page, which Unity's null equality shows as null.
        Assert.True(page == null);
        Assert.DoesNotContain(page, ClientStartManager.panelListAnd);
    }
}
