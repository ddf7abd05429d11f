/// <summary>
/// Defines plain data records whose properties are all strings with public getters and setters, and
/// whose constructors are empty. None of the types checks, converts or links any value, so every
/// property starts as null until code sets it. Some types override ToString to print a bracketed
/// list of fields, and the others fall back to the default type-name text. No type shares state
/// with another, and no call order is required.
/// </summary>
public class DetailData
{
    /// <summary>
    /// The constructor sets nothing, so every property of a new DetailData reads null until it is
    /// assigned.
    /// </summary>
    public DetailData()
    {
    }
    /// <summary>
    /// Every property here is a string, so any value, including counts or dates, is kept as the
    /// text it was given.
    /// </summary>
    public string p_vr { get; set; }
    public string p_material { get; set; }
    public string p_pic1 { get; set; }
    public string p_pic2 { get; set; }
    public string p_pic3 { get; set; }
    public string p_name { get; set; }
    public string p_rating { get; set; }
    public string p_downloads { get; set; }
    public string p_comment_no { get; set; }
    public string p_description { get; set; }
    public string author_name { get; set; }
    public string author_portrait { get; set; }
    public string p_create_date { get; set; }
    public string winAddr { get; set; }
    public string winSize { get; set; }
    public string type1 { get; set; }
    public string type2 { get; set; }
    public string type3 { get; set; }
    public string type4 { get; set; }
    public string fav_status { get; set; }
    public string iosAddr { get; set; }
    public string iosSize { get; set; }
    public string andAddr { get; set; }
    public string andSize { get; set; }
    public string pid { get; set; }
    public string p_pic { get; set; }
    public string p_comp_category { get; set; }
    public string p_parameter { get; set; }
    public string p_url { get; set; }
    public string comp_sign { get; set; }
    public string p_comments_rating { get; set; }
    public string view_num { get; set; }
    public string comp_industry { get; set; }
    public string comp_user_number { get; set; }
    public string comp_nickname { get; set; }
    public string comp_logo { get; set; }
    public string p_video { get; set; }
    public string p_show_way { get; set; }
    public string p_rotation { get; set; }
    public string p_scale { get; set; }
    public string p_banner { get; set; }
    public string user_sign { get; set; }
    public string user_img { get; set; }
    public string user_name { get; set; }
    public string user_industry { get; set; }
    public string p_views { get; set; }
    public string user_contact_num { get; set; }
    public string user_id { get; set; }
    public string industry_name { get; set; }

    /// <summary>
    /// Builds debug text from a fixed format with 32 placeholders, running from p_pic1 to
    /// p_show_way in the same order as the argument list.
    /// </summary>
    public override string ToString()
    {
        // string.Format prints a null argument as an empty string, so an unset p_name shows as
        // "p_name=," and does not throw. p_vr, p_material and every property declared after
        // p_show_way are not part of the output.
        return string.Format("[DetailData: p_pic1={0}, p_pic2={1}, p_pic3={2}, p_name={3}, p_rating={4}, p_downloads={5}, p_comment_no={6}, p_description={7}, author_name={8}, author_portrait={9}, p_create_date={10}, winAddr={11}, winSize={12}, type1={13}, type2={14}, type3={15}, type4={16}, fav_status={17}, iosAddr={18}, iosSize={19}, andAddr={20}, andSize={21}, pid={22}, p_pic={23}, p_comp_category={24}, p_parameter={25}, p_url={26}, comp_sign={27}, p_comments_rating={28}, view_num = {29},p_video={30},p_show_way={31}]", p_pic1, p_pic2, p_pic3, p_name, p_rating, p_downloads, p_comment_no, p_description, author_name, author_portrait, p_create_date, winAddr, winSize, type1, type2, type3, type4, fav_status, iosAddr, iosSize, andAddr, andSize, pid, p_pic, p_comp_category, p_parameter, p_url, comp_sign, p_comments_rating, view_num, p_video, p_show_way);
    }

}
/// <summary>
/// Holds two string values, user_id and user_theme, with no checks on either.
/// </summary>
public class BusinessId
{
    public BusinessId()
    {

    }

