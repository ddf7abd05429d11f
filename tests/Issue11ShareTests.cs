using System;
using System.IO;
using System.Linq;
using Assets.Script;
using Assets.Script.Modules.CommonModule;
using Assets.Script.Modules.RescourcesListModule;
using Assets.Script.Modules.SLamModule;
using Assets.Script.NetWorkManagerModule;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;

// Issue 11: links into the app (UnitySendMessage to ShareController), the shared-scene panel and
// WeChat sharing through the ThirdPlatform bridge, from the "Client" scene's start.
public class Issue11ShareTests : Harness
{
    const string Product = "[{\"pid\":\"201\",\"p_name\":\"实木餐桌\",\"p_pic\":\"table.jpg\",\"p_banner\":\"\",\"user_img\":\"logo1.jpg\",\"user_id\":\"0\",\"andAddr\":\"table.assetbundle\",\"andSize\":\"8\"}]";
    /// <summary>
    /// Prefix of the platform detail panel. A company detail opens under
    /// ResourcesDetailsCommentsPanelBusiness instead, as the first product case shows.
    /// </summary>
    const string Detail = "2D_UI/Layer_3/ResourcesDetailsCommentsPanel/";
    /// <summary>
    /// Prefix of the panel a shared scene opens in; the scene test reads its name text, thumbnail
    /// and bottom buttons under it.
    /// </summary>
    const string Receive = "2D_UI/Layer_4/MainReceivePanelItem/";

    // The app as it starts with a saved company sign ("qwerty" is the platform's, "mall" a company's).
    void StartApp(string sign)
    {
        // The text after @ narrows a reply to one field value. qwerty answers user_id 0, mall
        // answers 7 with theme 1, and gone answers 401. The tests read these ids back from
        // GlobalData.BusinessID, and expect the 401 sign to leave the saved sign untouched.
        Reply("admin_panel/client_new/count_user_enter.php@company_sign=qwerty", "[{\"user_id\":\"0\",\"user_theme\":\"0\"}]");
        Reply("admin_panel/client_new/count_user_enter.php@company_sign=mall", "[{\"user_id\":\"7\",\"user_theme\":\"1\"}]");
        Reply("admin_panel/client_new/count_user_enter.php@company_sign=gone", "401");
        Reply("admin_panel/client/tob_show_company.php", "[{\"comp_name\":\"家居商城\",\"comp_logo\":\"mall.jpg\",\"comp_nickname\":\"家居商城\"}]");
        Reply("admin_panel/client/tob_show_category.php", "[{\"cpc_name\":\"椅子\"}]");
        Reply("admin_panel/client/tob_category_products.php", "[]");
        Reply("admin_panel/client/tob_show_banner.php", "[]");
        Reply("admin_panel/client_new/product_details.php@pid=201", Product);
        // The sign saved under BusinessID decides which store the start opens, as the panel checks
        // in each test show.
        PlayerPrefs.SetString("BusinessID", sign);
        SceneTable.Load("scenes", Server.Url);
        // Static data as a new process has it.
        GlobalData.CurrentState = "None";
        GlobalData.Message = "";
        NetWorkManagerModuleController.formQueue.Clear();
        Host.Start("Client");
        // Every request shares one form queue: links wait until the start's requests are answered.
        Assert.True(WaitFor(() => GlobalData.CurrentState == "AssetStore" && NetWorkManagerModuleController.formQueue.Count == 0));
    }

    /// <summary>
    /// Sends OpenIosApp to the object named ShareController with the scheme prefix added, so
    /// callers pass only the query, such as company_sign=mall.
    /// </summary>
    static void Link(string query) { Host.Execute("send ShareController OpenIosApp searchar://open?" + query); }

    /// <summary>
    /// Reads the shared Requests list under its lock. It is true once any logged request contains
    /// the fragment.
    /// </summary>
    bool Requested(string text) { lock (Requests) return Requests.Any(r => r.Contains(text)); }

