/*
 * Checks for a newer version. On first launch it only writes currentVersion to SearchVersion.txt
 * in persistent storage; on later launches it downloads the text at newVersionPath and posts
 * UPDATEVERSION when the download succeeds and its text differs from currentVersion.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

public class VersionDetection : MonoBehaviour {

    public string currentVersion;
    public string newVersionPath;
    string newVersion;
    ArrayList infoall = null;
    #region 生命周期
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        CreateFile(Application.persistentDataPath, "SearchVersion.txt", currentVersion);
    }
    #endregion
    #region 方法
    void CreateFile(string path, string name, string info)
    {
        FileInfo fi = new FileInfo(path + "//" + name);
        // Only the file's existence matters here; its contents are never read back.
        if (!fi.Exists)//如果不存在就创建该文件
        {
            StreamWriter sw = fi.CreateText();
            sw.WriteLine(info);
            sw.Close();
            sw.Dispose();
        }
        else
            StartCoroutine(VersionComparison());
    }

    IEnumerator VersionComparison()
    {
        yield return StartCoroutine(LoadVersionTxt(newVersionPath));

        // A plain string comparison, so any extra character in the downloaded text, such as a
        // trailing newline, counts as a different version.
        if (newVersion != null && currentVersion != newVersion)
        {
            MessageCenter.Ins.PostMessage(this, "UPDATEVERSION");
        }
    }


    IEnumerator LoadVersionTxt(string path)
    {
        WWW www = new WWW(path);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
            newVersion = www.text;
    }
    #endregion


}
