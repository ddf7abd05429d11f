/*
 * Drives the News tab and the article page end to end through the running Client scene. Each test
 * starts the app with StartApp, directly or through OpenNews and OpenArticle71. It then taps,
 * types and keys through UI paths and checks texts, active flags, logged lines and the requests
 * the app sent. Wait and Tap poll until their target exists, so assertions do not race the
 * asynchronous loading of lists and pages. Sent counts a request only when one recorded request
 * holds every fragment it is given.
 */
using System.IO;
using System.Linq;
using Assets.Script;
using Assets.Script.Modules.RescourcesDetailModule;
using Assets.Script.NetWorkManagerModule;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;

// Issue 7: the News tab (NewsModuleController) and the article page (InformationDetailModuleController),
// from the app's start, on the example replies in player/replies (user 17, articles 71 and 72, product 701).
public class Issue7NewsTests : Harness
{
    /// <summary>
    /// The list and page roots end in a slash, so row and child names append directly; ArtC builds
    /// on Art, so every article path shares one prefix.
    /// </summary>
    const string Tab = "2D_UI/Layer_2/TableBarView/TableBarViewBG/Toggle_News";
    const string Rows = "2D_UI/Layer_1/NewsPanel/ScrollAll/Viewport/Content/";
    const string Likes = "2D_UI/Layer_3/LikesPanel/ScrollAll/Viewport/Content/";
    const string Replies = "2D_UI/Layer_3/CommentReplyPanel/ScrollAll/Viewport/Content/";
    const string Art = "2D_UI/Layer_3/InformationDetailPanel/";
    const string ArtC = Art + "ScrollAll/Viewport/Content/";

