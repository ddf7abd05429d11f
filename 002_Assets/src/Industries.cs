/*
 * Holds one industry's id, name, icon and list as strings.
 */
using UnityEngine;

public class Industries
{
    public string industry_id;
    public string industry_name;
    public string industry_icon;
    public string industry_list;
}
