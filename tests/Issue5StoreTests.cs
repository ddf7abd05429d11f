/*
 * Starts the client on every reply file under player/replies, each registered by its path relative
 * to that folder. It then walks the platform store and the company storefronts chosen by the saved
 * sign: shop1, shop2, shop3 and shop6. Tests click and type through Host, then check panel paths,
 * texts, PlayerPrefs, logged native calls and request lines. Relaunch keeps the replies and
 * PlayerPrefs, but clears the static form queue and reloads the scene table. Search history is
 * read after Host.Quit under the store's key: "0" on the platform and the company's id on a
 * storefront.
 */
using System.IO;
using System.Linq;
using Assets.Script;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;

// Issue 5: the platform store and the company storefronts by theme, from the app's start on the
// example replies of player/replies.
public class Issue5StoreTests : Harness
{
    const string Store = "2D_UI/Layer_1/StorePanel/ScrollAll/Viewport/Content/";
    const string Shop = "2D_UI/Layer_1/BusinessStorePanel/";
    const string Content = "ScrollAll/Viewport/Content/";
    const string Search = "2D_UI/Layer_3/SearchModule/";
    /// <summary>
    /// The score, downloads and comments row of the platform detail page. The shared-link case
    /// waits for a child named shop1 under it.
    /// </summary>
    const string Detail = "2D_UI/Layer_3/ResourcesDetailsCommentsPanel/ScrollAll/Viewport/Content/DetailsPage/ScoreDownloadsComments/";

    // The app as the player starts it, on the company sign saved before (none: the platform store).
    void StartApp(string sign = null)
    {
        // Each file's relative path becomes its reply key, so a nested file answers the matching
        // server path. A missing folder makes Directory.GetFiles throw.
        string replies = Path.Combine(TestPaths.Repo, "player", "replies");
        foreach (string f in Directory.GetFiles(replies, "*", SearchOption.AllDirectories))
            Reply(Path.GetRelativePath(replies, f), File.ReadAllText(f));
        // Left null, whatever BusinessID already holds is kept.
        if (sign != null) PlayerPrefs.SetString("BusinessID", sign);
        SceneTable.Load("scenes", Server.Url);
        Host.Start("Client");
    }

    // a new launch: a new process, so the shared form queue starts empty too
    void Relaunch()
    {
        Host.Reset();
        Assets.Script.NetWorkManagerModule.NetWorkManagerModuleController.formQueue.Clear();
        SceneTable.Load("scenes", Server.Url);
        Host.Start("Client");
    }

    static GameObject Find(string path) { return GameObject.Find(path); }
    /// <summary>
    /// Null when the object is missing. It throws if the object has no Text component.
    /// </summary>
    static string TextOf(string path) { GameObject go = Find(path); return go == null ? null : go.GetComponent<Text>().text; }
    bool Shown(string path) { return WaitFor(() => Find(path) != null); }
    // a request to the server stand-in whose line holds all these parts (path, then fields)
    bool Requested(params string[] parts) { return WaitFor(() => { lock (Requests) return Requests.Any(r => parts.All(r.Contains)); }); }

    [Fact]
    public void PlatformSearchPromptsOnAnEmptyFieldSearchesAHotTagAndKeepsItsHistory()
    {
        StartApp();
        Assert.True(Shown(Store + "Recommend/101"));
        Host.Click(Store + "ScrollBanner/TopBar/SearchBar/Btn_SearchField");
        Host.Click(Search + "SearchBar/Btn_Search");
        // An empty search only prompts, with no search request.
        Assert.Equal("请输入搜索内容", TextOf("2D_UI/Layer_4/Prompt/Prompt/Text"));

        Assert.True(Shown(Search + "SearchExecutionPanel/HotTags/沙发"));
        // A hot tag searches its own text and adds a history entry named after it.
        Host.Click(Search + "SearchExecutionPanel/HotTags/沙发");
        Assert.True(Shown(Search + "SearchContentSuccessPanel/Scroll View/Viewport/Content/101"));
        Assert.NotNull(Host.Find(Search + "SearchExecutionPanel/SearchHistorySet/Content/沙发/Btn_History"));
        Host.Quit();
        // The history is stored under key "0" as each term followed by '/'.
        Assert.Equal("沙发/", PlayerPrefs.GetString("0"));
    }