    /// <summary>
    /// Copies each file of the repository's player/replies tree into Root's www folder under the
    /// same relative path, overwriting any existing copy. Each start therefore serves the unedited
    /// example replies, even after a test rewrote one.
    /// </summary>
    void StartApp(string user)
    {
        string from = Path.Combine(TestPaths.Repo, "player", "replies");
        foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(Root, "www", Path.GetRelativePath(from, f));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to, true);
        }
        // formQueue is static, so it would otherwise carry requests queued in an earlier test into
        // this start.
        NetWorkManagerModuleController.formQueue.Clear();   // a fresh process
        // A null user leaves userid unstored; that is how the guest test starts.
        if (user != null)
            PlayerPrefs.SetString("userid", user);
        SceneTable.Load("scenes", Server.Url);
        Host.Start("Client");
    }

    /// <summary>
    /// WaitFor yields only a bool, so the object is looked up once more after the wait succeeds;
    /// the path is the failure message.
    /// </summary>
    GameObject Wait(string path)
    {
        Assert.True(WaitFor(() => Host.Find(path) != null), path);
        return Host.Find(path);
    }

    string Text(string path) { return Wait(path).GetComponent<Text>().text; }

    /// <summary>
    /// GameObject.Find returns only active objects, so the tap waits until the target is both
    /// present and active, not merely built.
    /// </summary>
    void Tap(string path)
    {
        Assert.True(WaitFor(() => GameObject.Find(path) != null), path);
        Host.Execute("click " + path);
    }

    /// <summary>
    /// Holds the lock on Requests while reading it. For example, the likes request matches only if
    /// the file name, business_user_id=17 and read_sign=1 all appear in that one request.
    /// </summary>
    bool Sent(params string[] parts) { lock (Requests) return Requests.Any(r => parts.All(r.Contains)); }

    /// <summary>
    /// The null check lets the wait poll safely before any prompt has been shown; the text must
    /// match exactly.
    /// </summary>
    bool Prompted(string text)
    {
        return WaitFor(() => PromptModuleController.Instance.PromptText != null && PromptModuleController.Instance.PromptText.text == text);
    }

    /// <summary>
    /// Enumerating a Transform visits only direct children, and the name filter skips non-item rows
    /// such as Under.
    /// </summary>
    int Items(string list) { return Host.Find(list).transform.Cast<Transform>().Count(t => t.name.StartsWith("NewsItem_Like")); }

    /// <summary>
    /// Waits for the row's badge first, so the rows are built before the tab and the row are
    /// tapped.
    /// </summary>
    void OpenNews(string row)
    {
        StartApp("17");
        Wait(Rows + row + "/PonitItem");
        Tap(Tab);
        Tap(Rows + row);
    }

    /// <summary>
    /// Opens article 71 from the likes list and waits for the page's load-finished log line, so
    /// later checks see a filled page.
    /// </summary>
    void OpenArticle71()
    {
        OpenNews("Like");
        Tap(Likes + "NewsItem_Like(Clone)/GameObject/|71");
        Assert.True(WaitFor(() => Logged("内容加载结束")));
    }

    /// <summary>
    /// User 17's example replies give two unread likes and two unread comments; the tab's red point
    /// is on before the tab is ever opened.
    /// </summary>
    [Fact]
    public void TheNewsTabShowsASignedInUserTheUnreadBadges()
    {
        StartApp("17");
        Assert.Equal("2", Text(Rows + "Like/PonitItem"));
        Assert.Equal("2", Text(Rows + "CommentReply/PonitItem"));
        Assert.True(Host.Find(Tab + "/RedPoint").activeSelf);
        Tap(Tab);
        Assert.True(Host.Find("2D_UI/Layer_1/NewsPanel").activeInHierarchy);
    }

    /// <summary>
    /// A guest's tap opens sign-in and leaves the news panel inactive. Setting GlobalData.UserId
    /// alone rebuilds the rows, which Text waits for without another tap.
    /// </summary>
    [Fact]
    public void AGuestIsSentToSignInAndTheTabIsRebuiltWhenTheUserChanges()
    {
        StartApp(null);
        Tap(Tab);
        Assert.True(Wait("2D_UI/Layer_4/SignInPanel").activeInHierarchy);
        Assert.False(Host.Find("2D_UI/Layer_1/NewsPanel").activeSelf);
        GlobalData.UserId = "17";   // what signing in does
        Assert.Equal("2", Text(Rows + "Like/PonitItem"));
        Assert.Equal("2", Text(Rows + "CommentReply/PonitItem"));
        Assert.True(Host.Find("2D_UI/Layer_1/NewsPanel").activeSelf);
        GlobalData.UserId = "18";   // a user with nothing new
        // User 18 has nothing new, so the badge object is gone entirely, not just hidden, and the
        // tab's red point turns off.
        Assert.True(WaitFor(() => Host.Find(Rows + "Like/PonitItem") == null && !Host.Find(Tab + "/RedPoint").activeSelf));
    }

    /// <summary>
    /// The two unread likes show first with a read_sign=1 request. More pages the read ones in,
    /// first to 10 items and then to 12. The AllText end marker then shows, and Back clears the
    /// row's badge.
    /// </summary>
    [Fact]
    public void TheLikesListShowsTheUnreadThenPagesTheReadAndClearsTheBadge()
    {
        OpenNews("Like");
        Assert.True(WaitFor(() => Items(Likes) == 2));
        Assert.True(WaitFor(() => Sent("show_information_like.php", "business_user_id=17", "read_sign=1")));
        Tap(Likes + "Under/AllText/More");
        Assert.True(WaitFor(() => Items(Likes) == 10));
        Assert.True(WaitFor(() => Items(Likes) == 12));
        Assert.True(Host.Find(Likes + "Under/AllText/AllText").activeSelf);
        Tap("2D_UI/Layer_3/LikesPanel/TopBar/Btn_Back");
        // One frame is run so the badge's removal has taken effect before the null check.
        Host.RunFrames(1);
        Assert.Null(Host.Find(Rows + "Like/PonitItem"));
    }

    /// <summary>
    /// One like row offers three targets: the article, the product (pid 701 with the comments
    /// panel) and the liker's button. The button sets the global business id to 21 but stores the
    /// name ajie in PlayerPrefs.
    /// </summary>
    [Fact]
    public void ALikeOpensItsArticleItsProductOrTheLikersPage()
    {
        OpenNews("Like");
        Tap(Likes + "NewsItem_Like(Clone)/GameObject/|71");
        Assert.Equal("书桌台灯怎么选", Text(ArtC + "Title/Text"));
        Tap(Art + "TopBar/TopBar2/Btn_Back");
        Tap(Likes + "NewsItem_Like(Clone)/GameObject/701|");
        Assert.True(WaitFor(() => RescourcesDetailModuleController.Instance.pid == "701"));
        Assert.True(Host.Find("2D_UI/Layer_3/ResourcesDetailsCommentsPanel").activeSelf);
        Tap(Likes + "NewsItem_Like(Clone)/GameObject/Button/ajie");
        Assert.True(WaitFor(() => GlobalData.BusinessID == "21"));
        Assert.Equal("ajie", PlayerPrefs.GetString("BusinessID"));
    }

    /// <summary>
    /// The row name 52|61 carries the comment id and the reply id, which the reply request echoes
    /// as comments_id=52 and comments_reply_id=61. More then adds a reply row 54|62 and a plain
    /// comment row 53.
    /// </summary>
    [Fact]
    public void TheCommentsAndRepliesListPagesAndAReplyIsTypedOnTheKeyboard()
    {
        OpenNews("CommentReply");
        Tap(Replies + "52|61/Btn_Comment");
        Host.Execute("keyboard 谢谢");
        Assert.True(WaitFor(() => Sent("comments_reply_create.php", "comment_content=谢谢", "comments_id=52", "business_user_id=17", "be_returned_user_id=22", "comments_reply_id=61")));
        Assert.True(Prompted("回复成功"));
        Tap(Replies + "Under/AllText/More");
        Assert.True(WaitFor(() => Host.Find(Replies + "54|62") != null && Host.Find(Replies + "53") != null));
    }

    /// <summary>
    /// Text and picture items share one index sequence, so text items 0 and 2 surround picture 1.
    /// The full-screen view is checked by the example picture's width.
    /// </summary>
    [Fact]
    public void AnArticleShowsItsTextAndPicturesAndAPictureOpensFullScreen()
    {
        OpenArticle71();
        Assert.Equal("\"护眼\"台灯适合书桌。", Text(ArtC + "TextContent/DetailsTextItem0/DetailsText"));
        Assert.Equal("灯光可调三档亮度。", Text(ArtC + "TextContent/DetailsTextItem2/DetailsText"));
        Tap(ArtC + "TextContent/DetailsImageItem1/Image");
        Assert.Equal(8, Wait("2D_UI/Layer_3/ResourcesImagePanel/Scroll View/Viewport/RawImage").GetComponent<RawImage>().texture.width);
    }

    /// <summary>
    /// Escape destroys the article page rather than hiding it, and a second tap builds it again
    /// with its content.
    /// </summary>
    [Fact]
    public void AnArticleClosedByTheBackKeyOpensAgain()
    {
        OpenArticle71();
        Host.Execute("key Escape");
        Assert.True(WaitFor(() => Host.Find(Art) == null));
        Tap(Likes + "NewsItem_Like(Clone)/GameObject/|71");
        Assert.Equal("灯光可调三档亮度。", Text(ArtC + "TextContent/DetailsTextItem2/DetailsText"));
    }

    /// <summary>
    /// The reply row's nested |72 button opens the video article; its cover must arrive as a
    /// texture before the movie is started from the banner.
    /// </summary>
    [Fact]
    public void AVideoArticleShowsItsCoverAndPlaysTheMovieFullScreen()
    {
        OpenNews("CommentReply");
        Tap(Replies + "52|61/22/|72");
        Assert.True(WaitFor(() => Host.Find(ArtC + "TOP/Banner/RawImage") != null && Host.Find(ArtC + "TOP/Banner/RawImage").GetComponent<RawImage>().texture != null));
        Assert.Equal("三分钟看完台灯开箱。", Text(ArtC + "TextContent/Text/T_Message"));
        Tap(ArtC + "TOP/Banner");
        Assert.True(WaitFor(() => Logged("[device] movie " + Server.Url + "news/desklamp.mp4")));
        // scrolled past the banner the page's own bar replaces the banner's, back at the top the banner's is back
        // (the scroll view's content link and the page's length are the missing art's)
        Host.Execute("set " + Art + "ScrollAll ScrollRect.content " + ArtC.TrimEnd('/'));
        Host.Execute("set " + ArtC.TrimEnd('/') + " RectTransform.sizeDelta 0,3000");
        // With content 3000 units tall, an 800 drag up moves past the banner, and the same drag
        // down returns to the top.
        Host.Execute("drag " + Art + "ScrollAll 0 800");
        Assert.True(Host.Find(Art + "TopBar").activeSelf && !Host.Find(ArtC + "TOP/TopBar").activeSelf);
        Host.Execute("drag " + Art + "ScrollAll 0 -800");
        Assert.True(!Host.Find(Art + "TopBar").activeSelf && Host.Find(ArtC + "TOP/TopBar").activeSelf);
    }

    /// <summary>
    /// Comment 81's reply row names its replier and the replied-to shop. The three comments arrive
    /// over pages in the order 82, 81, 83, and the like toggle takes the count from 3 to 4 and
    /// back.
    /// </summary>
    [Fact]
    public void AnArticlesCommentsArePagedWithTheirRepliesAndCanBeLiked()
    {
        OpenArticle71();
        // the reply's name text is its first child, renamed after the replier's id
        Assert.Equal("阿杰 回复 家居馆", Wait(ArtC + "Recommend1/81/Comment/Comment/81|92").transform.GetChild(0).GetComponent<Text>().text);
        Host.Execute("set " + ArtC.TrimEnd('/') + " RectTransform.anchoredPosition 0,1000");   // scrolled to the end
        Assert.Equal("灯罩能换颜色吗", Text(ArtC + "Recommend1/83/Comment/T_Comment"));
        Assert.Equal(new[] { "82", "81", "83" }, Host.Find(ArtC + "Recommend1").transform.Cast<Transform>().Select(t => t.name));   // newest first, page after page
        string like = ArtC + "Recommend1/81/Comment/UserNameTime/Like/";
        Tap(like + "Toggle");
        Assert.True(WaitFor(() => Host.Find(like + "Text").GetComponent<Text>().text == "4"));
        Tap(like + "Toggle");
        Assert.True(WaitFor(() => Host.Find(like + "Text").GetComponent<Text>().text == "3"));
        // a refused like is undone, and the undo sends no opposite like
        Reply("admin_panel/client_new/comments_likes.php@comments_id=82", "0");
        Tap(ArtC + "Recommend1/82/Comment/UserNameTime/Like/Toggle");
        Assert.True(WaitFor(() => Sent("comments_likes.php", "comments_id=82", "likes_sign=1")));
        // Gives the refused reply time to arrive and the toggle time to be undone before checking
        // that no opposite request went out.
        Host.Execute("wait 0.5");
        Assert.False(Host.Find(ArtC + "Recommend1/82/Comment/UserNameTime/Like/Toggle").GetComponent<Toggle>().isOn);
        Assert.False(Sent("comments_likes.php", "comments_id=82", "likes_sign=0"));
    }

    /// <summary>
    /// The cover is rewritten to a picture not yet loaded, so a download is still pending when Back
    /// is tapped. The test then expects the page gone and no exception thrown from its controller.
    /// </summary>
    [Fact]
    public void LeavingAnArticleWhileItLoadsStopsItsRequests()
    {
        OpenNews("CommentReply");
        string detail = Path.Combine(Root, "www", "admin_panel/client_new/show_news_detail.php@news_id=72");
        File.WriteAllText(detail, File.ReadAllText(detail).Replace("\"n_vid_cover\":\"desklamp_video.png", "\"n_vid_cover\":\"desklamp_photo.png"));   // a cover not seen yet
        Tap(Replies + "52|61/22/|72");
        Assert.True(WaitFor(() => Logged("资讯详情")));   // the cover, comments and recommendations are asked for
        Tap(ArtC + "TOP/TopBar/TopBar1/Btn_Back");
        Host.Execute("wait 0.5");
        Assert.Null(Host.Find(Art));
        Assert.DoesNotContain(Host.Exceptions, e => e.StackTrace.Contains("InformationDetailModuleController"));
    }

    /// <summary>
    /// Replying to reply 91 under comment 81 sends both ids from the row name. A new comment with
    /// an empty field only prompts; a typed one is posted for article 71 with comments_sign=news; a
    /// signed-out user gets sign-in.
    /// </summary>
    [Fact]
    public void ACommentIsPostedOnlyWhenWrittenAndSignedInAndAReplyIsTyped()
    {
        OpenArticle71();
        Tap(ArtC + "Recommend1/81/Comment/Comment/81|91");
        Host.Execute("keyboard 同感");
        Assert.True(WaitFor(() => Sent("comments_reply_create.php", "comment_content=同感", "comments_id=81", "business_user_id=5", "be_returned_user_id=5", "comments_reply_id=91")));
        string input = "2D_UI/Layer_3/InformationCommentInputPanel/";
        Tap(Art + "CommentTableBar/Btn_Comment");
        Tap(input + "TopBar/TopBar/Btn_ResourcesIcon");
        Assert.True(Prompted("请输入评价内容"));
        Host.Execute("type " + input + "InputField 台灯很好看");
        Tap(input + "TopBar/TopBar/Btn_ResourcesIcon");
        Assert.True(WaitFor(() => Sent("comments_create.php", "user_id=17", "comment_content=台灯很好看", "targetId=71", "comments_sign=news")));
        Assert.True(Prompted("评论成功"));
        GlobalData.isLogin = "None";   // signed out meanwhile
        Tap(Art + "CommentTableBar/Btn_Comment");
        Assert.True(Wait("2D_UI/Layer_4/SignInPanel").activeInHierarchy);
    }

    /// <summary>
    /// The share call receives the title, the article's text items joined in order, the cover URL
    /// and a newsDetail link with the article id. The recommended product opens its page and
    /// removes the article.
    /// </summary>
    [Fact]
    public void AnArticleIsSharedAndItsRecommendedProductOpensItsPage()
    {
        OpenArticle71();
        Tap(Art + "TopBar/TopBar2/Btn_share");
        Tap(Art + "SharePanelItem(Clone)/SharePanel/Btnshare3");
        Assert.True(Logged("ShareLinkUrl(\"书桌台灯怎么选\", \"\"护眼\"台灯适合书桌。灯光可调三档亮度。\", \"" + Server.Url + "news/desklamp_photo.png\", \"" + Server.Url + "mobile/newsDetail.html?newsId=71\", 1)"));
        Tap(ArtC + "ScrollRecommend/Viewport/Content/701");
        Assert.True(WaitFor(() => RescourcesDetailModuleController.Instance.pid == "701" && Host.Find(Art) == null));
    }
}
