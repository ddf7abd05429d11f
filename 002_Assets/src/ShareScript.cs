/*
 * Shares the current image to Sina Weibo, WeChat friends or WeChat Moments through the ShareSDK
 * component on the same GameObject. Each public entry point builds the same content table around
 * DataProxy.Ins.shareImagePath, which the screenshot or album code must set beforehand, and asks
 * ShareSDK to show its share view. The outcome comes back through the handler assigned in Start,
 * which only logs it.
 */
using UnityEngine;
using System.Collections;
using cn.sharesdk.unity3d;

public class ShareScript : MonoBehaviour
{
    //## 组件实例
    private ShareSDK ssdk;

    //## (可选非必须)请求ID
    private int reqID;

    #region 生命周期
    // Use this for initialization
    void Start()
    {
        // Requires a ShareSDK component on this GameObject; without one ssdk is null and the
        // handler assignment that follows throws.
        ssdk = this.gameObject.GetComponent<ShareSDK>();
        //## 分享或授权操作的回调函数
        ssdk.shareHandler = ShareResultHandler;
    }

    #endregion

    #region 自有方法
    //## 此回调为ShareSDK整个库的分享及授权操作的统一回调函数<任何平台执行分享及授权操作后都会执行此回调函数>
    private void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success) //## 状态为分享状态
        {
            print("share result :");
            print(MiniJSON.jsonEncode(result));

        }
        else if (state == ResponseState.Fail)
        {
            // A Hashtable returns null for a missing key, so absent error fields print as empty
            // text.
            print("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);

        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }


    // Share ContentHandler
    private void ShareContent(PlatformType platform)
    {
        //初始化分享参数Hashtable   
        Hashtable content = new Hashtable();
        content["content"] = "程序测试"; //content
        // Read at share time, so whichever path was set last is the one shared.
        content["image"] = DataProxy.Ins.shareImagePath; //image 
        content["title"] = "test title"; //title
        content["description"] = "test description"; //description
        content["siteUrl"] = "http://sharesdk.cn"; //url
        content["shareTheme"] = "classic"; //shareTheme
        content["site"] = "ShareSDK"; //site
        content["musicUrl"] = "http://mp3.mwap8.com/destdir/Music/2009/20090601/ZuiXuanMinZuFeng20090601119.mp3"; //musicUrl    
        //分享
        ssdk.ShowShareView(reqID, platform, content);
    }


    public void ShareResultHandler(ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("share result :");

        }
        else if (state == ResponseState.Fail)
        {
            print("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);

        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }
    #endregion

    #region 外部方法
    //新浪微博图文分享
    public void SinaShare()
    {
        ShareContent(PlatformType.SinaWeibo);
    }

    //微信好友图文分享
    public void WeChatSessionShare()
    {
        ShareContent(PlatformType.WeChatSession);
    }


    //微信朋友圈图文分享
    public void WeChatMomentShare()
    {
        ShareContent(PlatformType.WeChatMoments);
    }
    #endregion
}