    [Fact]
    public void PlatformSearchThatFindsNothingShowsTheRecommendations()
    {
        StartApp();
        Assert.True(Shown(Store + "ScrollBanner/TopBar/SearchBar/Btn_SearchField"));
        Host.Click(Store + "ScrollBanner/TopBar/SearchBar/Btn_SearchField");
        Host.Type(Search + "SearchBar/InputSearchField", "没有");
        Host.Click(Search + "SearchBar/Btn_Search");
        // A search with no results shows recommended product 101 on the failure panel and no
        // success panel, while the term is still sent as typed.
        Assert.True(Shown(Search + "SearchContentFailurePanel/Scroll View/Viewport/Content/Recommend/101"));
        Assert.Null(Find(Search + "SearchContentSuccessPanel"));
        Assert.True(Requested("search.php", "search_value=没有"));
    }

    [Fact]
    public void PlatformCategoryOpensItsPanelOfProductsAndCloses()
    {
        StartApp();
        string label = Store + "TitleCompilation/Scroll View/Viewport/Content/3";
        Assert.True(Shown(label));
        // The label named 3 is an industry id. Its panel title and products come from the replies,
        // the products from a request with industry_id=3.
        Host.Click(label);
        Assert.Equal("家居", TextOf("2D_UI/Layer_2/ClassPanel/TopBar/TopBar/Text"));
        Assert.True(Shown("2D_UI/Layer_2/ClassPanel/Scroll View/Viewport/Content/102"));
        Assert.True(Requested("show_industry_products.php", "industry_id=3"));
        Host.Click("2D_UI/Layer_2/ClassPanel/TopBar/TopBar/Btn_Back");
        // One frame is run because Unity destroys objects at the end of a frame, so the panel is
        // still findable right after the click.
        Host.RunFrames(1);
        Assert.Null(Find("2D_UI/Layer_2/ClassPanel"));
    }

    [Fact]
    public void ACollectionBannerShowsTheCollectionsDetailAndProducts()
    {
        StartApp();
        // Banner items are named type|id. ban_gid|7 opens collection 7, showing its author, month,
        // text and product 501.
        Assert.True(Shown(Store + "ScrollBanner/Viewport/Content/ban_gid|7"));
        Host.Click(Store + "ScrollBanner/Viewport/Content/ban_gid|7");
        string panel = "2D_UI/Layer_2/CompilationDetailsPanelBusiness/", items = panel + "Scroll View/Viewport/Content/";
        Assert.True(Shown(items + "Recommend/501"));
        Assert.Equal("编辑部", TextOf(items + "UserNameTime/Btn_UserName/Text"));
        Assert.Equal("2019年05月", TextOf(items + "UserNameTime/Time/Text"));
        Assert.Equal("夏季家居精选", TextOf(items + "Infomation/SpecialPresentationText"));
        Host.Click(panel + "TopBar/TopBar/Btn_Back");
        Host.RunFrames(1);
        Assert.Null(Find("2D_UI/Layer_2/CompilationDetailsPanelBusiness"));
    }

    [Fact]
    public void AProductOpensFromACardAndFromASharedLink()
    {
        StartApp();
        Assert.True(Shown(Store + "Recommend/101"));
        Host.Click(Store + "Recommend/101");
        Assert.True(Requested("product_details.php", "pid=101", "platform=and"));

        // Setting Message to a query before relaunch acts like a link received before the start.
        // The product is fetched with platform=and and its detail shown, and Message is emptied
        // after use.
        GlobalData.Message = "ResourcesID=501";
        Relaunch();
        Assert.True(Requested("product_details.php", "pid=501", "platform=and"));
        Assert.True(Shown(Detail + "shop1"));
        Assert.Equal("", GlobalData.Message);
    }

