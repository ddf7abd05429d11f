// Stand-in for the screenshot plug-in: SaveScreenShot captures the screen at the end of the frame
// (a blank PNG of the screen's size, no renderer being rebuilt), saves it as
// persistentDataPath/FILE.png and into the gallery album (persistentDataPath/ALBUM/, FILE followed
// by the time when asked), then tells the callback it is saved.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public static class ScreenShotBridge
{
    public static IEnumerator SaveScreenShot(string fileName, string albumName, bool withDateTime, string time, Action<bool> status)
    {
        yield return new WaitForEndOfFrame();
        byte[] png = new Texture2D(Screen.width, Screen.height).EncodeToPNG();
        string album = Path.Combine(Application.persistentDataPath, albumName);
        Directory.CreateDirectory(album);
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, fileName + ".png"), png);
        File.WriteAllBytes(Path.Combine(album, (withDateTime ? fileName + time : fileName) + ".png"), png);
        UnityStub.Host.Print("[screenshot] " + fileName + ".png saved, album " + albumName);
        status(true);
    }
}