    [Fact]
    public void AnotherCompanysLinkSavesItAndReloadsTheAppOnItsStore()
    {
        StartApp("qwerty");
        Link("company_sign=mall");
        Assert.True(WaitFor(() => GameObject.Find("2D_UI/Layer_1/BusinessStorePanel") != null));
        Assert.Equal("7", GlobalData.BusinessID);
        Assert.Equal("mall", PlayerPrefs.GetString("BusinessID"));
        // Exactly two mall requests are expected: the link's check of the sign and the reloaded
        // app's start on the newly saved sign. A third would fail this.
        Assert.Equal(2, Requests.Count(r => r.Contains("count_user_enter.php company_sign=mall")));
        Assert.Null(GameObject.Find("2D_UI/Layer_1/StorePanel"));
    }

    [Fact]
    public void ARefusedCompanyAndALinkWithoutQueryChangeNothing()
    {
        StartApp("qwerty");
        Link("company_sign=gone");
        // Once the refused sign has been requested, the host waits briefly so any reaction can
        // finish. Then a link with no query and one whose query has no '=' are sent; the platform
        // sign and StorePanel must survive all three.
        Assert.True(WaitFor(() => Requested("company_sign=gone")));
        Host.Wait(0.7);
        Host.Execute("send ShareController OpenIosApp searchar://open");
        Link("mall");
        Assert.Equal("qwerty", PlayerPrefs.GetString("BusinessID"));
        Assert.NotNull(GameObject.Find("2D_UI/Layer_1/StorePanel"));
    }

    [Fact]
    public void AProductLinkOpensItsPageAtOnceOrAfterTheCompanySwitch()
    {
        // Company product details come from tob_product_details.php and platform ones from
        // client_new/product_details.php. The company case below asserts the platform request is
        // never made.
        Reply("admin_panel/client/tob_product_details.php@pid=201", Product);
        StartApp("mall");
        Link("ResourcesID=201&company_sign=mall");
        Assert.True(WaitFor(() => GameObject.Find("2D_UI/Layer_3/ResourcesDetailsCommentsPanelBusiness/DetailsPageResourceStore/ScrollAll/Viewport/Content/ResourcesInformationItemBusiness/Image0/Text") != null));
        Link("company_sign=qwerty");
        Assert.True(WaitFor(() => GameObject.Find("2D_UI/Layer_1/StorePanel") != null));
        // Switching to qwerty after the company detail must land on the platform store without
        // fetching the platform detail, so the earlier product link does not carry over into the
        // reload.
        Assert.False(Requested("client_new/product_details.php"));

        // Second case: a product link naming the platform sign, while the app is already on it,
        // opens the platform detail with the product name from Product.
        Host.Reset();
        StartApp("qwerty");
        Link("ResourcesID=201&company_sign=qwerty");
        Assert.True(WaitFor(() => GameObject.Find(Detail + "ScrollAll/Viewport/Content/DetailsPage/TitleCompilation1/Text") != null));
        Assert.Equal("实木餐桌", GameObject.Find(Detail + "ScrollAll/Viewport/Content/DetailsPage/TitleCompilation1/Text").GetComponent<Text>().text);

        Host.Reset();
        // Third case: started with an empty sign, a product link for mall ends with BusinessID 7
        // and the detail panel under the Detail prefix.
        StartApp("");
        Link("ResourcesID=201&company_sign=mall");
        Assert.True(WaitFor(() => GameObject.Find(Detail + "ScrollAll/Viewport/Content/DetailsPage/TitleCompilation1/Text") != null));
        Assert.Equal("7", GlobalData.BusinessID);
    }

