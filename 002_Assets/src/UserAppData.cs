/*
 * Collects device, network and user binding details for a statistics upload; every member except
 * ip is an auto-property.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// 用户数据
/// </summary>
public class UserAppData
{
    public string device_code { get; set; } // 设备硬件唯一码
    public string device_name { get; set; } // 机型
    public string device_type { get; set; } // 设备类型
    public string device_system { get; set; } // 操作系统及版本
    public string network_operators { get; set; } // 运营商
    public string network_type { get; set; } // 网络类型
    /// <summary>
    /// Held as a string rather than a bool, so it travels as JSON text.
    /// </summary>
    public string first_app_start { get; set; } // 是否首次打开
    public string user_id { get; set; }    // 设备绑定的用户id 没有填"0"
    public string comp_id { get; set; }
    /// <summary>
    /// A public field rather than a property; LitJson maps both by name.
    /// </summary>
    public string ip;
}
