/*
 * Starts the Client scene from the repository's scene table against this test's reply server and
 * checks what the player sees and what the app sends. The tests cover the platform store filled
 * from canned replies, a saved company opening its storefront or falling back, the back key
 * closing panels, and the timing reports sent on leaving the scan and camera pages. Each test
 * writes its reply files before starting the app, and tests that start the app a second time call
 * Host.Reset first.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Script;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;

// The main app, started as the player starts it: the "Client" scene and its ClientStartManager.
public class ClientTests : Harness
{
    /// <summary>
    /// Prefix of the store's scroll content: recommended products appear under Recommend, named by
    /// pid, and industries appear under TitleCompilation, named by industry_id.
    /// </summary>
    const string Store = "2D_UI/Layer_1/StorePanel/ScrollAll/Viewport/Content/";

    /// <summary>
    /// Writes the three replies the platform store reads: one banner, one industry with id 3 and
    /// one recommended product with pid 101, whose name is later compared with the shown text.
    /// </summary>
    void PlatformStoreReplies()
    {
        Reply("admin_panel/client/show_banner.php", "[{\"ban_id\":\"1\",\"ban_thumbnail\":\"banner1.jpg\",\"product_id\":\"101\"}]");
        Reply("admin_panel/client_new/show_industry.php", "[{\"industry_id\":\"3\",\"industry_name\":\"家居\",\"industry_icon\":\"\",\"industry_list\":\"1\"}]");
        Reply("admin_panel/client_new/recommend.php", "[{\"pid\":\"101\",\"p_name\":\"北欧沙发\",\"p_pic\":\"sofa.jpg\",\"user_name\":\"家居馆\",\"user_img\":\"logo1.jpg\",\"industry_name\":\"家居\",\"p_views\":\"12\",\"p_create_date\":\"2019-05-01\"}]");
    }

    void StartApp()
    {
        // Loads the scene files with their server address rewritten to this test's reply server,
        // then starts the Client scene.
        SceneTable.Load("scenes", Server.Url);
        Host.Start("Client");
    }

    [Fact]
    public void TheAppStartsWithTheTabBarAndThePlatformStoreFromTheServersReplies()
    {
        PlatformStoreReplies();
        StartApp();
        // The store fills from requests that finish later, so the test waits for the product node
        // before it reads its Text.
        Assert.True(WaitFor(() => GameObject.Find(Store + "Recommend/101/Text") != null));
        Assert.Equal("北欧沙发", GameObject.Find(Store + "Recommend/101/Text").GetComponent<Text>().text);
        Assert.True(WaitFor(() => GameObject.Find(Store + "TitleCompilation/Scroll View/Viewport/Content/3") != null));
        Assert.True(GameObject.Find("2D_UI/Layer_2/TableBarView/TableBarViewBG/Toggle_Selected").GetComponent<Toggle>().isOn);
        // With nothing saved, the global state is AssetStore, the user id is "0" and the server
        // address is the reply server's.
        Assert.Equal("AssetStore", GlobalData.CurrentState);
        Assert.Equal("0", GlobalData.UserId);
        Assert.Equal(Server.Url, GlobalData.SeverAddress);
        Assert.True(Logged("[android] com.CynoVik.Search.AndroidWXSDK.RegToWx"));

        // on iOS the WeChat bridge is the iOS one, with no Android Java calls
        Host.Reset();
        Host.Platform = RuntimePlatform.IPhonePlayer;
        StartApp();
        Assert.True(WaitFor(() => GameObject.Find(Store + "Recommend/101/Text") != null));
        // Host.Platform decides the platform the app records at start, here "ios".
        Assert.Equal("ios", GlobalData.Platform);
        Assert.False(Logged("[android]"));
    }

    [Fact]
    public void ASavedCompanyOpensItsStorefrontAndARefusedOneThePlatformStore()
    {
        PlatformStoreReplies();
        // Two replies to one endpoint, told apart by the company_sign form value: "shop" gets user
        // 5 and "gone" gets 401.
        Reply("admin_panel/client_new/count_user_enter.php@company_sign=shop", "[{\"user_id\":\"5\",\"user_theme\":\"1\"}]");
        Reply("admin_panel/client_new/count_user_enter.php@company_sign=gone", "401");
        PlayerPrefs.SetString("BusinessID", "shop");
        StartApp();
        // A saved BusinessID opens the business storefront, and the reply's user_id becomes
        // GlobalData.BusinessID.
        Assert.True(WaitFor(() => GameObject.Find("2D_UI/Layer_1/BusinessStorePanel") != null));
        Assert.Equal("5", GlobalData.BusinessID);
        // The logged request lists its form fields: the sign, user 0 and entry 0.
        Assert.Contains(Requests, r => r.Contains("count_user_enter.php company_sign=shop user_id=0 entry=0"));

        Host.Reset();
        PlayerPrefs.SetString("BusinessID", "gone");
        StartApp();
        // The 401 reply sends the app back to the platform store, with BusinessID reset to "0".
        Assert.True(WaitFor(() => GameObject.Find(Store + "Recommend") != null));
        Assert.Equal("0", GlobalData.BusinessID);
    }

    [Fact]
    public void TheBackKeyClosesTheNewestPanelButNotTheModulesOwnAlsoAfterATabSwitch()
    {
        PlatformStoreReplies();
        Reply("admin_panel/client_new/product_details.php", "[{\"pid\":\"101\",\"p_name\":\"北欧沙发\",\"p_pic\":\"sofa.jpg\",\"user_img\":\"1\",\"user_sign\":\"\",\"p_banner\":\"\"}]");
        StartApp();
        const string tabs = "2D_UI/Layer_2/TableBarView/TableBarViewBG/", page = "2D_UI/Layer_3/ResourcesDetailsCommentsPanel";
        Assert.True(WaitFor(() => GameObject.Find(Store + "Recommend/101") != null));
        // The tab is switched away and back before the details page opens, so the panel handling
        // is checked after a tab switch.
        Host.Execute("click " + tabs + "Toggle_News");
        Host.Execute("click " + tabs + "Toggle_Selected");
        Host.Execute("click " + Store + "Recommend/101");
        Assert.True(WaitFor(() => GameObject.Find(page) != null));
        Host.Execute("key Escape");
        // The details panel is gone only after a frame has run.
        Host.RunFrames(1);
        Assert.Null(GameObject.Find(page));
        Host.Execute("key Escape");
        // The second Escape leaves the store panel open, since it is the module's own panel.
        Assert.NotNull(GameObject.Find("2D_UI/Layer_1/StorePanel"));
    }

    [Fact]
    public void LeavingTheScanPageAndTheARCameraSendsTheTimeSpentInEach()
    {
        PlatformStoreReplies();
        StartApp();
        const string Tabs = "2D_UI/Layer_2/TableBarView/TableBarViewBG/", Scan = "2D_UI/Layer_1/ScanPhotoPanel/", Main = "2D_UI/Layer_1/MainPanel/";
        Assert.True(WaitFor(() => GameObject.Find(Store + "Recommend/101") != null));
        Host.Execute("click " + Tabs + "Toggle_AR");
        Host.Execute("click " + Scan + "ScanPanel/Btn_Scanning");
        // Waiting 1.5 seconds gives a reported time of one or two seconds, which the 00:00:0[12]
        // pattern allows.
        Host.Wait(1.5);
        // Two back buttons are clicked, first the camera's top bar and then the scan panel's;
        // leaving should send the scan time with sign=scan.
        Host.Execute("click " + Scan + "TopBar/TopBar/Btn_Back");
        Host.Execute("click " + Scan + "ScanPanel/TopBar/TopBar/Btn_Back");
        Assert.True(WaitFor(() => Requests.Any(r => Regex.IsMatch(r, "count_time_length.php company_id=0 time_length=00:00:0[12] user_id=0 sign=scan"))));
        Host.Execute("click " + Tabs + "Toggle_scan");
        // Btn_Open opens the main panel's camera, and Btn_Add in the resource list leaves it,
        // after which the time is sent with sign=slam.
        Host.Execute("click " + Main + "Camerawaiting/Btn_Open");
        Host.Wait(1.5);
        Host.Execute("click " + Main + "ScrollView_ResourceList_Group/ScrollView_ResourceList/Viewport/Content/Btn_Add");
        Assert.True(WaitFor(() => Requests.Any(r => Regex.IsMatch(r, "count_time_length.php company_id=0 time_length=00:00:0[12] user_id=0 sign=slam"))));
    }
}