    [Fact]
    public void AStorefrontShowsItsHeaderAndBannersAndABannerOpensItsProduct()
    {
        StartApp("shop1");
        // shop1's header name comes from its company reply, and its logo is requested at width
        // 116.
        Assert.True(WaitFor(() => TextOf(Shop + "TopBar/TopBar/ButtonInfo/Text") == "家居馆"));
        Assert.True(Requested("GET /picture/logo1.jpg w=116"));
        string banner = Shop + Content + "ScrollBanner/Viewport/";
        Assert.True(Shown(banner + "Content/product_id|501"));
        Assert.NotNull(Find(banner + "Content/ban_gid|7"));
        // Two banners give two dots, the first one checked. The product_id|501 banner opens
        // product 501.
        Assert.NotNull(Find(banner + "FlipPagesItem/Image/InstructionsDotsItem0/InstructionsDotsCheckedItem"));
        Assert.NotNull(Find(banner + "FlipPagesItem/Image/InstructionsDotsItem1"));
        Host.Click(banner + "Content/product_id|501");
        Assert.True(Requested("product_details.php", "pid=501"));
    }

    [Fact]
    public void StorefrontCategoriesFillTheGridFromTheTabsAndTheOverlay()
    {
        StartApp("shop1");
        string tabs = Shop + Content + "TitleCompilation/Scroll View/Viewport/Content/TableBar/";
        Assert.True(Shown(Shop + Content + "Recommend/503"));
        // The 灯具 tab replaces the grid with its product 502 and removes 501.
        Host.Click(tabs + "灯具");
        Assert.True(Shown(Shop + Content + "Recommend/502"));
        Assert.Null(Find(Shop + Content + "Recommend/501"));

        Host.Click(Shop + Content + "TitleCompilation/Btn_More");
        string overlay = Shop + "AllClasscificationPanel(Clone)/";
        // The overlay opens with the current tab already on. Picking 沙发 there reloads 501, closes
        // the overlay and moves the tab's checked dot.
        Assert.True(Find(overlay + "TagsParents/Row1/灯具").GetComponent<Toggle>().isOn);
        Host.Click(overlay + "TagsParents/Row1/沙发");
        Assert.True(Shown(Shop + Content + "Recommend/501"));
        Assert.Null(Find(Shop + "AllClasscificationPanel(Clone)"));
        Assert.True(Find(tabs + "沙发/Text/InstructionsDotsCheckedItemBussines").activeSelf);
    }

    [Fact]
    public void StorefrontSearchPromptsFindsAndRemembersForTheNextLaunch()
    {
        StartApp("shop1");
        Assert.True(Shown(Shop + "TopBar/TopBar/Btn_search"));
        Host.Click(Shop + "TopBar/TopBar/Btn_search");
        Host.Click(Search + "SearchBar/Btn_Search");
        Assert.Equal("请输入搜索内容", TextOf("2D_UI/Layer_4/Prompt/Prompt/Text"));
        Host.Type(Search + "SearchBar/InputSearchField", "沙发");
        Host.Click(Search + "SearchBar/Btn_Search");
        Assert.True(Shown(Search + "SearchContentSuccessPanel/ScrollAll/Viewport/Content/Recommend/501"));
        // Storefront search sends the term with business_user_id 11, the id under which the
        // history is saved below.
        Assert.True(Requested("tob_search.php", "search_value=沙发", "business_user_id=11"));
        Host.Quit();
        Assert.Equal("沙发/", PlayerPrefs.GetString("11"));

        Relaunch();
        Assert.True(Shown(Shop + "TopBar/TopBar/Btn_search"));
        Host.Click(Shop + "TopBar/TopBar/Btn_search");
        string history = Search + "SearchExecutionPanel/SearchHistorySet/";
        // After relaunch the saved history is shown with its clean button, and an entry reruns the
        // search.
        Assert.True(Find(history + "Btn_CleanHistory").activeSelf);
        Host.Click(history + "沙发/Btn_History");
        Assert.True(Shown(Search + "SearchContentSuccessPanel/ScrollAll/Viewport/Content/Recommend/501"));
    }

