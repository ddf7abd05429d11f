/*
 * Defines two records for the news feed: a post with its media, author and view count, and a
 * comment on a post. All values are strings, including counts and times.
 */
using UnityEngine;

/// <summary>
/// 资讯信息
/// </summary>
public class InformationData
{
    public string nid;
    public string n_title;
    public string n_cover;
    public string n_content;
    public string n_video;
    public string n_vid_cover;
    public string n_introduce_time;
    public string n_views;
    public string industry_name;
    public string n_author;
    public string n_logo;
    public string uid;//作者id
}
public class InformationComment
{
    /// <summary>
    /// A comment has two name sets, the nc_ and user_ fields and the comment_ fields below; a
    /// payload may fill only one, leaving the other null.
    /// </summary>
    public string nc_id; // 评论ID
    public string nc_content; //评论内容
    public string nc_create_date; // 评论时间

    public string nc_like; // 是否点赞

    public string user_name; // 用户名称
    public string user_img; // 用户头像
    public string comment_replies; // 用头像回复数
    public string uid;
    // 资讯帖子的评论
    public string comment_content; // 评论内容
    public string username; // 评论用户昵称
    public string comment_time; // 评论时间
    public string comment_likes; //评论的点赞数

}
