/*
 * Forwards two requests from Unity to a static Java helper class on Android: saving an image by
 * URL into the album, and a shock call that takes shocktime. Each method looks up its Java class
 * handles again, so no state is kept between calls.
 */
using UnityEngine;

public class AndUnityInteractive  {
    public static void SaveImage(string imageUrl){
        AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // The current Android activity is read from the Unity player's static field and passed as
        // the first argument of every helper call.
        AndroidJavaObject jcCurrentActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass jcAndroidMethodInterface = new AndroidJavaClass("com.CynoVik.Search.AndroidMethodInterface");

        jcAndroidMethodInterface.CallStatic("SaveImageAddAlbum", jcCurrentActivity, imageUrl);
    }

    public static void Shock(long shocktime){
        AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jcCurrentActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass jcAndroidMethodInterface = new AndroidJavaClass("com.CynoVik.Search.AndroidMethodInterface");

        jcAndroidMethodInterface.CallStatic("Shock", jcCurrentActivity, shocktime, 10);
    }
}
