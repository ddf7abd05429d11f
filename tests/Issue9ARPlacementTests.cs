/*
 * Tests AR placement from the app's start. OpenARWithAModel serves replies for store product 101
 * and for scene saving, obtains the product on its page, opens the camera and reports a floor
 * plane. Place taps the product in the AR list and runs two frames, so the model sits under
 * ScenesRoot, which Placed reads. Go and TextOf use Host.Find, which also returns inactive
 * objects, so the activeSelf checks can see hidden panels. Wherever a wait must see an active
 * object, GameObject.Find is used.
 */
using System.IO;
using System.Linq;
using Assets.Script;
using Assets.Script.Modules.RescourcesListModule;
using Assets.Script.Modules.SLamModule;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStub;
using Xunit;

// Issue 9: AR placement (the "AR" tab), from the app's start: a product obtained in the store,
// the AR camera opened, a floor plane found, the model placed, edited, saved, photographed.
public class Issue9ARPlacementTests : Harness
{
    const string Main = "2D_UI/Layer_1/MainPanel/";
    const string List = Main + "ScrollView_ResourceList_Group/ScrollView_ResourceList/";
    const string Op = List + "Operation/";

    // a guest at each start: the signed-in name is the program's static state
    public Issue9ARPlacementTests() { GlobalData.UserName = string.Empty; }

    static GameObject Go(string path) { return Host.Find(path); }
    static string TextOf(string path) { return Go(path).GetComponent<Text>().text; }
    static Transform Placed { get { return GameObject.Find("ScenesRoot").transform; } }
    void Do(params string[] commands) { foreach (string c in commands) Host.Execute(c); }

    // The store's product 101 obtained from its page, the AR camera opened and the floor found.
    void OpenARWithAModel()
    {
        Reply("admin_panel/client_new/recommend.php", "[{\"pid\":\"101\",\"p_name\":\"北欧沙发\",\"p_pic\":\"sofa.jpg\",\"user_name\":\"家居馆\",\"user_img\":\"1\",\"industry_name\":\"家居\",\"p_views\":\"12\"}]");
        Reply("admin_panel/client_new/product_details.php", "[{\"pid\":\"101\",\"p_name\":\"北欧沙发\",\"p_pic\":\"sofa.jpg\",\"p_scale\":\"2|1|1\",\"p_rotation\":\"0|0|0\",\"p_show_way\":\"3\",\"andAddr\":\"sofa.assetbundle\",\"andSize\":\"16\",\"user_img\":\"1\",\"user_sign\":\"\",\"p_banner\":\"\"}]");
        Reply("admin_panel/client_new/get_product_material.php", "[]");
        // The bundle body is 16 characters long, matching andSize "16" in the product details.
        Reply("products/sofa.assetbundle", "sofa bundle 0001");
        Reply("admin_panel/client_new/save_scene.php", "[{\"scene_id\":\"31\",\"scene_img\":\"scene/31.jpg\"}]");
        Reply("admin_panel/client_new/myScene.php", "[]");
        SceneTable.Load("scenes", Server.Url);
        Host.Start("Client");
        Assert.True(WaitFor(() => Go("2D_UI/Layer_1/StorePanel/ScrollAll/Viewport/Content/Recommend/101") != null));
        Do("click 2D_UI/Layer_1/StorePanel/ScrollAll/Viewport/Content/Recommend/101");
        const string obtain = "2D_UI/Layer_3/ResourcesDetailsCommentsPanel/ScrollAll/Viewport/Content/DetailsPage/ScoreDownloadsComments/Btn_VRAR/AR/TogAsset_Obtain";
        Assert.True(WaitFor(() => GameObject.Find(obtain) != null));
        Do("click " + obtain);
        Assert.True(WaitFor(() => GameObject.Find(List + "Viewport/Content/101") != null));
        Do("click " + Main + "Camerawaiting/Btn_Open");
        Assert.True(WaitFor(() => GameObject.Find(Main + "Scenesdiscern") != null));
        // Reports a floor plane centred at (0, -1.5, 2), where the focus square and the placed
        // models are then expected; two frames let the app react to it.
        Do("plane floor 0 -1.5 2 2 3");
        Host.RunFrames(2);
    }

    void Place()
    {
        Do("click " + List + "Viewport/Content/101");
        Host.RunFrames(2);
    }

