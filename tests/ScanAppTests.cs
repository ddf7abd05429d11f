/*
 * Drives the scan scene and its album scene with host commands (marker found and lost, click,
 * send, scene) and checks which panels are active, what was logged, which files were written and
 * which scene is open. Every test builds a fresh program: the constructor clears the static
 * MessageCenter and DataProxy instances by reflection and loads the scene table against this
 * test's server. Do runs two frames after each command so that changes carried by messages have
 * landed before the asserts.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStub;
using Xunit;

// The older scan app (issue 12): scene 0 the scan screen, scene 1 the album, run by MessageCenter.
public class ScanAppTests : Harness
{
    /// <summary>
    /// xUnit makes a new instance for each fact, so this reset runs before every test.
    /// </summary>
    public ScanAppTests()
    {
        // a fresh program: its singletons start anew
        typeof(MessageCenter).GetField("ins", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // DataProxy holds isFoundTarget; clearing it stops a found flag from one test leaking into
        // the next.
        typeof(DataProxy).GetField("ins", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        SceneTable.Load("scenes-scan", Server.Url);
    }

    /// <summary>
    /// Two frames let the scene's start-up and first update run before anything is checked.
    /// </summary>
    void Start() { Host.Start("Scan"); Host.RunFrames(2); }
    /// <summary>
    /// activeInHierarchy makes a panel under an inactive parent count as hidden. A path that Find
    /// cannot resolve throws here.
    /// </summary>
    static bool Shown(string path) { GameObject go = Host.Find(path); return go.activeInHierarchy; }
    void Do(string command) { Host.Execute(command); Host.RunFrames(2); }

    [Fact]
    public void AMarkerFoundAndLostMovesTheScreenThroughItsPanelsAndShowsTheModel()
    {
        Start();
        Assert.True(Shown("UI/Scanning"));
        Do("marker ScanTarget found");
        // Finding the marker swaps the Scanning panel for Found and opens the normal view.
        Assert.True(Shown("UI/Found") && !Shown("UI/Scanning") && Shown("View/Normal"));
        Assert.True(Shown("ScanTarget/Model"));
        Assert.True(Logged("Find  Model"));

        Do("marker ScanTarget lost");
        Assert.True(Shown("UI/Scanning") && !Shown("UI/Found"));
        Assert.False(Shown("ScanTarget/Model"));
        Assert.True(Logged("Lost Model"));
        // Losing the marker also clears the shared found flag in DataProxy.
        Assert.False(DataProxy.Ins.isFoundTarget);
    }

    [Fact]
    public void APhotoOfTheARViewIsSharedThroughTheMediatorAndShareSDKAnswers()
    {
        Start();
        Do("marker ScanTarget found");
        Do("click UI/Found/Photograph");
        // Found hides at once, but the share view opens only after the photo is taken, hence the
        // wait.
        Assert.False(Shown("UI/Found"));
        Assert.True(WaitFor(() => Shown("View/Share")));
        string photo = Path.Combine(Host.DataPath, "photo.png");
        Assert.True(File.Exists(photo));
        // The captured photo is 1080 pixels wide.
        Assert.Equal(1080, Host.Find("View/Share/ShareImage").GetComponent<RawImage>().texture.width);

        // while sharing, tracking messages leave the share view as it is
        Do("marker ScanTarget lost");
        Assert.True(Shown("View/Share") && Shown("UI/Found"));

        Do("click View/Share/Weibo");
        Assert.True(Logged("[sharesdk] ShowShareView 0 SinaWeibo"));
        // The share content names the saved photo by its full path.
        Assert.True(Logged("\"image\":\"" + photo + "\""));
        // reqID 0 matches the ShowShareView 0 request above; the res object of the answer is what
        // gets logged.
        Do("send ShareSDK _Callback {\"reqID\":0,\"status\":1,\"platform\":1,\"res\":{\"id\":\"42\"}}");
        Assert.True(Logged("{\"id\":\"42\"}"));

        Do("click View/Share/Back");
        Assert.True(Shown("UI/Scanning") && !Shown("View/Share"));
    }

    [Fact]
    public void TheAlbumListsTheSavedPhotosSharesOneAndGoesBack()
    {
        // The local version file matches the server's 1.0, so no update panel interrupts. The 3x5
        // photo's width of 3 marks it as the loaded saved photo.
        Directory.CreateDirectory(Path.Combine(Host.DataPath, "Search"));
        File.WriteAllText(Path.Combine(Host.DataPath, "SearchVersion.txt"), "1.0\n");
        File.WriteAllBytes(Path.Combine(Host.DataPath, "photo.png"), new Texture2D(3, 5).EncodeToPNG());
        Reply("SearchVersion.txt", "1.0");
        Start();
        Do("marker ScanTarget found");
        Do("click UI/Found/Album");
        Assert.Equal("ScanAlbum", SceneManager.GetActiveScene().name);
        UITexture photo = Host.Find("Album/Grid/PhotoItem(Clone)/Photo").GetComponent<UITexture>();
        // The photo loads asynchronously into the item, so the test polls its texture.
        Assert.True(WaitFor(() => photo.mainTexture != null && photo.mainTexture.width == 3));
        // One saved photo yields exactly one grid item.
        Assert.Equal(1, Host.Find("Album/Grid").transform.childCount);

        Do("click Album/Moments");
        Assert.True(Logged("[sharesdk] ShowShareView 0 WeChatMoments"));
        Assert.True(Logged(Path.Combine(Host.DataPath, "photo.png")));
        Do("click Album/Back");
        Assert.Equal("Scan", SceneManager.GetActiveScene().name);
        Do("marker ScanTarget lost");
        // After coming back from the album, tracking messages still reach the scan screen.
        Assert.True(WaitFor(() => Shown("UI/Scanning")));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheFirstLaunchWritesTheVersionAndALaterOneComparesIt()
    {
        Start();
        // With no version file yet, the first launch writes 1.0 and makes no request.
        Assert.Equal("1.0", File.ReadAllText(Path.Combine(Host.DataPath, "SearchVersion.txt")).Trim());
        Host.Wait(0.3);
        Assert.Empty(Requests);

        Reply("SearchVersion.txt", "1.0");
        // Now that the file exists, the next launch asks the server for the version.
        Start();
        Assert.True(WaitFor(() => Requests.Count == 1));
        Host.Wait(0.3);
        Assert.False(Shown("UI/Update"));

        // offline, or the version address answers an error: no update is announced
        File.Delete(Path.Combine(Root, "www", "SearchVersion.txt"));
        Start();
        Assert.True(WaitFor(() => Requests.Count == 2));
        Host.Wait(0.3);
        Assert.False(Shown("UI/Update"));

        // 1.1 differs from the stored 1.0, so the update panel appears, and declining it quits.
        Reply("SearchVersion.txt", "1.1");
        Start();
        Assert.True(WaitFor(() => Shown("UI/Update")));
        Do("click UI/Update/No");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void HelpOpensAndClosesAndQuitAsksFirst()
    {
        Start();
        Do("marker ScanTarget found");
        Do("click UI/Found/Help");
        Assert.True(Shown("UI/HelpView"));
        Do("click UI/HelpView/Close");
        Assert.False(Shown("UI/HelpView"));
        Do("click UI/Found/Quit");
        Do("click UI/QuitView/No");
        // No closes the quit dialog without quitting.
        Assert.False(Shown("UI/QuitView") || Host.QuitRequested);
        Do("click UI/Found/Quit");
        Do("click UI/QuitView/Yes");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void SoundMessagesDriveTheMusicAndEffectsAndADragPostsItsDelta()
    {
        Start();
        AudioSource music = Host.Find("Sound/Music").GetComponent<AudioSource>(), effect = Host.Find("Sound/Effect").GetComponent<AudioSource>();
        MessageCenter.Ins.PostMessage(null, "PLAYMUSIC");
        // Effect index 1 selects the clip named shutter.
        MessageCenter.Ins.PostMessage(null, "PLAYSOUND", 1);
        Assert.True(music.isPlaying && effect.isPlaying);
        Assert.Equal("shutter", effect.clip.name);
        MessageCenter.Ins.PostMessage(null, "STOPMUSIC");
        MessageCenter.Ins.PostMessage(null, "PAUSESOUND");
        Assert.False(music.isPlaying || effect.isPlaying);

        // a one-finger drag turns the target about the up axis; no finger leaves it
        Transform target = Host.Find("ScanTarget").transform;
        Host.RunFrames(1);
        // With no touch, the target keeps its identity rotation.
        Assert.Equal(Quaternion.identity, target.localRotation);
        // An x delta of 5 turns the target by -5 degrees about y, which reads back as 355. The y
        // delta of -3 has no effect on that angle.
        Host.Touch(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(5, -3) });
        Host.RunFrames(1);
        Assert.Equal(355f, target.localEulerAngles.y, 3);

        // the scene change destroys the target: a later message reaches no observer
        Do("scene ScanAlbum");
        // The target is gone, so this message must reach no observer and raise nothing.
        MessageCenter.Ins.PostMessage(null, "OBJECTROTATE", Vector2.one);
        // The album canvas renders through the scene's MainCamera.
        Assert.Same(Host.Find("MainCamera").GetComponent<Camera>(), Host.Find("Album").GetComponent<Canvas>().worldCamera);
        Assert.Empty(Host.Exceptions);
    }
}
