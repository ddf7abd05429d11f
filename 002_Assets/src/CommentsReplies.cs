/*
 * Links a reply, by cr_id, to its comment, by nc_id, and names both sender and recipient.
 */
using UnityEngine;

/// <summary>
/// 评论和评论关系表
/// </summary>
public class CommentsReplies
{
    public string cr_id; // 评论的ID
    public string nc_id; // 评论帖子的ID
    public string to_username; // 回复给谁的用户名字
    public string cr_content; // 评论内容
    public string from_username; // 评论的用户昵称
    public string from_uid; // 评论的用户Id
}
