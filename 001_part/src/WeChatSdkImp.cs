using UnityEngine;
/// <summary>
/// 具体sdkimplemation
/// </summary>
public abstract class WeChatSdkImp
{

    protected WeChatSdkImp()
    {
    }

    /// <summary>
    /// 获取授权
    /// </summary>
    public abstract void GetAuth();

    /// <summary>
    /// 是否授权
    /// </summary>
    /// <returns></returns>
    public abstract bool IsAuthorized(string PlatformType);


    /// <summary>
    /// 获取用户信息
    /// </summary>
    /// <returns></returns>
    public abstract string GetUserInfo(string PlatformType);


    /// <summary>
    /// 取消授权
    /// </summary>
    /// <param name="PlatformType"></param>
    public abstract void Cancel(string PlatformType);


    /// <summary>
    /// 分享文字
    /// </summary>
    /// <param name="message"></param>
    /// <param name="scene"></param>
    public abstract void ShareText(string message, int scene);

    /// <summary>
    /// 分享图片
    /// </summary>
    /// <param name="imageurl"></param>
    /// <param name="scene"></param>
    public abstract void ShareImage(string imageurl, int scene);

    /// <summary>
    /// 分享音乐
    /// </summary>
    /// <param name="scene"></param>
    public abstract void ShareMusic(int scene);

    /// <summary>
    /// 分享视频
    /// </summary>
    /// <param name="scene"></param>
    public abstract void ShareVideo(int scene);
    /// <summary>
    /// 分享网页
    /// </summary>
    /// <param name="title"></param>
    /// <param name="description"></param>
    /// <param name="imageurl"></param>
    /// <param name="weburl"></param>
    /// <param name="scene"></param>
    public abstract void ShareWeb(string title, string description, string imageurl, string weburl, int scene);
    
    /// <summary>
    /// 分享程序体
    /// </summary>
    /// <param name="scene"></param>
    public abstract void ShareProgramObject(int scene);
}
