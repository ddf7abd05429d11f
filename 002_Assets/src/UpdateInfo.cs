/*
 * Plain public-field record pairing an update's version name with its package address.
 */
using UnityEngine;
using UnityEngine.Networking;

public class UpdateInfo
{
    public string ver_name;
    /// <summary>
    /// apk包的更新地址
    /// </summary>
    public string ver_url;
}
