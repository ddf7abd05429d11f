/*
 * Starts the SDK demo menu scene from the repository's scene table and drives each demo with
 * clicks, camera images and marker events given to the host. The tests cover entering and leaving
 * each demo, shape targets taken from the camera image, video markers playing and pausing, and
 * markers added and deleted at run time from a configured URL. Open runs two frames after each
 * click so that a scene switch it causes has finished before the asserts.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStub;
using Xunit;

// The AR SDK demos (issue 13), from the menu scene "AllDemo".
public class DemoTests : Harness
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test begins on the menu, after the base
    /// constructor has reset the host and started the reply server.
    /// </summary>
    public DemoTests()
    {
        SceneTable.Load("scenes", Server.Url);
        Host.Start("AllDemo");
        Host.RunFrames(2);
    }

    void Open(string button) { Host.Execute("click " + button); Host.RunFrames(2); }

    [Fact]
    public void TheMenuOpensEachDemoAndExitComesBack()
    {
        // Each demo must load by its button's name, and Exit must return to AllDemo, with no
        // exception along the way.
        foreach (string demo in new[] { "ImageDemo", "ShapeDemo", "VideoDemo", "CloudDemo", "DynamicLoadDemo" })
        {
            Open("Canvas/" + demo);
            Assert.Equal(demo, SceneManager.GetActiveScene().name);
            Open("Exit");
            Assert.Equal("AllDemo", SceneManager.GetActiveScene().name);
        }
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheShapeDemoTakesTheCameraImageAsATargetAndClearsTheTargets()
    {
        // the image demo's marker goes with its scene
        Open("Canvas/ImageDemo");
        Open("Exit");
        Open("Canvas/ShapeDemo");
        // The Image colour is the state the asserts read: red after an add with no camera image
        // and after clear, green once a target was added.
        Image state = GameObject.Find("Image").GetComponent<Image>();
        Open("Canvas/add");
        // With no camera image yet, the add logs a count of 0 and the state stays red.
        Assert.True(Logged("success  :0"));
        Assert.Equal(Color.red, state.color);

        string view = Path.Combine(Root, "view.png");
        File.WriteAllBytes(view, new Texture2D(4, 4).EncodeToPNG());
        // A 4x4 PNG written to the test folder becomes the camera image for the next add.
        Host.Execute("camera " + view);
        Open("Canvas/add");
        // The log line carries the count 1 and the target's name, which ends in a null character.
        Assert.True(Logged("success  :1name : shape1\0"));
        Assert.Equal(Color.green, state.color);

        Open("Canvas/clear");
        Assert.Equal(Color.red, state.color);
    }

    [Fact]
    public void AFoundVideoMarkerPlaysItsVideoAndALostOnePausesIt()
    {
        Open("Canvas/VideoDemo");
        // Each target has its own Video object, found before any marker event.
        GameObject video1 = Host.Find("VideoTarget1/Video"), video2 = Host.Find("VideoTarget2/Video");
        Host.Execute("marker VideoTarget1 found");
        Assert.True(video1.activeSelf);
        // the path goes to the player at a render, which hides the video until it plays
        Host.RunFrames(3);
        // The URL handed to the Android video player is the reply server's address plus
        // videos/1.mp4.
        Assert.True(Logged("[android] cn.voidar.engine.NativeVideoPlayer.setVideoURL(\"" + Server.Url + "videos/1.mp4\")"));
        Assert.True(video1.GetComponent<Renderer>().enabled);
        Assert.True(Logged("[android] cn.voidar.engine.NativeVideoPlayer.play()"));
        Assert.True(Logged("Find  Video"));

        // the tracker follows one target: finding the second loses the first, which pauses
        Host.Log.Clear();
        // The log was cleared just before, so the first pause and last play seen below belong to
        // this switch of targets.
        Host.Execute("marker VideoTarget2 found");
        Assert.False(video1.activeSelf);
        Assert.True(video2.activeSelf);
        int paused = Host.Log.FindIndex(l => l.EndsWith("NativeVideoPlayer.pause()")), played = Host.Log.FindLastIndex(l => l.EndsWith("NativeVideoPlayer.play()"));
        // With played - 1 as the upper bound, the check fails if no pause was logged (index -1) or
        // if the pause came after the last play.
        Assert.InRange(paused, 0, played - 1);

        Host.Execute("marker VideoTarget2 lost");
        Assert.False(video2.activeSelf);
        // Losing the second target ends with a pause as the very last log line.
        Assert.Equal("[android] cn.voidar.engine.NativeVideoPlayer.pause()", Host.Log.Last());
    }

    [Fact]
    public void TheDynamicLoadDemoAddsTheConfiguredMarkerAndDeletesIt()
    {
        // The bundle reply and the image file go under StreamingAssets of the reply server, where
        // the demo's marker URL points.
        Reply("StreamingAssets/android/cubeTest.assetbundle", "bundle");
        File.WriteAllBytes(Path.Combine(Root, "www", "StreamingAssets", "1yuan.jpg"), new Texture2D(4, 4).EncodeToPNG());
        string url = Server.Url + "StreamingAssets/1yuan.jpg";
        Open("Canvas/DynamicLoadDemo");
        Open("Canvas/addMarker");
        // Adding finishes later, so the test waits until the SDK reports the marker URL; the
        // bundle's cube has been instantiated by then.
        Assert.True(WaitFor(() => VoidAR.GetInstance().isMarkerExist(url)));
        Assert.NotNull(GameObject.Find("cubeTest(Clone)"));

        Open("Canvas/addMarker");
        Open("Canvas/delMarker");
        Assert.False(VoidAR.GetInstance().isMarkerExist(url));
        // Adding the same marker again and then deleting it leaves the total at the two requests
        // of the first add.
        Assert.Equal(2, Requests.Count);
    }

    [Fact]
    public void AMarkerWhoseImageFailsIsSkippedWithoutFetchingItsBundle()
    {
        // No image file is written here, so the image download fails.
        Open("Canvas/DynamicLoadDemo");
        Open("Canvas/addMarker");
        Assert.True(WaitFor(() => Logged("Can not Load " + Server.Url + "StreamingAssets/1yuan.jpg")));
        // A short wait gives a bundle request time to appear before the test asserts that none was
        // made.
        Host.Wait(0.2);
        Assert.DoesNotContain(Requests, r => r.Contains("assetbundle"));
        Assert.False(VoidAR.GetInstance().isMarkerExist(Server.Url + "StreamingAssets/1yuan.jpg"));
    }
}