    /// <summary>
    /// Opening the camera loads ARKitScene next to Client and hides the waiting view. The found
    /// floor shows the success prompt, hides the discern view, removes the hand hint and puts the
    /// focus square on the plane's centre.
    /// </summary>
    [Fact]
    public void OpeningTheCameraLoadsTheARSceneAndTheFocusSquareReportsTheFloor()
    {
        OpenARWithAModel();
        Assert.True(SceneManager.GetSceneByName("ARKitScene").isLoaded && SceneManager.GetSceneByName("Client").isLoaded);
        Assert.False(Go(Main + "Camerawaiting").activeSelf);
        Assert.Equal("场景识别成功", TextOf("2D_UI/Layer_4/Prompt/Prompt/Text"));
        Assert.False(Go(Main + "Scenesdiscern").activeSelf);
        Assert.Null(Go(Main + "PMSB_hand"));
        Assert.True(GameObject.Find("FocusSquareTest/FocusSquare").transform.position == new Vector3(0, -1.5f, 2));
    }

    /// <summary>
    /// SlamLoadModuleCount is static, so it is cleared before the start so the count begins at
    /// zero. Two placements of 101 give a count of "2". Time.timeScale 100 hurries the minute
    /// timer, and the finally block restores it for later tests.
    /// </summary>
    [Fact]
    public void ADownloadedModelIsPlacedOnTheFocusSquareAtItsSizeAndItsClicksAreCountedEveryMinute()
    {
        ARKitSLamModuleController.SlamLoadModuleCount.Clear();
        OpenARWithAModel();
        Place();
        Transform model = Placed.Find("101");
        Assert.True(model.position == new Vector3(0, -1.5f, 2));
        Assert.True(model.localScale == Vector3.one * 2);
        Assert.True(Go(List + "Operation").activeSelf);
        Assert.True(WaitFor(() => Requests.Any(r => r.Contains("slam_consumption.php") && r.Contains("device_num=stub-device") && r.Contains("pid=101"))));
        Place();
        Time.timeScale = 100;
        try { Assert.True(WaitFor(() => Requests.Any(r => r.Contains("count_slam.php count_json=[{\"pid\":\"101\",\"count\":\"2\"}]")))); }
        finally { Time.timeScale = 1; }
    }

    /// <summary>
    /// A position touch of 100 by 50 moves the model from (0, -1.5, 2) to (0.2, -1.5, 2.1), that is
    /// 0.002 per unit on each axis. Scale and rotation touches update their labels, and Delete
    /// empties ScenesRoot and hides the operation bar.
    /// </summary>
    [Fact]
    public void TheSelectedModelMovesScalesAndRotatesByTouchIsConfirmedOrDeletedAndTheSceneCleared()
    {
        OpenARWithAModel();
        Place();
        Transform model = Placed.Find("101");
        Do("click " + Op + "Btn_position", "touch 100 50");
        Assert.True(model.position == new Vector3(0.2f, -1.5f, 2.1f));
        Do("click " + Op + "Btn_scale", "touch 0 100");
        Assert.Equal("300%", TextOf(Op + "Lable_scale"));
        Do("click " + Op + "Btn_rotation", "touch 90 0");
        Assert.Equal("315°", TextOf(Op + "Lable_rotation"));
        Do("click " + Op + "Btn_Delete");
        // One frame is run so the deleted model's destruction has taken effect before the child
        // count is read.
        Host.RunFrames(1);
        Assert.Equal(0, Placed.childCount);
        Assert.False(Go(List + "Operation").activeSelf);

        Place();
        // the marker sits on the model each time it is selected
        Transform marker = ModelController.Instance.LocationDisplayCanvas.transform;
        Assert.True(marker.parent == Placed.GetChild(0) && marker.localPosition == Vector3.zero && marker.localScale == Vector3.one);
        // After Confirm, the same position touch no longer moves the model, which stays at the
        // focus square.
        Do("click " + Op + "Btn_Confirm", "touch 100 0");
        Assert.False(Go(List + "Operation").activeSelf);
        Assert.True(Placed.GetChild(0).position == new Vector3(0, -1.5f, 2));
        // a tap on the confirmed model (its place on the screen) selects it again
        Do("touch 0,-1.5,0,0,Began");
        Assert.True(Go(List + "Operation").activeSelf && marker.parent == Placed.GetChild(0));
        Do("click " + Op + "Btn_position", "touch 100 50");
        Assert.True(Placed.GetChild(0).position == new Vector3(0.2f, -1.5f, 2.1f));
        Place();
        // Reset asks for confirmation; after Save on that panel and two frames, ScenesRoot is
        // empty and the discern view stays hidden.
        Do("click " + Main + "Btn_More", "click " + Main + "MoreGroup/Btn_Reset", "click 2D_UI/Layer_3/ResetPanelItem/BottomSavePanel/Btn_Save");
        Host.RunFrames(2);
        Assert.Equal(0, Placed.childCount);
        Assert.False(Go(Main + "Scenesdiscern").activeSelf);
    }

