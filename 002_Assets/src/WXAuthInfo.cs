/*
 * Holds the token data returned by the login authorization callback; expires_in is its only
 * numeric field.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using LitJson;
/// <summary>
/// 微信授权登录获取的回调信息
/// </summary>
public class WXAuthInfo
{
    public string access_token; // 接口调用凭证
    public int expires_in; //access_token接口调用凭证超时时间, 单位（秒）
    public string refresh_token; //刷新access_token, 有效期为30天
    public string openid; //授权用户唯一标识
    public string scope; //微信返回的权限
    public string unionid; //用户齐平唯一标识

    /// <summary>
    /// Keeps a parameterless constructor, which LitJson uses to create the object when reading.
    /// </summary>
    public WXAuthInfo()
    {

    }
}