    public string user_id { get; set; }
    public string user_theme { get; set; }

    public override string ToString()
    {
        // The text labels user_id as company_id and user_theme as comp_interface_theme, so the
        // printed names differ from the property names. For example, user_id "7" and user_theme
        // "dark" give "[BusinessID: company_id=7; comp_interface_theme: dark]".
        return string.Format("[BusinessID: company_id={0}; comp_interface_theme: {1}]", user_id, user_theme);
    }
}
/// <summary>
/// Holds twelve string values whose names begin with push_, plus target_user. There is no ToString
/// override, so printing an instance gives only its type name.
/// </summary>
public class AndroidPush
{
    public AndroidPush()
    {
    }

    public string push_time { get; set; }

    public string push_title { get; set; }

    public string push_content { get; set; }

    public string push_operator { get; set; }

    public string push_status { get; set; }

    public string push_type { get; set; }

    public string push_target { get; set; }

    public string push_action_id { get; set; }

    public string push_action { get; set; }

    public string push_week { get; set; }

    public string push_comp_sign { get; set; }

    public string target_user { get; set; }
}
/// <summary>
/// Holds fourteen string values and has no ToString override, so printing an instance gives only
/// its type name.
/// </summary>
public class NewsData
{
    public NewsData()
    {
    }

    public string nid { get; set; }

    public string n_title { get; set; }

    public string n_cover { get; set; }

    public string n_content { get; set; }

    public string n_type { get; set; }

    public string n_video { get; set; }

    public string n_vid_cover { get; set; }

    public string n_user_id { get; set; }

    public string n_introduce_time { get; set; }

    public string n_views { get; set; }

    public string cc_name { get; set; }

    public string n_author { get; set; }

    public string n_logo { get; set; }

    public string nl_origin { get; set; }

}
/// <summary>
/// Holds fourteen string values, most of them sharing names with DetailData properties.
/// </summary>
public class productData
{
    public productData()
    {	
    }

    public string pid { get; set; }

    public string p_name { get; set; }

    public string p_pic { get; set; }

    public string comp_name { get; set; }

    public string p_category { get; set; }

    public string view_num { get; set; }

    public string comp_nickname { get; set; }

    public string comp_logo { get; set; }

    public string p_comp_category { get; set; }

    public string user_name { get; set; }

    public string user_img { get; set; }

    public string industry_name { get; set; }

    public string p_views { get; set; }

    public string p_create_date { get; set; }


    public override string ToString()
    {
        // Only the first eight properties, pid through comp_logo, are formatted. p_comp_category,
        // user_name, user_img, industry_name, p_views and p_create_date are not printed.
        return string.Format("[productData: pid={0}, p_name={1}, p_pic={2}, comp_name={3}, p_category = {4}, view_num = {5}, comp_nickname = {6}, comp_logo = {7}",
            pid, p_name, p_pic, comp_name, p_category, view_num, comp_nickname, comp_logo);
    }
}

/// <summary>
/// Holds four string values, each of which is printed by its ToString.
/// </summary>
public class activeBusiness
{
    public activeBusiness()
    {
    }

    public string comp_id { get; set; }

    public string comp_name { get; set; }

    public string comp_logo { get; set; }

    public string comp_sign { get; set; }


    public override string ToString()
    {
        return string.Format("[activeBusiness: comp_id={0}, comp_name={1}, comp_logo={2}, comp_sign={3}",
            comp_id, comp_name, comp_logo, comp_sign);
    }
}

/// <summary>
/// Holds four string values, a subset of the productData properties, and ToString prints all of
/// them.
/// </summary>
public class productsRandom
{
    public productsRandom()
    {
    }

    public string pid { get; set; }

    public string p_name { get; set; }

    public string p_pic { get; set; }

    public string comp_name { get; set; }

    public override string ToString()
    {
        // A null property appears as an empty value, as in "pid=,".
        return string.Format("[productsRandom: pid={0}, p_name={1}, p_pic={2}, comp_name={3}",
            pid, p_name, p_pic, comp_name);
    }
}