    [Fact]
    public void StorefrontSearchHistoryKeepsTheThreeNewestSearches()
    {
        // Each word gets its own reply so that every search succeeds and is added to the history.
        foreach (string word in new[] { "灯", "椅", "桌" })
            Reply("admin_panel/client_new/tob_search.php@search_value=" + word, "[{\"pid\":\"502\",\"p_name\":\"台灯\",\"p_pic\":\"lamp.jpg\"}]");
        StartApp("shop1");
        Assert.True(Shown(Shop + "TopBar/TopBar/Btn_search"));
        Host.Click(Shop + "TopBar/TopBar/Btn_search");
        string history = Search + "SearchExecutionPanel/SearchHistorySet/";
        foreach (string word in new[] { "沙发", "灯", "椅", "桌" })
        {
            Host.Type(Search + "SearchBar/InputSearchField", word);
            Host.Click(Search + "SearchBar/Btn_Search");
            Assert.True(WaitFor(() => Host.Find(history + word) != null));
        }
        // A frame is run so the entry dropped from the history is destroyed before the check.
        Host.RunFrames(1);
        Assert.Null(Host.Find(history + "沙发"));
        Assert.NotNull(Host.Find(history + "Title"));
        Assert.NotNull(Host.Find(history + "Line"));
        Host.Quit();
        // Only the three newest remain, newest first. After 沙发, 灯, 椅, 桌 the oldest is gone, and
        // the string is 桌/椅/灯/. Title and Line stay.
        Assert.Equal("桌/椅/灯/", PlayerPrefs.GetString("11"));
    }

    [Fact]
    public void StorefrontSearchThatFindsNothingShowsTheCompanysRecommendations()
    {
        StartApp("shop1");
        Assert.True(Shown(Shop + "TopBar/TopBar/Btn_search"));
        Host.Click(Shop + "TopBar/TopBar/Btn_search");
        Host.Type(Search + "SearchBar/InputSearchField", "没有");
        Host.Click(Search + "SearchBar/Btn_Search");
        Assert.True(Shown(Search + "SearchContentFailurePanel/ScrollAll/Viewport/Content/Recommend/502"));
        // Recommendations come from tob_recommend for company 11. The unsuccessful term is not
        // added to the history.
        Assert.True(Requested("tob_recommend.php", "company_id=11"));
        Assert.Null(Find(Search + "SearchExecutionPanel/SearchHistorySet/没有"));
    }

    [Fact]
    public void TheCompanyProfileOpensItsWebsiteItsPhoneAndItsVRView()
    {
        // Prepares a 3DModule scene holding a Canvas, where VRPanel is expected to appear.
        Scene("3DModule", "new Canvas Canvas", "new FrontCanvas");
        StartApp("shop1");
        Assert.True(WaitFor(() => Find(Shop + "TopBar/TopBar/ButtonInfo/Text")?.GetComponent<Text>().text == "家居馆"));
        Host.Click(Shop + "TopBar/TopBar/ButtonInfo");
        string panel = "2D_UI/Layer_3/showroom.unity3d/";
        // The profile panel is named after its asset, showroom.unity3d. The website and contact
        // entries log openurl calls, and TogAsset_Obtain downloads the showroom asset.
        Assert.True(WaitFor(() => TextOf(panel + "RawImage/CompanyText") == "家居馆有限公司"));
        Host.Click(panel + "RawImage/CompanyText1");
        Assert.True(Logged("[openurl] http://www.example.com"));
        Host.Click(panel + "Scroll View/Viewport/Content/InformationItemBusiness/Text/contact");
        Assert.True(Logged("[openurl] tel://021-12345678"));
        Host.Click(panel + "RawImage/TogAsset_Obtain");
        Assert.True(Requested("GET /picture/showroom.unity3d"));
        Assert.NotNull(Find("Canvas/VRPanel"));
    }

