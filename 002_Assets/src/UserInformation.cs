/*
 * Holds a user profile as strings: contact details, location, links, register time and the
 * industry tag.
 */
using UnityEngine;


/// <summary>
/// 用户个人信息
/// </summary>
public class UserInformation
{
    public string user_id;
    public string user_name;
    public string user_img;
    public string user_email;
    public string user_contact_num;
    public string user_contacts;
    public string user_province;
    public string user_city;
    public string user_intro;//个人简介
    public string user_url;
    public string user_weibo_url;
    /// <summary>
    /// Stored as a string, so any date format is left to the code that shows it.
    /// </summary>
    public string user_register_time;
    public string user_wechat;
    public string industry_name;  // 用户的行业标签
    public string user_qq; //QQ号
}
