/*
 * Maps the shared WeChat SDK calls onto native functions linked into the iOS build. Login first
 * calls the native registration and starts the native login only when that reports success. Each
 * share method passes its arguments unchanged to the native function of the matching name.
 * Authorization state is kept outside the native side: it is read from PlayerPrefs under a
 * caller-given key, as in the Android implementation, where a missing or empty string means not
 * authorized.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// iOS对应实现
/// </summary>
public class IOSImpl : WeChatSdkImp
{


    /// <summary>
    /// "__Internal" binds to functions compiled into the app itself, so each EntryPoint must match
    /// an exported native symbol or the call fails at runtime.
    /// </summary>
    [DllImportAttribute("__Internal", EntryPoint = "RegisterWx")]
    static extern Boolean RegisterWx();

    [DllImportAttribute("__Internal", EntryPoint = "IsWXAppSupportApi")]
    static extern Boolean IsWXAppSupportApi();

    [DllImportAttribute("__Internal", EntryPoint = "WeiXinLoginByIos")]
    static extern void WeiXinLoginByIos();
    [DllImportAttribute("__Internal", EntryPoint = "IOSShareText")]
    static extern void IOSShareText(string message, int scene);

    [DllImportAttribute("__Internal", EntryPoint = "IOSShareImage")]
    static extern void IOSShareImage(string imageurl, int scene);
    [DllImportAttribute("__Internal", EntryPoint = "IOSShareMusic")]
    static extern void IOSShareMusic(int scene);

    [DllImportAttribute("__Internal", EntryPoint = "IOSShareVideo")]
    static extern void IOSShareVideo(int scene);

    [DllImportAttribute("__Internal", EntryPoint = "IOSShareWeb")]
    static extern void IOSShareWeb(string title, string description, string imageurl, string weburl, int scene);

    [DllImportAttribute("__Internal", EntryPoint = "IOSShareProgramObject")]
    static extern void IOSShareProgramObject(int scene);

    public IOSImpl()
    { 
    }

    public override void GetAuth()
    {
        // Registration runs on every login attempt; when it returns false, no login starts and
        // only a log message is written.
        if (RegisterWx())
        {
            WeiXinLoginByIos();
        }
        else
        {
            Debug.Log("没有安装客户端");
        }
    }

    /// <summary>
    /// 是否授权
    /// </summary>
    /// <returns></returns>
    public override bool IsAuthorized(string PlatformType)
    {
        // The stored string is only tested for emptiness, never parsed, so any non-empty value
        // counts as authorized.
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
        // After this the key holds an empty string, which IsAuthorized treats the same as a
        // missing key.
        PlayerPrefs.SetString(PlatformType, string.Empty);

    }


    public override void ShareText(string message, int scene)
    {
        // The scene value is forwarded as given; no range is checked on this side.
        IOSShareText(message, scene);

    }

    public override void ShareImage(string imageurl, int scene) {
        IOSShareImage(imageurl, scene);

    }

    public override void ShareMusic(int scene) {
        IOSShareMusic(scene);

    }

    public override void ShareVideo(int scene) {
        IOSShareVideo(scene);

    }

    public override void ShareWeb(string title, string description, string imageurl, string weburl, int scene) {
        IOSShareWeb(title, description, imageurl, weburl, scene);

    }

    public override void ShareProgramObject(int scene) {
        IOSShareProgramObject(scene);

    }
}
