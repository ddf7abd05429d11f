/*
 * Pairs a pid with a click count, both held as strings, for an upload.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// 上传注视3D模型点击次数
/// </summary>
public class MoudleOnClickCount
{
    public string pid;
    public string count;

    public MoudleOnClickCount(string _pid,string _count)
    {
        pid = _pid;
        count = _count;
    }
}