    /// <summary>
    /// User 5 is signed in from the stored id. The save request carries the name, the scene JSON
    /// with five-decimal positions and the cover as a file. A second save with Share builds the
    /// link from the scene id and picture in the save reply, credited to the user.
    /// </summary>
    [Fact]
    public void TheArrangedSceneIsSavedWithARetakenCoverAndItsLinkShared()
    {
        // a user remembered from an earlier start: signed in by id at the start
        Reply("admin_panel/client_new/login_byId.php", "[{\"user_id\":\"5\",\"user_img\":\"1\",\"user_name\":\"小明\"}]");
        PlayerPrefs.SetString("userid", "5");
        OpenARWithAModel();
        Place();
        Do("click " + Op + "Btn_Confirm", "click " + Main + "Btn_More", "click " + Main + "MoreGroup/Btn_Save");
        const string save = "2D_UI/Layer_3/SavePanelItem/", cover = "2D_UI/Layer_3/TakeCoverPanel/";
        Assert.True(WaitFor(() => GameObject.Find(save + "BtnMode") != null));
        Do("click " + save + "BtnMode", "click " + cover + "TakePhotoReturn/Btn_Takephoto");
        Assert.True(WaitFor(() => GameObject.Find(cover + "TakePhotoComfirm/Btn_OK") != null));
        Do("click " + cover + "TakePhotoComfirm/Btn_OK", "type " + save + "InputField 我的客厅", "click " + save + "BottomSavePanel/Btn_Save");
        Assert.Equal(1078, Go(save + "BtnMode/RawImage").GetComponent<RawImage>().texture.height);
        Assert.True(WaitFor(() => Go(save + "TextNameRepeat").activeSelf));
        Assert.Equal("保存成功！", TextOf(save + "TextNameRepeat"));
        Assert.Contains(Requests, r => r.Contains("save_scene.php user_id=5 scene_name=我的客厅 scene_file={\"GameObjects\":[{\"scenes\":[{\"name\":\"1\",\"gameObject\":[{\"name\":\"101\",\"asset\":\"101.prefab\",\"position\":{\"x\":\"0.00000\",\"y\":\"-1.50000\",\"z\":\"2.00000\"}") && r.Contains("scene_img=<file"));

        // The save panel closes after the success text, so the test waits for it to go before
        // opening it again.
        Assert.True(WaitFor(() => GameObject.Find(save + "BtnMode") == null));
        Do("click " + Main + "Btn_More", "click " + Main + "MoreGroup/Btn_Save");
        Assert.True(WaitFor(() => GameObject.Find(save + "BtnMode") != null));
        Do("type " + save + "InputField 我的客厅", "click " + save + "BottomSavePanel/Btn_Share");
        Assert.True(WaitFor(() => GameObject.Find(save + "SharePanelItem(Clone)/SharePanel/Btnshare3") != null));
        Do("click " + save + "SharePanelItem(Clone)/SharePanel/Btnshare3");
        Assert.True(Logged("ShareLinkUrl(\"我的客厅\", \"来自小明的分享\", \"" + Server.Url + "admin_panel/scene/31.jpg\", \"" + Server.Url + "admin_panel/share/share_scene.html?scene_id=31&nowtime="));
    }

