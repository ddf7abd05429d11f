/*
 * Drives the app's scan tab from start: the Client scene starts and the AR tab opens the scan
 * page. The host's scan and track commands then deliver cloud recognition results, whose
 * script_name picks the script that loads a model, a product template, button sounds or a video
 * from the reply server. Tests check scale and position taken from the metadata, the count and
 * consumption reports, caching into Host.DataPath and loading from there, hiding on lost tracking,
 * and the photo's save and share calls. OpenScanPage writes the two report replies, StartScanning
 * waits for the scanning log line, and See sends a result followed by a found event.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using Assets.Script;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityStub;
using Xunit;

// Issue 10: the Scan tab, from the app's start: cloud recognition (host `scan`/`track`), the AR
// content by script_name, the photo, and the QR scanner (camera frames from the host).
public class Issue10ScanTests : Harness, System.IDisposable
{
    const string Panel = "2D_UI/Layer_1/ScanPhotoPanel/";
    /// <summary>
    /// The culture when the test object is created, restored on dispose because one test switches
    /// CurrentCulture to a decimal comma.
    /// </summary>
    readonly CultureInfo culture = CultureInfo.CurrentCulture;

    // A request still on its way when a test ends leaves its fields queued: the next program starts without them.
    void System.IDisposable.Dispose()
    {
        // Because IDisposable is implemented again, a dispose through the interface lands here:
        // the culture is restored, the harness's Dispose runs, and the queue is cleared after the
        // host reset.
        CultureInfo.CurrentCulture = culture;
        Dispose();
        Assets.Script.NetWorkManagerModule.NetWorkManagerModuleController.formQueue.Clear();
    }

    void OpenScanPage()
    {
        // Both report endpoints answer 200, so the scan count and consumption posts succeed.
        Reply("admin_panel/client/count_scan.php", "200");
        Reply("admin_panel/client/scan_consumption.php", "200");
        SceneTable.Load("scenes", Server.Url);
        Host.Start("Client");
        Host.Execute("click 2D_UI/Layer_2/TableBarView/TableBarViewBG/Toggle_AR");
    }

    void StartScanning()
    {
        OpenScanPage();
        Host.Execute("click " + Panel + "ScanPanel/Btn_Scanning");
        // The log line ending in True is what the tests take as cloud recognition running.
        Assert.True(WaitFor(() => Logged("云识别扫描中：True")));
    }

    // A poster recognised and seen: its content under CloudRecoTarget once loaded.
    GameObject See(string target, string script, string fields, string name)
    {
        // The result is a JSON array with one entry whose script_name, ar_name and extra fields
        // the content script reads.
        Host.Execute("scan " + target + " [{\"script_name\":\"" + script + "\",\"ar_name\":\"" + name + "\"," + fields + "}]");
        Host.RunFrames(1);
        Host.Execute("track " + target + " found");
        // Content is named by ar_name under CloudRecoTarget and appears later, hence the wait.
        Assert.True(WaitFor(() => GameObject.Find("CloudRecoTarget/" + name) != null));
        return GameObject.Find("CloudRecoTarget/" + name);
    }

    bool Shown(string path) { return GameObject.Find(path) != null; }

    // The content's "loading" prompt has closed.
    void Loaded() { Assert.True(WaitFor(() => !Shown("2D_UI/Layer_4/Prompt"))); }

    /// <summary>
    /// Shared chair metadata: a target width of 0.5, which becomes the model's local scale.
    /// </summary>
    const string Chair = "\"andAddr\":\"chair.unity3d\",\"ar_target_width\":\"0.5\"";

    [Fact]
    public void TheScanTabOpensTheScanPageAndScanningLoadsTheCamera()
    {
        // Setting -1 first shows that the 30 checked later is set by starting the scan.
        Application.targetFrameRate = -1;
        OpenScanPage();
        Assert.True(Shown(Panel + "ScanPanel/Btn_QR"));
        // The tab bar is hidden while the scan page is open.
        Assert.False(Shown("2D_UI/Layer_2/TableBarView"));
        Assert.Equal("Scan", GlobalData.CurrentState);
        Host.Execute("click " + Panel + "ScanPanel/Btn_Scanning");
        // ScanPanel hides once the scan has started.
        Assert.True(WaitFor(() => !Shown(Panel + "ScanPanel")));
        Assert.True(Logged("云识别扫描中：True"));
        Assert.NotNull(GameObject.Find("ARCamera/BackgroundPlane"));
        Assert.Equal(30, Application.targetFrameRate);
        Assert.True(Logged("set focus mode successfully!!!"));
    }

    [Fact]
    public void ARecognisedModelIsReportedDownloadedShownThenLoadedFromTheCache()
    {
        // a device whose numbers are written with a decimal comma: the metadata's "0.5" stays a half
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        // Only the separators are changed; read with this culture, "0.5" would not give a half, so
        // the scale check shows the metadata is parsed without the current culture.
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = comma;
        Reply("arscan/chair.unity3d", "bundle");
        StartScanning();
        // ar_position "0,10,0" is expected as local position (0, 0.1, 0), that is 10 / 100.
        GameObject chair = See("poster1", "ScriptModelBase", Chair + ",\"ar_position\":\"0,10,0\"", "chair");
        Loaded();
        Assert.True(chair.transform.Find("chair(Clone)").localScale == new Vector3(0.5f, 0.5f, 0.5f));
        Assert.True(Shown(Panel + "TakephotoReturn/Btn_Takephoto"));
        // Both reports carry the ar_name, and the consumption report also carries the device
        // number.
        Assert.True(WaitFor(() => Requests.Any(r => r.Contains("count_scan.php") && r.Contains("ar_name=chair"))));
        Assert.True(WaitFor(() => Requests.Any(r => r.Contains("scan_consumption.php") && r.Contains("ar_name=chair") && r.Contains("device_num=stub-device"))));
        Assert.True(chair.transform.Find("chair(Clone)").localPosition == new Vector3(0, 0.1f, 0));
        // The downloaded bundle is saved under Host.DataPath by its andAddr name.
        Assert.True(File.Exists(Path.Combine(Host.DataPath, "chair.unity3d")));

        // from the cache, also when the metadata gives no width
        Host.Reset();
        // The second start finds the bundle in the data folder: the model appears under its file
        // name rather than as a clone, and across both runs the server saw one GET for it.
        StartScanning();
        chair = See("poster1", "ScriptModelBase", "\"andAddr\":\"chair.unity3d\"", "chair");
        Assert.True(WaitFor(() => chair.transform.Find("chair.unity3d") != null));
        Assert.Single(Requests, r => r.Contains("GET /arscan/chair.unity3d"));
    }

    // A model, a product template, a sound or a video that the server lacks.
    [Fact]
    public void ContentThatTheServerLacksIsNeitherShownNorCached()
    {
        // Only the radio bundle is served; the chair and board bundles, the click sound and the
        // video are missing.
        Reply("arscan/radio.unity3d", "bundle");
        StartScanning();
        GameObject chair = See("poster1", "ScriptModelBase", Chair, "chair");
        Assert.True(WaitFor(() => Requests.Any(r => r.Contains("GET /arscan/chair.unity3d"))));
        // A short wait after the failed GET shows that nothing gets attached later.
        Host.Wait(0.3);
        Assert.Equal(0, chair.transform.childCount);
        Host.Execute("track poster1 lost");
        See("poster4", "ScriptShowProductInfo", "\"andAddr\":\"board.unity3d\",\"ar_target_width\":\"1\",\"ar_display\":\"side.png\",\"description\":\"Oak\"", "board");
        Assert.True(WaitFor(() => Requests.Any(r => r.Contains("GET /arscan/board.unity3d"))));
        Host.Wait(0.3);
        Host.Execute("track poster4 lost");
        See("poster3", "ScriptButtonSound", "\"andAddr\":\"radio.unity3d\",\"ar_target_width\":\"1\",\"audio_location\":\"click0.mp3\"", "radio");
        // The radio loads without its sound, and the prompt must still close.
        Loaded();
        Host.Execute("track poster3 lost");
        See("poster2", "ScriptMovieBase", "\"vid_location\":\"promo.mp4\",\"vid_width\":\"1920\",\"vid_height\":\"1080\",\"ar_pwidth\":\"60\",\"ar_pheight\":\"90\"", "promo.mp4");
        // Caching the missing video starts its download, which fails.
        Host.Execute("click " + Panel + "TakephotoReturn/Btn_Cache");
        Assert.True(WaitFor(() => Requests.Any(r => r.Contains("GET /arscan/promo.mp4"))));
        Loaded();
        // Failures may appear as host exceptions, but none may come from a frame of the content
        // scripts, whose names begin with Script.
        Assert.DoesNotContain(Host.Exceptions, e => e.StackTrace.Contains(" at Script"));
        // None of the failed downloads leaves a file in the data folder.
        foreach (string file in new[] { "chair.unity3d", "board.unity3d", "click0.mp3", "promo.mp4" })
            Assert.False(File.Exists(Path.Combine(Host.DataPath, file)), file);
    }

    [Fact]
    public void AnAdaptModelGrowsUntilItTouchesThePostersFrame()
    {
        // This script's bundle is served from products, not arscan.
        Reply("products/vase.unity3d", "bundle");
        StartScanning();
        GameObject vase = See("poster5", "ScriptAdaptModel", "\"andAddr\":\"vase.unity3d\",\"ar_pwidth\":\"60\",\"ar_pheight\":\"90\"", "vase");
        // the blank model would take any component asked for: GetComponents asks for none
        Assert.True(WaitFor(() => vase.transform.Find("vase(Clone)") != null && vase.transform.Find("vase(Clone)").GetComponents<Rigidbody>().Length == 1));
        float width = vase.transform.Find("vase(Clone)").lossyScale.x;
        // The upper bound is the poster's 60 / 90 ≈ 0.667, and the model must have grown to at
        // least 0.6.
        Assert.InRange(width, 0.6f, 0.667f);
    }

    [Fact]
    public void ButtonsOnAModelPlayTheirSounds()
    {
        Reply("arscan/radio.unity3d", "bundle");
        Reply("arscan/click1.mp3", "b");
        Directory.CreateDirectory(Host.DataPath);
        // click0.mp3 is placed in the data folder beforehand, so it comes from the cache while
        // click1.mp3 is downloaded.
        File.WriteAllText(Path.Combine(Host.DataPath, "click0.mp3"), "a");
        StartScanning();
        // audio_location lists the clips separated by |, and they fill the AudioObject slots in
        // that order.
        GameObject radio = See("poster3", "ScriptButtonSound", "\"andAddr\":\"radio.unity3d\",\"ar_target_width\":\"1\",\"audio_location\":\"click0.mp3|click1.mp3\"", "radio");
        // the cached clip and the downloaded one each take their own place; the prompt waits for both
        Loaded();
        Assert.EndsWith("click0.mp3", radio.GetComponent<ScriptButtonSound>().AudioObject[0].name);
        Assert.EndsWith("click1.mp3", radio.GetComponent<ScriptButtonSound>().AudioObject[1].name);
        // Button1 plays the second clip on the model's AudioSource.
        Host.Execute("click CloudRecoTarget/radio/Button1");
        AudioSource audio = radio.GetComponent<AudioSource>();
        Assert.True(audio.isPlaying);
        Assert.EndsWith("click1.mp3", audio.clip.name);
    }

    [Fact]
    public void AProductTemplateShowsItsPicturesAndTexts()
    {
        Reply("arscan/board.unity3d", "bundle");
        // A 4x3 PNG lets the test recognise the loaded texture by its width of 4.
        File.WriteAllBytes(Path.Combine(Root, "www", "arscan", "side.png"), new Texture2D(4, 3).EncodeToPNG());
        StartScanning();
        // Here ar_display is a full URL, and description holds two texts separated by |, the
        // second going to 3DText1.
        GameObject board = See("poster4", "ScriptShowProductInfo", "\"andAddr\":\"board.unity3d\",\"ar_target_width\":\"1\",\"ar_display\":\"" + Server.Url + "arscan/side.png\",\"description\":\"Oak side|Oak back\"", "board");
        Assert.True(WaitFor(() => board.transform.Find("photo0").GetComponent<Renderer>().material.mainTexture != null));
        Assert.Equal(4, board.transform.Find("photo0").GetComponent<Renderer>().material.mainTexture.width);
        Assert.Equal("Oak back", board.transform.Find("3DText1").GetComponent<TextMesh>().text);
    }

    [Fact]
    public void AVideoAndAnAlphaVideoPlayOnThePosterFittedInsideIt()
    {
        StartScanning();
        GameObject promo = See("poster2", "ScriptMovieBase", "\"vid_location\":\"promo.mp4\",\"vid_width\":\"1920\",\"vid_height\":\"1080\",\"ar_pwidth\":\"60\",\"ar_pheight\":\"90\"", "promo.mp4");
        VideoPlayer player = promo.GetComponent<VideoPlayer>();
        Assert.True(player.isPlaying);
        // A video that is not cached streams from the storage address under arscan.
        Assert.Equal(Server.Url + "arscan/promo.mp4", player.url);
        // With a 60 by 90 poster and a 1920 by 1080 video: x = 60/90/10 ≈ 0.0667 and z =
        // 60·1080/90/1920/10 = 0.0375, so the width follows the poster and the depth follows the
        // video's aspect, with y flattened to 0.0001.
        Assert.True(promo.transform.localScale == new Vector3(60f / 90 / 10, 0.0001f, 60f * 1080 / 90 / 1920 / 10));

        Host.Execute("track poster2 lost");
        // Losing the poster pauses playback.
        Assert.False(player.isPlaying);
        GameObject alpha = See("poster6", "ScriptAlphaMovie", "\"vid_location\":\"alpha.mp4\",\"vid_width\":\"100\",\"vid_height\":\"100\",\"ar_pwidth\":\"50\",\"ar_pheight\":\"50\"", "alpha.mp4");
        Assert.True(alpha.GetComponent<VideoPlayer>().isPlaying);
        // A square video on a square poster gives 50/50/10 = 0.1 on both x and z.
        Assert.True(alpha.transform.localScale == new Vector3(0.1f, 0.0001f, 0.1f));
    }

    [Fact]
    public void AVideoIsCachedWithItsButtonAndPlaysFromTheDataFolderWhenSeenAgain()
    {
        Reply("arscan/promo.mp4", "movie");
        const string promo = "\"vid_location\":\"promo.mp4\",\"vid_width\":\"1920\",\"vid_height\":\"1080\",\"ar_pwidth\":\"60\",\"ar_pheight\":\"90\"";
        StartScanning();
        See("poster2", "ScriptMovieBase", promo, "promo.mp4");
        // Btn_Cache downloads the video into the data folder and then hides itself.
        Host.Execute("click " + Panel + "TakephotoReturn/Btn_Cache");
        Assert.True(WaitFor(() => File.Exists(Path.Combine(Host.DataPath, "promo.mp4")) && !Shown(Panel + "TakephotoReturn/Btn_Cache")));
        Host.Execute("track poster2 lost");
        Assert.Equal("file:///" + Host.DataPath + "/promo.mp4", See("poster2", "ScriptMovieBase", promo, "promo.mp4").GetComponent<VideoPlayer>().url);
    }

    [Fact]
    public void LostContentIsHiddenAndRecognitionRestartsThenFoundAgainItIsShown()
    {
        Reply("arscan/radio.unity3d", "bundle");
        Reply("arscan/click0.mp3", "a");
        StartScanning();
        GameObject radio = See("poster3", "ScriptButtonSound", "\"andAddr\":\"radio.unity3d\",\"ar_target_width\":\"1\",\"audio_location\":\"click0.mp3\"", "radio");
        Loaded();
        Renderer button = radio.transform.Find("Button0").GetComponent<Renderer>();
        // While content is tracked, a new scan result only logs that recognition is not running.
        Host.Execute("scan poster9 []");
        Assert.True(Logged("cloud recognition is not running"));

        // Losing the poster disables the renderers and the sound rather than destroying them,
        // hides the photo bar and restarts recognition.
        Host.Execute("track poster3 lost");
        Assert.False(button.enabled);
        Assert.False(radio.GetComponent<AudioSource>().enabled);
        Assert.False(Shown(Panel + "TakephotoReturn"));
        Assert.True(Logged("云识别扫描中：True"));

        // The second result carries only script_name and ar_name; the same content objects are
        // enabled again.
        Host.Execute("scan poster3 [{\"script_name\":\"ScriptButtonSound\",\"ar_name\":\"radio\"}]");
        Host.Execute("track poster3 found");
        Assert.True(button.enabled);
        Assert.True(radio.GetComponent<AudioSource>().enabled);
        Assert.True(Shown(Panel + "TakephotoReturn"));
        // Each recognition posts a scan count, so two are expected.
        Assert.True(WaitFor(() => Requests.Count(r => r.Contains("count_scan.php")) == 2));
    }

    [Fact]
    public void ContentLostWhileLoadingIsDroppedAndTheSamePosterLoadsItAgain()
    {
        Reply("arscan/chair.unity3d", "bundle");
        StartScanning();
        // The model's first download goes to a port that takes it and never answers: still loading when lost.
        var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        // The listener accepts the connection but never answers, so the chair download stays
        // pending.
        silent.Start();
        GlobalData.StorageAddress = "http://127.0.0.1:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port + "/";
        See("poster1", "ScriptModelBase", Chair, "chair");
        Host.Execute("track poster1 lost");
        Host.RunFrames(1);
        // One frame after the loss, the half-loaded content is gone.
        Assert.False(Shown("CloudRecoTarget/chair"));
        GlobalData.StorageAddress = Server.Url;
        silent.Stop();
        // With the storage address back on the reply server, the same poster loads the chair again
        // as a single child.
        GameObject chair = See("poster1", "ScriptModelBase", Chair, "chair");
        Assert.True(WaitFor(() => chair.transform.childCount == 1));
    }

    [Fact]
    public void APhotoOfTheScanIsSavedToTheAlbumAndShared()
    {
        Reply("arscan/chair.unity3d", "bundle");
        StartScanning();
        See("poster1", "ScriptModelBase", Chair, "chair");
        Loaded();
        // Taking a photo saves one PNG in the data folder and shows it in the result panel, with a
        // texture 1920 high.
        Host.Execute("click " + Panel + "TakephotoReturn/Btn_Takephoto");
        Assert.True(WaitFor(() => Shown(Panel + "ReturnDownloadShare")));
        Assert.Equal(1920, GameObject.Find(Panel + "ReturnDownloadShare/BG/Photoshow").GetComponent<RawImage>().texture.height);
        string photo = Directory.GetFiles(Host.DataPath, "*.png").Single();

        // Download and share pass the saved PNG's path to native calls seen in the log; Btnshare3
        // passes 1.
        Host.Execute("click " + Panel + "ReturnDownloadShare/TakephotoResult/BtnDownload");
        Assert.True(Logged("SaveImageAddAlbum(currentActivity, \"" + photo + "\")"));
        Host.Execute("click " + Panel + "ReturnDownloadShare/TakephotoResult/BtnShare");
        Host.Execute("click " + Panel + "SharePanelItem(Clone)/SharePanel/Btnshare3");
        Assert.True(Logged("ShareIamge(\"" + photo + "\", 1)"));
        // Return closes the result panel and brings the photo bar back.
        Host.Execute("click " + Panel + "ReturnDownloadShare/TakephotoResult/BtnReturn");
        Assert.True(WaitFor(() => Shown(Panel + "TakephotoReturn") && !Shown(Panel + "ReturnDownloadShare")));
    }
}