    [Fact]
    public void TheCompanyIsSharedToAChatAndToMoments()
    {
        StartApp("shop1");
        Assert.True(WaitFor(() => Find(Shop + "TopBar/TopBar/ButtonInfo/Text")?.GetComponent<Text>().text == "家居馆"));
        Host.Click(Shop + "TopBar/TopBar/ButtonInfo");
        Assert.True(Shown("2D_UI/Layer_3/showroom.unity3d/TopBar/TopBar/Btn_share"));
        Host.Click("2D_UI/Layer_3/showroom.unity3d/TopBar/TopBar/Btn_share");
        string share = "2D_UI/Layer_3/SharePanelItem(Clone)/SharePanel/";
        Host.Click(share + "Btnshare4");
        Host.Click(share + "Btnshare3");
        // Both buttons log the same title, description, logo and page link. They differ only in
        // the final argument, 0 for Btnshare4 and 1 for Btnshare3.
        string link = "ShareLinkUrl(\"家居馆有限公司\", \"来自的分享\", \"" + Server.Url + "picture/logo1.jpg\", \"" + Server.Url + "mobile/personalOthers.html?userSign=shop1\", ";
        Assert.True(Logged(link + "0)"));
        Assert.True(Logged(link + "1)"));
    }

    [Fact]
    public void TheOverlayPutsCategoriesBeyondItsThreeRowsInTheLastRow()
    {
        // Forty names: 沙发 then 类2 to 类40. The overlay has three rows, and the last name must land
        // in Row3, so names beyond the rows' room go into the last row.
        string names = "{\"cpc_name\":\"沙发\"}";
        for (int i = 2; i <= 40; i++) names += ",{\"cpc_name\":\"类" + i + "\"}";
        Reply("admin_panel/client/tob_show_category.php@company_id=11", "[" + names + "]");
        Reply("admin_panel/client/tob_show_category.php@company_id=13", "[" + names + "]");
        StartApp("shop1");
        Assert.True(Shown(Shop + Content + "Recommend/501"));
        Host.Click(Shop + Content + "TitleCompilation/Btn_More");
        Assert.NotNull(Find(Shop + "AllClasscificationPanel(Clone)/TagsParents/Row3/类40"));

        // shop3 is served by the company_id 13 reply and uses BusinessStorePanel4. The same
        // overflow must hold there without logged exceptions.
        PlayerPrefs.SetString("BusinessID", "shop3");
        Relaunch();
        string panel = "2D_UI/Layer_1/BusinessStorePanel4/";
        Assert.True(Shown(panel + Content + "Recommend/501"));
        Host.Click(panel + Content + "TitleCompilation/Btn_More");
        Assert.NotNull(Find(panel + "AllClasscificationPanel(Clone)/TagsParents/Row3/类40"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ThemeTwoIsTheAlbumStorefront()
    {
        StartApp("shop2");
        // Theme two uses BusinessStorePanel5. Its category tabs refill the grid, and its logo
        // button opens the showroom profile.
        string panel = "2D_UI/Layer_1/BusinessStorePanel5/";
        Assert.True(WaitFor(() => TextOf(panel + "TopBar/TopBar/Btn_Logo/Button/Text") == "家居馆"));
        Assert.True(Shown(panel + Content + "Recommend/501"));
        Host.Click(panel + Content + "TitleCompilation/Scroll View/Viewport/Content/灯具");
        Assert.True(Shown(panel + Content + "Recommend/502"));
        Host.Click(panel + "TopBar/TopBar/Btn_Logo/Button");
        Assert.True(Shown("2D_UI/Layer_3/showroom.unity3d"));
    }

    [Fact]
    public void ThemeThreeBuildsItsOwnStorefrontAndHandsSearchToTheSharedOne()
    {
        StartApp("shop3");
        string panel = "2D_UI/Layer_1/BusinessStorePanel4/", top = panel + Content + "ScrollBanner/TopBar/";
        Assert.True(WaitFor(() => TextOf(top + "Btn_Logo/Button/Text") == "家居馆"));
        Assert.True(Requested("GET /picture/banner1.jpg"));
        Assert.True(Shown(panel + Content + "Recommend/503"));
        Host.Click(panel + Content + "TitleCompilation/Btn_More");
        Host.Click(panel + "AllClasscificationPanel(Clone)/TagsParents/Row1/灯具");
        Assert.True(Shown(panel + Content + "Recommend/502"));
        Host.Click(top + "TopBar/SearchBar/Btn_SearchField");
        // Theme three's search button opens the shared search module rather than its own.
        Assert.True(Find(Search + "SearchExecutionPanel").activeInHierarchy);
        // back to the store from another tab: neither start nor return throws
        Host.Click("2D_UI/Layer_2/TableBarView/TableBarViewBG/Toggle_News");
        Host.Click("2D_UI/Layer_2/TableBarView/TableBarViewBG/Toggle_Selected");
        Assert.True(Find(panel).activeInHierarchy);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ThemeSixIsAUsersPageWithPagedProductsNewsProfileAndShare()
    {
        StartApp("shop6");
        // Theme six uses BusinessStorePanel_New. The products grid ends with a BlankItem clone
        // after 603, and products are requested for user 16 with frequency=2.
        string panel = "2D_UI/Layer_1/BusinessStorePanel_New/", tabs = panel + Content + "TitleCompilation/Scroll View/Viewport/Content/";
        Assert.True(WaitFor(() => TextOf(panel + Content + "Banner/Btn_Logo/Button/GameObject/T_Name") == "设计师小王"));
        Assert.True(Shown(panel + Content + "Recommend/BlankItem(Clone)"));
        Assert.NotNull(Find(panel + Content + "Recommend/603"));
        Assert.True(Requested("show_user_products.php", "business_user_id=16", "frequency=2"));

        Host.Click(tabs + "Btn_TypeLabelBusiness2");
        // The second tab lists news, each item with its own type label. The third tab shows
        // profile text from the reply, quotes included.
        Assert.True(WaitFor(() => TextOf(panel + Content + "News/72/TimeReading/Label/Text") == "视频"));
        Assert.Equal("文章", TextOf(panel + Content + "News/71/TimeReading/Label/Text"));
        Host.Click(tabs + "Btn_TypeLabelBusiness3");
        Assert.Equal("专注\"北欧\"软装", TextOf(panel + Content + "Information/UserInformationItem_Business2(Clone)/Text2"));

        Host.Click(panel + "TopBar/Btn_Share");
        Host.Click("2D_UI/Layer_3/SharePanelItem(Clone)/SharePanel/Btnshare3");
        Assert.True(Logged("ShareLinkUrl(\"设计师小王\""));
    }

    [Fact]
    public void ThemeSixsProfileTabStaysEmptyWhenTheUserIsNotFound()
    {
        // With notFound as the reply, the profile tab must stay empty and raise no exception.
        Reply("admin_panel/client_new/show_user_info.php@business_user_id=16", "notFound");
        StartApp("shop6");
        string panel = "2D_UI/Layer_1/BusinessStorePanel_New/" + Content;
        Assert.True(Requested("show_user_info.php"));
        Assert.True(Shown(panel + "TitleCompilation/Scroll View/Viewport/Content/Btn_TypeLabelBusiness3"));
        Host.Click(panel + "TitleCompilation/Scroll View/Viewport/Content/Btn_TypeLabelBusiness3");
        Assert.Equal(0, Find(panel + "Information").transform.childCount);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void HomeLeavesTheCompanyForThePlatformStore()
    {
        StartApp("shop1");
        Assert.True(Shown(Shop + "TopBar/TopBar/Btn_HomeIcon"));
        // Home saves the platform sign qwerty and sets BusinessID to "0", the platform's user_id,
        // before showing the platform store.
        Host.Click(Shop + "TopBar/TopBar/Btn_HomeIcon");
        Assert.True(Shown(Store + "Recommend/101"));
        Assert.Equal("qwerty", PlayerPrefs.GetString("BusinessID"));
        Assert.Equal("0", GlobalData.BusinessID);
    }
}
