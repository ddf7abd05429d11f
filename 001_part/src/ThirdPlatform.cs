/*
 * Unity component that chooses the WeChat SDK implementation for the running platform when it
 * wakes, then forwards game calls to it. Results come back through the public AuthBack and
 * ShareBack methods and go out through delegates that game code assigns.
 */
using UnityEngine;

/// <summary>
/// 授权回调委托
/// </summary>
/// <param name="message"></param>
public delegate void ThirdEvent(string message);

/// <summary>
/// 授权平台
/// </summary>
public class ThirdPlatform : MonoBehaviour
{

    public WeChatSdkImp weChatSdk;

    public ThirdEvent authHandler;
    public ThirdEvent shareHandler;
    public ThirdEvent userInfoHandler;

    // Use this for initialization
    void Awake()
    {
        // Only iPhone builds get IOSImpl; every other platform, the editor included, gets
        // AndroidImp.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            weChatSdk = new IOSImpl();
        else
            weChatSdk = new AndroidImp(gameObject.name, "AuthBack", "ShareBack");
    }


    /// <summary>
    /// 授权回调
    /// </summary>
    /// <param name="message"></param>
    public void AuthBack(string message)
    {
        // The delegate is invoked without a null check, so authHandler must be assigned before a
        // callback arrives; the same holds for the other handlers.
        authHandler(message);
    }

    /// <summary>
    /// 分享回调
    /// </summary>
    /// <param name="message"></param>
    public void ShareBack(string message)
    {
        shareHandler(message);
    }
    /// <summary>
    /// 获取授权
    /// </summary>
    public void GetAuth()
    {
        weChatSdk.GetAuth();

    }
    /// <summary>
    /// 是否授权
    /// </summary>
    /// <returns></returns>
    public bool IsAuthorized(string PlatformType)
    {
        return weChatSdk.IsAuthorized(PlatformType);
    }

    public void GetUserInfo(string PlatformType)
    {
        Debug.Log("用户信息回调" + weChatSdk.GetUserInfo(PlatformType));
        // Reads PlayerPrefs twice, once for the log and once for the handler.
        userInfoHandler(weChatSdk.GetUserInfo(PlatformType));
    }
    /// <summary>
    ///取消授权
    /// </summary>
    /// <param name="PlatformType"></param>
    public void CancelAuthorize(string PlatformType)
    {
        weChatSdk.Cancel(PlatformType);
    }
    /// <summary>
    /// Forwards to whichever implementation Awake chose, on either platform.
    /// </summary>
    public void IOSShareImage(string imageurl, int scene)
    {
        weChatSdk.ShareImage(imageurl, scene);
    }
    public void IOSShareWeb(string title, string description, string imageurl, string weburl, int scene)
    {
        weChatSdk.ShareWeb(title, description, imageurl, weburl, scene);
    }
}