    /// <summary>
    /// Deleting the save reply makes saving fail with the network error prompt. The upload must be
    /// the JPG of the screenshot still shown, which is checked by its byte length. Share tries
    /// another save, and after its failure no success text or share panel appears.
    /// </summary>
    [Fact]
    public void ACoverPhotoNotKeptIsNotUploadedAndAFailedSaveOrShareIsNoSuccess()
    {
        Reply("admin_panel/client_new/login_byId.php", "[{\"user_id\":\"5\",\"user_img\":\"1\",\"user_name\":\"小明\"}]");
        PlayerPrefs.SetString("userid", "5");
        OpenARWithAModel();
        Place();
        File.Delete(Path.Combine(Root, "www", "admin_panel", "client_new", "save_scene.php"));
        const string save = "2D_UI/Layer_3/SavePanelItem/", cover = "2D_UI/Layer_3/TakeCoverPanel/";
        // the phone held sideways: the screenshot is square, a cover photo is not
        Host.ScreenWidth = 1920; Host.ScreenHeight = 1080;
        try
        {
            Do("click " + Op + "Btn_Confirm", "click " + Main + "Btn_More", "click " + Main + "MoreGroup/Btn_Save");
            Assert.True(WaitFor(() => GameObject.Find(save + "BtnMode") != null));
            Do("click " + save + "BtnMode", "click " + cover + "TakePhotoReturn/Btn_Takephoto");
            Assert.True(WaitFor(() => GameObject.Find(cover + "TakePhotoComfirm/Btn_OK") != null));
            // retaken, then left without a new photo: the screenshot stays the cover
            Do("click " + cover + "TakePhotoComfirm/Btn_Return", "click " + cover + "TakePhotoReturn/Btn_Return");
        }
        finally { Host.ScreenWidth = 1080; Host.ScreenHeight = 1920; }
        Do("type " + save + "InputField 我的客厅", "click " + save + "BottomSavePanel/Btn_Save");
        Assert.True(WaitFor(() => TextOf("2D_UI/Layer_4/Prompt/Prompt/Text") == "网络错误"));
        int shown = ((Texture2D)Go(save + "BtnMode/RawImage").GetComponent<RawImage>().texture).EncodeToJPG().Length;
        Assert.Contains(Requests, r => r.Contains("save_scene.php") && r.Contains("scene_img=<file " + shown + " bytes>"));
        Do("click " + save + "BottomSavePanel/Btn_Share");
        Assert.True(WaitFor(() => Requests.Count(r => r.Contains("save_scene.php")) == 2));
        Host.Wait(0.3);
        Assert.False(Go(save + "TextNameRepeat").activeSelf);
        Assert.Null(GameObject.Find(save + "SharePanelItem(Clone)"));
        Assert.DoesNotContain(Host.Exceptions, e => e.StackTrace.Contains("ARKitSLamModuleController"));
    }

    /// <summary>
    /// A guest's save opens sign-in. Once a user name is set, an empty scene prompts for a model
    /// and opens no save panel.
    /// </summary>
    [Fact]
    public void SavingAsksAGuestToSignInAndAnEmptySceneForAModel()
    {
        OpenARWithAModel();
        Do("click " + Main + "Btn_More", "click " + Main + "MoreGroup/Btn_Save");
        Assert.NotNull(GameObject.Find("2D_UI/Layer_4/SignInPanel"));
        GlobalData.UserName = "小明";
        Do("click " + Main + "Btn_More", "click " + Main + "MoreGroup/Btn_Save");
        Assert.Equal("请放置模型", TextOf("2D_UI/Layer_4/Prompt/Prompt/Text"));
        Assert.Null(GameObject.Find("2D_UI/Layer_3/SavePanelItem"));
    }

    /// <summary>
    /// The photo is the only PNG written to the data folder, at the screen's default height of
    /// 1920. The album save names that file, the native answer sent to SaveBack is shown as the
    /// prompt, and sharing passes the same file.
    /// </summary>
    [Fact]
    public void APhotoIsTakenSavedToTheAlbumWithTheNativeAnswerAndShared()
    {
        OpenARWithAModel();
        Place();
        const string photo = "2D_UI/Layer_3/TakePhotoPanel/";
        Do("click " + Main + "Btn_More", "click " + Main + "MoreGroup/Btn_TakePhoto", "click " + photo + "TakePhotoReturn/Btn_Takephoto");
        Assert.True(WaitFor(() => GameObject.Find(photo + "SharePanel/BtnDownload") != null));
        string file = Directory.GetFiles(Host.DataPath, "*.png").Single();
        Assert.Equal(1920, Go(photo + "BG/Photoshow").GetComponent<RawImage>().texture.height);
        Do("click " + photo + "SharePanel/BtnDownload");
        Assert.True(Logged("SaveImageAddAlbum(currentActivity, \"" + file + "\")"));
        Do("send ARKitSLamModuleController SaveBack 保存成功");
        Assert.Equal("保存成功", TextOf("2D_UI/Layer_4/Prompt/Prompt/Text"));
        Do("click " + photo + "SharePanel/Btnshare", "click " + photo + "SharePanelItem(Clone)/SharePanel/Btnshare3");
        Assert.True(Logged("ShareIamge(\"" + file + "\", 1)"));
    }

