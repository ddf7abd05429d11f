/*
 * Runs the developer scenes stored under player/scenes, with their addresses rewritten to this
 * test's server. Each test drives a scene with gui, click, send, drag or set commands and then
 * checks saved files in Host.DataPath, the server's requests, the log, or created objects.
 * Together they cover bundle download and reuse, the shared form queue, QR encoding, UI hit
 * testing, nested scroll lists and the resource panels.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Assets.Script.NetWorkManagerModule;
using UGUITest;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;

// The developer test scripts and the loose components, each in its scene of player/scenes.
public class ToolScriptTests : Harness
{
    // A scene of player/scenes, its server addresses pointed at this test's server.
    void SceneFile(string name)
    {
        string file = Path.Combine(TestPaths.Repo, "player", "scenes", name + ".scene");
        // Each scene line is rewritten as text before the scene is defined, so only addresses
        // written exactly with this prefix are redirected.
        Host.DefineScene(name, File.ReadAllLines(file).Select(l => l.Replace("http://127.0.0.1:8080/", Server.Url)));
    }

    string Saved(string name) { return Path.Combine(Host.DataPath, name); }

    [Fact]
    public void TestDownloadsTheBundleReplacingTheOldOneAndLoadsItBack()
    {
        Reply("unity/cube_1.unity3d", "cube bytes");
        Directory.CreateDirectory(Host.DataPath);
        // An older cube_0 bundle is planted to check that downloading cube_1 removes it.
        File.WriteAllText(Saved("cube_0.unity3d"), "old");
        SceneFile("Test");
        Host.Start("Test");
        Host.Execute("gui loadAndSaveAsset");

        Assert.True(WaitFor(() => Host.Find("cube_1(Clone)") != null));
        Assert.Equal("cube bytes", File.ReadAllText(Saved("cube_1.unity3d")));
        Assert.False(File.Exists(Saved("cube_0.unity3d")));
    }

    [Fact]
    public void TestLoadsAKeptBundleWithoutDownloadingIt()
    {
        Directory.CreateDirectory(Host.DataPath);
        // A kept cube_1 is loaded from disk, so no request reaches the server.
        File.WriteAllText(Saved("cube_1.unity3d"), "kept");
        SceneFile("Test");
        Host.Start("Test");
        Host.Execute("gui loadAndSaveAsset");
        Host.Execute("gui LoadFile");

        Assert.True(WaitFor(() => Host.Find("cube_1(Clone)") != null));
        Assert.Empty(Requests);
    }

    [Fact]
    public void TestKeepsNoFailedDownloadAndLoadsNoMissingBundle()
    {
        // With no reply set up the download fails; the log entry marks that the attempt has
        // finished.
        SceneFile("Test");
        Host.Start("Test");
        Host.Execute("gui loadAndSaveAsset");
        Assert.True(WaitFor(() => Logged("LoadPath:")));
        Host.Execute("gui LoadFile");
        Host.Wait(0.3);

        // A failed download leaves no file behind, and loading the missing bundle throws nothing.
        Assert.False(File.Exists(Saved("cube_1.unity3d")));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void DownLoadAssetBundleDownloadsOnceThenLoadsTheKeptFile()
    {
        Reply("unity/win/bench_c801d324bbd344039dab38ec47d7dccd.unity3d", "bench bytes");
        SceneFile("DownLoadAssetBundle");
        Host.Start("DownLoadAssetBundle");
        Assert.True(WaitFor(() => Logged("finish")));
        // The log is cleared so that the next finish comes only from the second run.
        lock (Host.Log) Host.Log.Clear();
        Host.Execute("scene DownLoadAssetBundle");

        Assert.True(WaitFor(() => Logged("finish")));
        Assert.True(Logged("当前版本包已存在，不需要下载"));
        // A single request proves the second run reused the saved bundle.
        Assert.Single(Requests);
        Assert.Equal("bench bytes", File.ReadAllText(Saved("bench_c801d324bbd344039dab38ec47d7dccd.unity3d")));
    }

    [Fact]
    public void AssetBundleLoaderImprovedMakesTheBundlesModel()
    {
        Reply("admin_panel/unity/pc/model_9aed9a28783810f66f9a9537fc4a7313.unity3d", "model bytes");
        SceneFile("AssetBundleLoaderImproved");
        Host.Start("AssetBundleLoaderImproved");
        Host.Execute("gui download");

        Assert.True(WaitFor(() => Host.Find("model(Clone)") != null));
    }

    [Fact]
    public void AFailedBundleDownloadThrows()
    {
        SceneFile("AssetBundleLoaderImproved");
        Host.Start("AssetBundleLoaderImproved");
        Host.Execute("gui download");

        // The missing bundle's 404 surfaces as an exception whose message starts with the WWW
        // error.
        Assert.True(WaitFor(() => Host.Exceptions.Any(e => e.Message.StartsWith("WWW download had an error:404"))));
    }

    [Fact]
    public void InnerCoroutineTestPrintsTheUsersReply()
    {
        Reply("admin_panel/client/personal.php@user_id=1", "[{\"user_id\":\"1\"}]");
        SceneFile("InnerCoroutineTest");
        Host.Start("InnerCoroutineTest");
        Host.Execute("gui Test");

        Assert.True(WaitFor(() => Logged("[{\"user_id\":\"1\"}]")));
    }

    [Fact]
    public void InnerCoroutineTestLoadsTheModelOfProduct34FromTheList()
    {
        // The list has two products. ShowClassList loads the bundle named in the pc field of the
        // pid 34 entry, cube_pc.unity3d.
        Reply("admin_panel/client/recommend.php@user_id=2", "[{\"pid\":\"33\",\"pc\":\"chair_pc.unity3d\"},{\"pid\":\"34\",\"pc\":\"cube_pc.unity3d\"}]");
        Reply("products/cube_pc.unity3d", "cube");
        SceneFile("InnerCoroutineTest");
        Host.Start("InnerCoroutineTest");
        var test = UnityEngine.Object.FindObjectOfType<InnerCoroutineTest>();
        Host.Execute("gui TestClassList");
        // ShowClassList runs only after both entries have been read into WaringMsgList.
        Assert.True(WaitFor(() => test.WaringMsgList.Count == 2));
        Host.Execute("gui ShowClassList");

        Assert.True(WaitFor(() => Host.Find("model(Clone)") != null));
        Assert.Contains(Requests, r => r.StartsWith("GET /products/cube_pc.unity3d"));
    }

    /// <summary>
    /// Convert.ToHexString gives upper case, so the result is lowered to match a lowercase hex
    /// digest.
    /// </summary>
    static string Md5(string s) { return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant(); }

    [Fact]
    public void TestNetWorkQueuesTheUserAndTheDoubleMd5PasswordForTheNextRequest()
    {
        Reply("admin_panel/client/recommend.php", "[]");
        // formQueue is static and may still hold fields from an earlier test.
        NetWorkManagerModuleController.formQueue.Clear();
        SceneFile("TestNetWork");
        SceneFile("InnerCoroutineTest");
        Host.Start("TestNetWork");
        Host.Execute("gui SendTest");
        Host.Execute("scene InnerCoroutineTest");
        Host.Execute("gui TestClassList");

        // Fields queued in the TestNetWork scene survive the scene change and go out, in this
        // order, with InnerCoroutineTest's next request. The password is hashed twice.
        string form = "userId=100002 password=" + Md5(Md5("YOUR_PASSWORD")) + " user_id=2";
        // Requests is read under its lock because it may still be filling while the test waits.
        Assert.True(WaitFor(() => { lock (Requests) return Requests.Any(r => r.Contains(form)); }));
    }

    [Fact]
    public void PhpUnity1PrintsTheReplyOrTheError()
    {
        SceneFile("phpUnity1");
        Host.Start("phpUnity1");
        Host.Execute("gui Post php");
        // The first post has no reply and logs the 404; once a reply exists, the same post logs
        // success.
        Assert.True(WaitFor(() => Logged("php请求错误: 代码为404")));

        Reply("phpTest/test.php@cid=1100001", "ok");
        Host.Execute("gui Post php");
        Assert.True(WaitFor(() => Logged("php请求成功ok")));
    }

    [Fact]
    public void QRCodeWriterDrawsTheTextThatTheReaderDecodes()
    {
        const string link = "http://127.0.0.1/mobile/productDetail.html?pid=34";
        SceneFile("QRCodeWriter");
        Host.Start("QRCodeWriter");
        Host.Execute("send Canvas/QRCode InitQRWriter");
        Host.Execute("send Canvas/QRCode SetEncodingStr " + link);

        var texture = (Texture2D)Host.Find("Canvas/QRCode").GetComponent<RawImage>().texture;
        Assert.Equal(176, texture.width);
        // Decoding the 176x176 texture gives back the encoded link, so the writer's output reads
        // as a valid code.
        Assert.Equal(link, new ZXing.BarcodeReader().Decode(texture.GetPixels32(), 176, 176).Text);
    }

    [Fact]
    public void ClickIsOverUITellsWhetherAPointIsOnAnActiveGraphic()
    {
        // The panel is 200 by 100, so in the coordinates these calls use, (90,40) and (-90,-40)
        // fall inside it and (110,0) lies past its half-width of 100.
        Scene("Ui", "new Canvas Canvas GraphicRaycaster", "new Canvas/Panel Image", "set Canvas/Panel RectTransform.sizeDelta 200,100", "new EventSystem EventSystem");
        Host.Start("Ui");
        Canvas canvas = Host.Find("Canvas").GetComponent<Canvas>();

        Assert.True(ClickIsOverUI.Instance.IsPointerOverUIObject(new Vector2(90, 40)));
        Assert.True(ClickIsOverUI.Instance.IsPointerOverUIObject(canvas, new Vector2(-90, -40)));
        Assert.False(ClickIsOverUI.Instance.IsPointerOverUIObject(new Vector2(110, 0)));
        Host.Find("Canvas/Panel").SetActive(false);
        // Once the panel is inactive, the same point no longer hits anything.
        Assert.False(ClickIsOverUI.Instance.IsPointerOverUIObject(new Vector2(90, 40)));
    }

    [Fact]
    public void UGUIScrollViewHandsItsDragsToTheLinkedList()
    {
        SceneFile("UGUIScrollView");
        Host.Start("UGUIScrollView");
        Host.Execute("drag Canvas/OuterList/Content/InnerList 0 300");

        // A vertical drag on the inner list moves the outer list's content by the same 300.
        Assert.Equal(300, Host.Find("Canvas/OuterList").GetComponent<ScrollRect>().content.anchoredPosition.y, 3);
    }

    [Fact]
    public void ResourcesPanelCommandShowsTheTogglesOfBothListsOnlyInEditMode()
    {
        SceneFile("ResourcesPanelCommand");
        Host.Start("ResourcesPanelCommand");
        // activeSelf reads each object's own flag, so toggles under a hidden panel can still be
        // checked.
        Func<string, bool> active = p => Host.Find("Canvas/ResourcesPanel/" + p).activeSelf;
        Assert.False(active("ScenesPanel/Scene1/Tog"));

        Host.Execute("click Canvas/ResourcesPanel/PanelNavigation/BtnScenes");
        Host.Execute("click Canvas/ResourcesPanel/PanelNavigation/BtnEdit");
        Assert.True(active("ScenesPanel/Scene1/Tog"));
        Assert.True(active("ModelsPanel/Model1/Tog"));
        // Edit mode shows the toggles in both lists and hides the edit button.
        Assert.False(active("PanelNavigation/BtnEdit"));

        Host.Execute("click Canvas/ResourcesPanel/PanelNavigation/BtnFinish");
        Host.Execute("click Canvas/ResourcesPanel/PanelNavigation/BtnModels");
        Assert.False(active("ModelsPanel/Model1/Tog"));
        Assert.False(active("ScenesPanel/Scene1/Tog"));
        Assert.True(active("PanelNavigation/BtnEdit"));
        // Choosing models after finishing hides the scenes list and brings back the edit button.
        Assert.False(active("ScenesPanel"));
    }

    [Fact]
    public void ResourcesAssetPanelTicksAllAndDeletesTheTickedAssets()
    {
        SceneFile("ResourcesAssetPanelManader");
        Host.Start("ResourcesAssetPanelManader");
        const string assets = "Canvas/AssetsPanel/AssetPanel/";
        Host.Execute("click Canvas/AssetsPanel/MenuPanel/TogAll");
        // Ticking all sets every asset's toggle.
        Assert.True(Host.Find(assets + "Asset3/Tog").GetComponent<Toggle>().isOn);

        Host.Execute("click " + assets + "Asset2/Tog");
        Host.Execute("click Canvas/AssetsPanel/MenuPanel/BtnDelete");
        // Asset2 was unticked again, so only the ticked Asset1 and Asset3 are deleted.
        Assert.Null(Host.Find(assets + "Asset1"));
        Assert.Null(Host.Find(assets + "Asset3"));
        Assert.NotNull(Host.Find(assets + "Asset2"));
    }

    [Fact]
    public void StateShowScriptShowsTheState()
    {
        SceneFile("StateShowScript");
        Host.Start("StateShowScript");
        Host.Execute("set StateShowScript.str_State Tracking");
        Host.RunFrames(1);

        Assert.Equal("Tracking", Host.Find("Canvas/State").GetComponent<Text>().text);
        // str_State is static, so it is reset to keep later tests from seeing Tracking.
        StateShowScript.str_State = null;
    }
}
