/*
 * Carries one like on a comment: the liker's id, name, image and signature, the time, and the nid
 * or pid it belongs to.
 */
using UnityEngine;

/// <summary>
/// 主贴点赞返回的信息
/// </summary>
public class UserCommentsLikes
{
    public string lr_id; // 点赞的ID
    public string nc_id; // 帖子Id
    public string from_uid;//点赞用户的Id
    public string from_username; // 单话用户名字
    public string nid;//评论帖子ID
    public string pid; // 作品ID
    public string from_userimg; // 头像
    public string lr_time; // 评论时间
    public string message_icon; // 添加一个提示图片
    public string user_sign; // 用户个性签名
}