    /// <summary>
    /// A storefront product with p_scale "1|3|1" is placed at a uniform scale of 3. Its
    /// four-character bundle matches andSize "4".
    /// </summary>
    [Fact]
    public void AModelGotWithAStoresOwnButtonIsPlacedAtItsProductsSize()
    {
        Reply("admin_panel/client_new/count_user_enter.php@company_sign=rl", "[{\"user_id\":\"48\",\"user_theme\":\"4\"}]");
        Reply("admin_panel/client/tob_show_products.php", "[{\"pid\":\"801\",\"p_name\":\"沙发\",\"p_pic\":\"p.png\"}]");
        Reply("admin_panel/client_new/product_details.php", "[{\"pid\":\"801\",\"p_scale\":\"1|3|1\",\"p_rotation\":\"0|0|0\",\"andAddr\":\"sofa.unity3d\",\"andSize\":\"4\",\"p_pic\":\"p.png\"}]");
        Reply("admin_panel/client_new/get_product_material.php", "[]");
        Reply("products/sofa.unity3d", "sofa");
        PlayerPrefs.SetString("BusinessID", "rl");
        SceneTable.Load("scenes", Server.Url);
        Host.Start("Client");
        const string store = "2D_UI/Layer_1/BusinessStorePanel_LessProducts/ScrollAll/Viewport/Content/";
        Assert.True(WaitFor(() => GameObject.Find(store + "Recommend/Recommend/801") != null));
        Do("click " + store + "Recommend/Recommend/801/TogAsset_Obtain");
        Assert.True(WaitFor(() => ResourcesListModuleController.Instance.MaterialIsOK.Contains("801")));
        Do("click " + store + "ScrollBanner/TopBar/TopBar/Btn_ResourcesIcon", "click 2D_UI/Layer_3/ResourcesPanel/ResourcesModelPanel/AssetPanel/801/TogAsset/Image");
        Do("click " + Main + "Camerawaiting/Btn_Open");
        Assert.True(WaitFor(() => GameObject.Find(Main + "Scenesdiscern") != null));
        Do("plane floor 0 -1.5 2", "click " + List + "Viewport/Content/801");
        Assert.True(Placed.Find("801").localScale == Vector3.one * 3);
    }

    /// <summary>
    /// With no product and no camera opened, Add on the scan tab returns to the store without
    /// exceptions from the AR controller.
    /// </summary>
    [Fact]
    public void AddWithoutTheCameraGoesBackToTheStore()
    {
        SceneTable.Load("scenes", Server.Url);
        Host.Start("Client");
        Do("click 2D_UI/Layer_2/TableBarView/TableBarViewBG/Toggle_scan", "click " + List + "Viewport/Content/Btn_Add");
        Assert.True(WaitFor(() => Go("2D_UI/Layer_1/StorePanel").activeSelf));
        Assert.DoesNotContain(Host.Exceptions, e => e.StackTrace.Contains("ARKitSLamModuleController"));
    }

    /// <summary>
    /// Add unloads ARKitScene, shows the store and the tab bar and hides the main panel. The scan
    /// tab and the camera load it again with an empty ScenesRoot, and placing and clearing work on
    /// this second visit.
    /// </summary>
    [Fact]
    public void AddGoesToTheStoreUnloadingTheARSceneAndTheTabBringsItBack()
    {
        OpenARWithAModel();
        Place();
        Do("click " + List + "Viewport/Content/Btn_Add");
        Assert.True(WaitFor(() => !SceneManager.GetSceneByName("ARKitScene").isLoaded));
        Assert.True(Go("2D_UI/Layer_1/StorePanel").activeSelf && Go("2D_UI/Layer_2/TableBarView").activeSelf);
        Assert.False(Go(Main.TrimEnd('/')).activeSelf);

        Do("click 2D_UI/Layer_2/TableBarView/TableBarViewBG/Toggle_scan", "click " + Main + "Camerawaiting/Btn_Open");
        Assert.True(WaitFor(() => SceneManager.GetSceneByName("ARKitScene").isLoaded && !Go(Main + "Camerawaiting").activeSelf));
        Assert.Equal(0, Placed.childCount);
        Place();
        Assert.True(WaitFor(() => Placed.Find("101") != null));
        Assert.True(Placed.Find("101").position == new Vector3(0, -1.5f, 2));
        // clearing on the second visit looks for the floor again and finds it
        Do("click " + Main + "Btn_More", "click " + Main + "MoreGroup/Btn_Reset", "click 2D_UI/Layer_3/ResetPanelItem/BottomSavePanel/Btn_Save");
        Host.RunFrames(2);
        Assert.False(Go(Main + "Scenesdiscern").activeSelf);
    }
}
