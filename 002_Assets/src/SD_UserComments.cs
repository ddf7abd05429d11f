/*
 * Defines a user's comment record and a container that groups likes, comments and replies. The
 * comment holds its ids, author, ip, time, counts and read status as strings.
 */
using UnityEngine;

/// <summary>
/// 用户评论表
/// </summary>
public class UserComments 
{
    public string nc_id; // 评论的ID
    public string comment_content; // 评论的内容
    public string uid; //评论的用户Id
    public string comment_author_uid; //评论帖子的作者Id

    public string username; // 评论的用户昵称
    public string ip;  // 评论的ip
    public string nid;//评论帖子的ID
    public string pid; //作品ID
    public string comment_time; // 评论时间

    public string comment_likes; // 评论的点赞数
    public string comment_replies; // 评论回复的数目
    public string comment_read_status; // 查看消息状态
    public string message_icon; // 提示图标
    public string from_userimg; // 评论用户的头像
    public string user_sign; // 用户个性签名
}


/// <summary>
/// 所有的与用户相关的評論信息
/// 包括评论，评论回复和评论点赞
/// </summary>
public class UserAllComments
{
    /// <summary>
    /// Each group is held as one string, not as a list of records.
    /// </summary>
    public string like;
    public string comment;
    public string commentReply;
}
