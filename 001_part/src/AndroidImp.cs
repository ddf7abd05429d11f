/*
 * Bridges the shared WeChat SDK calls to Java on Android. The constructor looks up the Unity
 * player's current activity and a Java helper class and registers with it; login and image or web
 * sharing then call static methods on that class. Authorization state is not asked of Java: it is
 * read from PlayerPrefs under a caller-given key, where any non-empty string counts as authorized.
 */
using UnityEngine;

/// <summary>
/// android实现sdk接口
/// </summary>
public class AndroidImp : WeChatSdkImp {


    /// <summary>
    ///  获取当前activity
    /// </summary>
    private AndroidJavaClass unityPlayer;
    private AndroidJavaObject currentActivity;
    /// <summary>
    /// Java helper whose static methods do registration, login and sharing; it stays null when the
    /// parameterless constructor is used.
    /// </summary>
    private AndroidJavaObject jo;

    public AndroidImp(string gamename, string backaoth, string backshare)
    {
        unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        jo = new AndroidJavaObject("com.CynoVik.Search.AndroidWXSDK");//获取jar包中类
        // ThirdPlatform passes its GameObject name with "AuthBack" and "ShareBack", the names of
        // its own public methods, so renaming those methods means changing these strings too.
        jo.CallStatic("RegToWx", new object[4] { currentActivity, gamename, backaoth, backshare });//授权
    }

    public AndroidImp()
    {
    }

    public override void GetAuth()
    {
        jo.CallStatic("WeChatLogin");
    }

    public override bool IsAuthorized(string PlatformType)
    {
        string jsonStirng = PlayerPrefs.GetString(PlatformType, string.Empty);
        if (string.IsNullOrEmpty(jsonStirng))
        {
            return false;
        }
        return true;
    }


    public override string GetUserInfo(string PlatformType)
    {
        return PlayerPrefs.GetString(PlatformType, string.Empty);
    }


    public override void Cancel(string PlatformType)
    {
        // Storing an empty string instead of deleting the key is enough to make IsAuthorized
        // return false afterwards.
        PlayerPrefs.SetString(PlatformType, string.Empty);
    }


    public override void ShareImage(string imageurl, int scene)
    {
        jo.CallStatic("ShareIamge", new object[2] { imageurl, scene });
    }

    public override void ShareMusic(int scene)
    {
    }

    public override void ShareProgramObject(int scene)
    {
    }

    public override void ShareText(string message, int scene)
    {
    }

    public override void ShareVideo(int scene)
    {
    }

    public override void ShareWeb(string title, string description, string imageurl, string weburl, int scene)
    {
        Debug.Log("use android shareWeb");
        // When jo is null, as after the parameterless constructor, the share is skipped and only
        // the first log line appears.
        if (jo != null)
        {
            Debug.Log(title);
            Debug.Log(description);
            Debug.Log(imageurl);
            Debug.Log(weburl);
            Debug.Log(scene);
      
            jo.CallStatic("ShareLinkUrl", new object[5] { title, description, imageurl, weburl, scene });
            Debug.Log("androidn jo no null");
        }
    }
}