    [Fact]
    public void ASharedSceneIsShownThenCancelledOrSavedAndRebuilt()
    {
        // The scene reply gives the name and thumbnail path. The 64-pixel-wide PNG written under
        // Root/www/admin_panel/scene_img lets the width assertion prove that this file became the
        // texture. get_scene places model 201 at (0,0,1).
        Reply("admin_panel/client_new/get_scene_img.php@scene_id=42", "[{\"scene_name\":\"客厅一角\",\"scene_img\":\"scene_img/42.png\"}]");
        Directory.CreateDirectory(Path.Combine(Root, "www", "admin_panel", "scene_img"));
        File.WriteAllBytes(Path.Combine(Root, "www", "admin_panel", "scene_img", "42.png"), new Texture2D(64, 48).EncodeToPNG());
        Reply("admin_panel/client_new/get_scene.php@scene_id=42", "{\"GameObjects\":[{\"scenes\":[{\"gameObject\":[{\"name\":\"201\",\"position\":{\"x\":\"0\",\"y\":\"0\",\"z\":\"1\"},\"rotation\":{\"x\":\"0\",\"y\":\"90\",\"z\":\"0\"},\"scale\":{\"x\":\"1\",\"y\":\"1\",\"z\":\"1\"}}]}]}]}");
        Reply("admin_panel/client_new/get_scene_product.php@pid=201", Product);
        Reply("products/table.assetbundle", "8 bytes!");
        Reply("admin_panel/client_new/get_product_material.php", "[]");
        StartApp("mall");
        Link("SceneID=42&company_sign=mall");
        // Waits for both the RawImage and its texture, because the object can be found before a
        // texture has been assigned to it.
        Assert.True(WaitFor(() => GameObject.Find(Receive + "BtnMode/RawImage") != null && GameObject.Find(Receive + "BtnMode/RawImage").GetComponent<RawImage>().texture != null));
        Assert.Equal("客厅一角", GameObject.Find(Receive + "TextRemake").GetComponent<Text>().text);
        Assert.Equal(64, GameObject.Find(Receive + "BtnMode/RawImage").GetComponent<RawImage>().texture.width);
        // Btn_Share on this panel closes it, which is the cancel path in the test's name. It must
        // not fetch the scene body from get_scene.php.
        Host.Execute("click " + Receive + "BottomReceivePanel/Btn_Share");
        Host.RunFrames(1);
        Assert.Null(GameObject.Find(Receive.TrimEnd('/')));
        Assert.False(Requested("get_scene.php"));

        // Reopening and saving fetches and builds the scene. An object named after scene id 42
        // appears under the ResourcesListModuleController's transform, with child 201 at the saved
        // position (0,0,1).
        Link("SceneID=42&company_sign=mall");
        Assert.True(WaitFor(() => GameObject.Find(Receive + "BottomReceivePanel/Btn_Save") != null));
        Host.Execute("click " + Receive + "BottomReceivePanel/Btn_Save");
        Transform root = ResourcesListModuleController.Instance.transform;
        Assert.True(WaitFor(() => root.Find("42/201") != null));
        Assert.Equal(new Vector3(0, 0, 1), root.Find("42/201").localPosition);

        // the platform's scene link reloads the app on the platform store, which shows it there
        Link("SceneID=42&company_sign=qwerty");
        // BusinessID "0" is qwerty's user_id, so this wait only passes once the reload onto the
        // platform store has happened and the Save button is back.
        Assert.True(WaitFor(() => GlobalData.BusinessID == "0" && GameObject.Find(Receive + "BottomReceivePanel/Btn_Save") != null));
        Host.Execute("click " + Receive + "BottomReceivePanel/Btn_Save");
        Assert.True(WaitFor(() => ResourcesListModuleController.Instance.transform.Find("42/201") != null));
    }

    [Fact]
    public void ASceneSharedInACompanyLinksToTheCompanysScenePage()
    {
        StartApp("mall");
        // With mall saved, ShareSceneURL builds the tob_share_scene page address from the server
        // URL, scene_id and company_sign, and the logged native call ends with ", 0)".
        ShareController.Instance.ShareSceneURL("42", "客厅", 0);
        Assert.True(Logged("\"" + Server.Url + "admin_panel/share/tob_share_scene.html?scene_id=42&company_sign=mall\", 0)"));
    }
}
