/*
 * Tests the resources list from a company storefront start. Company serves canned replies for the
 * storefront entry, its theme and its products, stores the business id and starts the Client
 * scene. Product serves each product's details, scene entry, materials and bundle. Get presses a
 * product's obtain button and waits until the controller marks the product's materials ready. RL
 * reads the singleton on every use, so after Host.Reset the tests reach the new instance, and
 * Items lists the asset panel's children in order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Script;
using Assets.Script.Modules.RescourcesListModule;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;

// Issue 8: the resources list (ResourcesListModuleController), from the app's start in a company
// storefront ("rl", theme 4 shows its products with a get button each).
public class Issue8ResourcesListTests : Harness
{
    const string Four = "2D_UI/Layer_1/BusinessStorePanel_LessProducts/ScrollAll/Viewport/Content/";
    const string List = "2D_UI/Layer_3/ResourcesPanel/";
    /// <summary>
    /// The bundle body is 14 characters long, matching andSize "14" in Product; the size test
    /// depends on this match.
    /// </summary>
    const string Bundle = "a 14-byte file";
    static ResourcesListModuleController RL { get { return ResourcesListModuleController.Instance; } }

    /// <summary>
    /// Reply keys use "file@param=value" for query-specific replies. The products are joined into
    /// one JSON array, and no pids gives "[]", a storefront without products.
    /// </summary>
    void Company(string theme, params string[] pids)
    {
        Reply("admin_panel/client_new/count_user_enter.php@company_sign=rl", "[{\"user_id\":\"48\",\"user_theme\":\"" + theme + "\"}]");
        Reply("admin_panel/client/tob_show_products.php", "[" + string.Join(",", pids.Select(p => "{\"pid\":\"" + p + "\",\"p_name\":\"沙发\",\"p_pic\":\"p.png\"}")) + "]");
        foreach (string p in pids)
            Product(p);
        PlayerPrefs.SetString("BusinessID", "rl");
        SceneTable.Load("scenes", Server.Url);
        Host.Start("Client");
        Assert.True(WaitFor(() => Host.Find("2D_UI/Layer_3/ResourcesPanel") != null));
    }

    /// <summary>
    /// One detail body answers both product_details and get_scene_product. Its andAddr
    /// m&lt;pid&gt;.unity3d names the bundle served under products/, and its materials reply is
    /// empty by default.
    /// </summary>
    void Product(string p)
    {
        string detail = "[{\"pid\":\"" + p + "\",\"p_name\":\"沙发\",\"p_pic\":\"p.png\",\"p_show_way\":\"3\",\"andAddr\":\"m" + p + ".unity3d\",\"andSize\":\"14\",\"user_img\":\"u.png\",\"user_sign\":\"rl\",\"p_banner\":\"\"}]";
        Reply("admin_panel/client_new/product_details.php@pid=" + p, detail);
        Reply("admin_panel/client_new/get_scene_product.php@pid=" + p, detail);
        Reply("admin_panel/client_new/get_product_material.php@pid=" + p, "[]");
        Reply("products/m" + p + ".unity3d", Bundle);
    }

    /// <summary>
    /// GameObject.Find makes the wait require an active product row before its obtain button is
    /// clicked.
    /// </summary>
    void Get(string pid)
    {
        Assert.True(WaitFor(() => GameObject.Find(Four + "Recommend/Recommend/" + pid) != null));
        Host.Execute("click " + Four + "Recommend/Recommend/" + pid + "/TogAsset_Obtain");
        Assert.True(WaitFor(() => RL.MaterialIsOK.Contains(pid)));
    }

    string[] Items() { return RL.AssetPanel.Cast<Transform>().Select(t => t.name).ToArray(); }

    // A shared scene's link, received and saved; json lists its models.
    void ReceiveScene(string id, string json)
    {
        // Wraps the given models in the GameObjects, scenes and gameObject nesting that a saved
        // scene's JSON uses.
        Reply("admin_panel/client_new/get_scene.php@scene_id=" + id, "{\"GameObjects\":[{\"scenes\":[{\"gameObject\":[" + json + "]}]}]}");
        Reply("admin_panel/client_new/get_scene_img.php@scene_id=" + id, "[{\"scene_name\":\"客厅\",\"scene_img\":\"room.png\"}]");
        // A 4x4 PNG serves as the scene's picture; the theme 3 test later checks for its width of
        // 4.
        File.WriteAllBytes(Path.Combine(Root, "www", "admin_panel", "room.png"), new Texture2D(4, 4).EncodeToPNG());
        // The link arrives through ShareController's OpenIosApp with the scene id and the company
        // sign, as an opened link would.
        Host.Execute("send ShareController OpenIosApp searchar://open?SceneID=" + id + "&company_sign=rl");
        Assert.True(WaitFor(() => GameObject.Find("2D_UI/Layer_4/MainReceivePanelItem/BottomReceivePanel/Btn_Save") != null));
        Host.Execute("click 2D_UI/Layer_4/MainReceivePanelItem/BottomReceivePanel/Btn_Save");
    }

    /// <summary>
    /// Builds one model entry with every number as a string: position (x, 0, 1), a y rotation and a
    /// uniform scale. For example, Model("802", "-1", "0", "0.5") places 802 at (-1, 0, 1) at half
    /// size.
    /// </summary>
    static string Model(string pid, string x, string ry, string s)
    {
        return "{\"name\":\"" + pid + "\",\"position\":{\"x\":\"" + x + "\",\"y\":\"0\",\"z\":\"1\"},\"rotation\":{\"x\":\"0\",\"y\":\"" + ry + "\",\"z\":\"0\"},\"scale\":{\"x\":\"" + s + "\",\"y\":\"" + s + "\",\"z\":\"" + s + "\"}}";
    }

    /// <summary>
    /// Theme 1 shows the floating resources button with its red dot off, and a click opens the
    /// panel. After a reset, theme 4 hides that button, and one get raises ResourcesIconShow with
    /// "1" then "0". The store's own badge stays hidden at "0", and the apply button switches the
    /// state to Slam.
    /// </summary>
    [Fact]
    public void TheResourcesButtonFloatsOrSitsInTheStoreByThemeAndCountsDownloads()
    {
        Company("1");
        Assert.True(WaitFor(() => GameObject.Find("2D_UI/Layer_3/Btn_ResourcesIcon/Btn_ResourcesIcon") != null));
        Assert.False(RL.RedDotItem.activeSelf);
        Host.Execute("click 2D_UI/Layer_3/Btn_ResourcesIcon/Btn_ResourcesIcon");
        Assert.True(RL.ResourcesPanel.activeSelf);

        Host.Reset();
        Company("4", "801");
        var counts = new List<string>();
        RL.ResourcesIconShow += counts.Add;
        Assert.False(RL.Btn_ResourcesIcon.activeSelf);
        Get("801");
        Assert.Equal(new[] { "1", "0" }, counts);
        GameObject badge = Host.Find(Four + "ScrollBanner/TopBar/TopBar/Btn_ResourcesIcon/Image");
        Assert.False(badge.activeSelf);
        Assert.Equal("0", badge.transform.Find("Text").GetComponent<Text>().text);
        Assert.True(WaitFor(() => GameObject.Find(Four + "Recommend/Recommend/801/TogAsset_Obtain/btn_apply") != null));
        Host.Execute("click " + Four + "Recommend/Recommend/801/TogAsset_Obtain/btn_apply");
        Assert.Equal("Slam", GlobalData.CurrentState);
    }

    /// <summary>
    /// The obtained model precedes the AddAsset tile, and tapping its image closes the panel and
    /// goes to the AR main panel.
    /// </summary>
    [Fact]
    public void TheListShowsTheDownloadedModelsAndATapOnOneGoesToAR()
    {
        Company("4", "801");
        Get("801");
        Host.Execute("click " + Four + "ScrollBanner/TopBar/TopBar/Btn_ResourcesIcon");
        Assert.True(RL.ResourcesPanel.activeSelf);
        Assert.Equal(new[] { "801", "AddAsset" }, Items());
        Host.Execute("click " + List + "ResourcesModelPanel/AssetPanel/801/TogAsset/Image");
        Assert.False(RL.ResourcesPanel.activeSelf);
        Assert.Equal("Slam", GlobalData.CurrentState);
        Assert.NotNull(GameObject.Find("2D_UI/Layer_1/MainPanel"));
    }

    /// <summary>
    /// Materials mix a packaged entry (ml_package 1, with its own shader values and albedo map) and
    /// a bundled one (ml_package 0, leg.unity3d). The bundle is written to the data folder under
    /// its andAddr name, and the model is kept inactive under the controller.
    /// </summary>
    [Fact]
    public void ABundleIsSavedInTheDataFolderGetsItsMaterialsAndIsLoadedFromThereNextTime()
    {
        Company("4", "801");
        // the model's material (named after it) and a material from a bundle
        Reply("admin_panel/client_new/get_product_material.php@pid=801", "{\"m801\":{\"ml_package\":\"1\",\"shader\":\"Standard\",\"color\":\"1,0.5,0.25,1\",\"emission_switch\":\"0\",\"metalness\":\"0.2\",\"roughness\":\"0.6\",\"normalScale\":\"1\",\"albedoMap\":\"sofa.png\",\"metalnessMap\":\"\",\"normalMap\":\"\"},\"leg\":{\"ml_package\":\"0\",\"andAddr\":\"leg.unity3d\"}}");
        Reply("products/leg.unity3d", "leg Material");
        Get("801");
        Assert.Equal(Bundle, File.ReadAllText(Path.Combine(Host.DataPath, "m801.unity3d")));
        Assert.NotNull(RL.transform.Find("801").GetComponent<Renderer>().material.mainTexture);
        Assert.False(RL.transform.Find("801").gameObject.activeSelf);

        Host.Reset();
        Company("4", "801");
        Get("801");
        // With the bundle already in the data folder from the first start, the second get is
        // expected to leave a single download line for it.
        Assert.Single(Requests, r => r.Contains("m801.unity3d ->"));
        Assert.NotNull(RL.transform.Find("801"));
    }

    /// <summary>
    /// On a Windows editor the product uses winAddr, while its bundled material has only iosAddr
    /// and andAddr; the test expects the andAddr bundle to be fetched.
    /// </summary>
    [Fact]
    public void APackagedMaterialOnAPCIsLoadedFromItsAndroidBundle()
    {
        Host.Platform = RuntimePlatform.WindowsEditor;
        Company("4", "801");
        Reply("admin_panel/client_new/product_details.php@pid=801", "[{\"pid\":\"801\",\"p_name\":\"沙发\",\"p_pic\":\"p.png\",\"p_show_way\":\"3\",\"winAddr\":\"m801.unity3d\",\"winSize\":\"14\",\"user_img\":\"u.png\",\"user_sign\":\"rl\",\"p_banner\":\"\"}]");
        Reply("admin_panel/client_new/get_product_material.php@pid=801", "{\"m801\":{\"ml_package\":\"0\",\"iosAddr\":\"leg_ios.unity3d\",\"andAddr\":\"leg.unity3d\"}}");
        Reply("products/leg.unity3d", "leg Material");
        Get("801");
        Assert.Contains(Requests, r => r.StartsWith("GET /products/leg.unity3d"));
    }

    /// <summary>
    /// The five-character body falls short of andSize 14, so the file is fetched again while the
    /// model stays out of the pool. Once the full body is served, the model loads and the saved
    /// file matches it.
    /// </summary>
    [Fact]
    public void ABundleOfTheWrongSizeIsDeletedAndFetchedAgain()
    {
        Company("4", "801");
        Reply("products/m801.unity3d", "short");
        Assert.True(WaitFor(() => GameObject.Find(Four + "Recommend/Recommend/801") != null));
        Host.Execute("click " + Four + "Recommend/Recommend/801/TogAsset_Obtain");
        Assert.True(WaitFor(() => Requests.Count(r => r.Contains("m801.unity3d ->")) >= 2));
        Assert.False(RL.ResourcesDownLoadedObjPool.ContainsKey("801"));
        Reply("products/m801.unity3d", Bundle);
        Assert.True(WaitFor(() => RL.ResourcesDownLoadedObjPool.ContainsKey("801")));
        Assert.Equal(Bundle, File.ReadAllText(Path.Combine(Host.DataPath, "m801.unity3d")));
    }

    /// <summary>
    /// The product page's 3D view loads the model under Root/New Game Object with a Controller and
    /// requests the albedo map. The downloaded list stays as just the AddAsset tile.
    /// </summary>
    [Fact]
    public void TheProductPagesThreeDViewLoadsTheModelAndCallsBackWhenItIsReady()
    {
        Company("4", "801");
        Reply("admin_panel/client_new/get_product_material.php@pid=801", "{\"sofa\":{\"ml_package\":\"1\",\"shader\":\"Standard\",\"color\":\"1,1,1,1\",\"emission_switch\":\"0\",\"metalness\":\"0\",\"roughness\":\"0\",\"normalScale\":\"1\",\"albedoMap\":\"sofa.png\"}}");
        Assert.True(WaitFor(() => GameObject.Find(Four + "Recommend/Recommend/801") != null));
        Host.Execute("click " + Four + "Recommend/Recommend/801");
        Assert.True(WaitFor(() => GameObject.Find("2D_UI/Layer_3/ResourcesDetailsCommentsPanel") != null));
        Host.Execute("click 2D_UI/Layer_3/ResourcesDetailsCommentsPanel/ScrollAll/Viewport/Content/ScrollBanner/BtnObject/Btn_3D");
        Assert.True(WaitFor(() => GameObject.Find("Root/New Game Object/801") != null));
        Assert.NotNull(GameObject.Find("Root/New Game Object/801").GetComponent<Controller>());
        Assert.Contains(Requests, r => r.StartsWith("GET /products/sofa.png"));
        Assert.Equal(new[] { "AddAsset" }, Items());
    }

    /// <summary>
    /// Scene 808 holds three models, with 801 twice at different places. The wait ends when all
    /// three are built and the scene's pending JSON entry is removed. Sorting the name, position
    /// and scale strings makes the check independent of build order.
    /// </summary>
    [Fact]
    public void ASharedSceneIsRebuiltFromItsJsonWithTheStoresOwnBadgeInTheme3()
    {
        Company("3", "801", "802");
        Reply("admin_panel/client_new/get_product_material.php@pid=801", "{\"sofa\":{\"ml_package\":\"1\",\"shader\":\"Standard\",\"color\":\"1,1,1,1\",\"emission_switch\":\"0\",\"metalness\":\"0\",\"roughness\":\"0\",\"normalScale\":\"1\"}}");
        ReceiveScene("808", Model("801", "0.5", "90", "1") + "," + Model("802", "-1", "0", "0.5") + "," + Model("801", "2", "180", "1"));
        Assert.True(WaitFor(() => RL.transform.Find("808") != null && RL.transform.Find("808").childCount == 3 && !RL.SceneJsonInfo.ContainsKey("808")));
        Transform scene = RL.transform.Find("808");
        Assert.Equal(new[] { "801 (0.5, 0.0, 1.0) (1.0, 1.0, 1.0)", "801 (2.0, 0.0, 1.0) (1.0, 1.0, 1.0)", "802 (-1.0, 0.0, 1.0) (0.5, 0.5, 0.5)" },
            scene.Cast<Transform>().Select(t => t.name + " " + t.localPosition + " " + t.localScale).OrderBy(s => s));
        Assert.Equal(new[] { "808", "AddAsset" }, Items());
        Assert.True(WaitFor(() => RL.AssetPanel.Find("808/TogAsset/Image/RawImage").GetComponent<RawImage>().texture?.width == 4));
        GameObject badge = Host.Find("2D_UI/Layer_1/BusinessStorePanel4/ScrollAll/Viewport/Content/ScrollBanner/TopBar/TopBar/Btn_ResourcesIcon/Btn_ResourcesIcon/Image");
        Assert.False(badge.activeSelf);
        Assert.Equal("0", badge.transform.Find("Text").GetComponent<Text>().text);
        // Waits for exactly three material requests, then half a second more, before checking for
        // exceptions from the controller.
        Assert.True(WaitFor(() => Requests.Count(r => r.Contains("get_product_material.php")) == 3));
        Host.Wait(0.5);
        Assert.DoesNotContain(Host.Exceptions, e => e.StackTrace.Contains("ResourcesListModuleController"));
    }

    /// <summary>
    /// The only model's scene lookup answers "402", so the scene is refused with a prompt, no JSON
    /// is kept and the list stays empty.
    /// </summary>
    [Fact]
    public void ASharedSceneWhoseModelsWereAllDeletedIsRefused()
    {
        Company("4");
        Reply("admin_panel/client_new/get_scene_product.php@pid=899", "402");
        ReceiveScene("809", Model("899", "0", "0", "1"));
        Assert.True(WaitFor(() => GameObject.Find("2D_UI/Layer_4/Prompt/Prompt/Text") != null));
        Assert.Equal("该场景下的模型全部被删除，无法加载场景", GameObject.Find("2D_UI/Layer_4/Prompt/Prompt/Text").GetComponent<Text>().text);
        Assert.DoesNotContain(Host.Exceptions, e => e.StackTrace.Contains("ResourcesListModuleController"));
        Assert.False(RL.SceneJsonInfo.ContainsKey("809"));
        Assert.Equal(new[] { "AddAsset" }, Items());
    }

    /// <summary>
    /// Edit, select all and delete remove both models from the list, the pool and the controller's
    /// children. Each deleted pid is raised through uistateHandle, and the bottom menu hides.
    /// </summary>
    [Fact]
    public void EditModeSelectsAllAndDeletesTheModels()
    {
        Company("4", "801", "802");
        Get("801");
        Get("802");
        var deleted = new List<string>();
        RL.uistateHandle += deleted.Add;
        Host.Execute("click " + Four + "ScrollBanner/TopBar/TopBar/Btn_ResourcesIcon");
        foreach (string button in new[] { "PanelNavigation/BtnEdit", "ResourcesModelPanel/BottomMenuPanel/BtnTogAll", "ResourcesModelPanel/BottomMenuPanel/BtnDelete" })
            Host.Execute("click " + List + button);
        Assert.Equal(new[] { "AddAsset" }, Items());
        Assert.Equal(new[] { "801", "802" }, deleted.OrderBy(d => d));
        Assert.Empty(RL.ResourcesDownLoadedObjPool);
        Assert.Equal(0, RL.transform.childCount);
        Assert.False(RL.BottomMenuPanel.activeSelf);
    }

    /// <summary>
    /// With no business id stored, the platform store starts. Each round opens the list through the
    /// floating button, so GameObject.Find no longer sees the store. Edit on the empty list
    /// prompts, and both Back and Add hide the panel and bring the store back.
    /// </summary>
    [Fact]
    public void OnThePlatformStoreAnEmptyListPromptsOnEditAndBackOrAddReturnToTheStore()
    {
        const string Store = "2D_UI/Layer_1/StorePanel";
        Reply("admin_panel/client_new/recommend.php", "[{\"pid\":\"801\",\"p_name\":\"沙发\",\"p_pic\":\"p.png\",\"user_img\":\"u.png\",\"p_views\":\"3\"}]");
        Product("801");
        SceneTable.Load("scenes", Server.Url);
        Host.Start("Client");
        Assert.True(WaitFor(() => GameObject.Find(Store + "/ScrollAll/Viewport/Content/Recommend/801") != null));
        Host.Execute("click " + Store + "/ScrollAll/Viewport/Content/Recommend/801");
        foreach (string leave in new[] { "PanelNavigation/Btn_Back", "ResourcesModelPanel/AssetPanel/AddAsset" })
        {
            Assert.True(WaitFor(() => GameObject.Find("2D_UI/Layer_3/Btn_ResourcesIcon/Btn_ResourcesIcon") != null));
            Host.Execute("click 2D_UI/Layer_3/Btn_ResourcesIcon/Btn_ResourcesIcon");
            Assert.Null(GameObject.Find(Store));
            Host.Execute("click " + List + "PanelNavigation/BtnEdit");
            Assert.Equal("赶快去获取你的资源吧", GameObject.Find("2D_UI/Layer_4/Prompt/Prompt/Text").GetComponent<Text>().text);
            Host.Execute("click " + List + leave);
            Assert.False(RL.ResourcesPanel.activeSelf);
            Assert.NotNull(GameObject.Find(Store));
        }
    }
}
