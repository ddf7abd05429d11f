/*
 * Carries one reply to a comment: sender and recipient ids, sender name and image, time, and the
 * nid or pid of the item commented on.
 */
using UnityEngine;

/// <summary>
/// 主贴的评论回复表
/// </summary>
public class UserCommentsReply
{
    public string nc_id; // 评论帖子的ID
    public string cr_content; // 评论的内容
    public string from_uid; // 评论的用户Id
    public string cr_author_id; // 回复作者的Id

    public string to_uid; //回复给谁的用户Id
    public string from_username; // 评论的用户昵称
    public string cr_time; // 评论时间

    public string nid;//评论帖子ID
    public string pid; // 作品ID
    public string message_icon; // 提示图片
    public string from_userimg; // 评论的用户头像
    public string user_sign;
    public string cr_id; // 消息的ID
}
