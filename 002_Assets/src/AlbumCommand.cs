/*
 * Shows saved photos as an album: Start lists the persistent data folder, skips the leading
 * non-photo entries and adds one grid item per remaining file, loading each texture from disk in
 * its own coroutine. The listed paths stay in directoryEntries so the share buttons can turn
 * DataProxy.Ins.centerPhotoNum into a file path, store it in DataProxy.Ins.shareImagePath and post
 * a share message. ONPHOTOCLICK toggles the share view if one is set, and Back loads scene 0.
 */
using UnityEngine;
using System.Collections;
using System.IO;  // 引用相关命名空间
using System.Collections.Generic;

public class AlbumCommand : MonoBehaviour
{
    #region 变量
    public GameObject uiGrid;
    public UIGrid grid;
    public GameObject photoItem;
    public static List<string> nameArray = new List<string>();
    string[] directoryEntries;
    int photosNumInAlbum;

    GameObject shareViewClone;
    #endregion

    #region 生命周期
    // Use this for initialization
    void Start()
    {
        MessageCenter.Ins.AddObserver(this, "ONPHOTOCLICK");
        GetObjectName();

    }
    void HandleNotification(MSG msg)
    {
        switch (msg.name)
        {
            case "ONPHOTOCLICK":
                {
                    Debug.Log("Click");
                    if (shareViewClone != null)
                        shareViewClone.SetActiveRecursively(!shareViewClone.activeSelf);
                }
                break;
        }
    }
    #endregion
    #region 方法
    void GetObjectName()
    {
        GetObjectNameToArray<string>(Application.persistentDataPath, "xxx");        // 访问到内部路径
    }

    //### 获得指定路径下的内部文件和文件夹名字，并将其写入可变长度数组 ( 自定制方法：推荐在此方法中进行对文件文件夹等的自定制 ! )
    // 值得注意的是，此处将资源文件夹下的文件进行了遍历，并将文件名写入可变数组中。您可以在可变数组中得到这些资源信息，并对其进行相应的自定制操作
    void GetObjectNameToArray<T>(string path, string pattern)
    {
        string fullpath = path;
        try
        {

            directoryEntries = Directory.GetFileSystemEntries(fullpath);
            System.Array.Sort(directoryEntries, System.StringComparer.Ordinal);  // 列表顺序由系统决定，按名称排序后照片在非照片项之后
            photosNumInAlbum = directoryEntries.Length;
            // Entries 0 to unImageInAPPPath are skipped; with unImageInAPPPath 1 and five entries,
            // items are made for indices 2, 3 and 4.
            for (int i = DataProxy.Ins.unImageInAPPPath + 1; i < directoryEntries.Length; i++)
            {
                Debug.Log("der:" + directoryEntries[i]);
                GameObject obj = Instantiate(photoItem, Vector3.zero, Quaternion.identity) as GameObject;
                // Setting the parent keeps the world scale, so the local scale is reset to 1 to
                // keep the prefab's own size.
                obj.transform.parent = uiGrid.transform;
                obj.transform.localScale = new Vector3(1, 1, 1);

                StartCoroutine(LoadTexture(obj.GetComponentInChildren<UITexture>(), directoryEntries[i]));

            }
            grid.enabled = true;
        }
        catch (DirectoryNotFoundException)
        {
            // Only a missing folder is caught here; other IO errors from the listing propagate.
            Debug.Log("The path encapsulated in the " + fullpath + "Directory object does not exist.");
        }
    }
    IEnumerator LoadTexture(UITexture texture, string path)
    {
        path = "file://" + path;
        Debug.Log("path:" + path);
        WWW www = new WWW(path);
        while (www == null)
        {
            www = new WWW(path);
        }
        yield return (www);
        texture.mainTexture = www.texture;
    }
    string StringDisassembly(string str)
    {
        // Returns the last '/' segment, so "/data/files/a.png" gives "a.png".
        string[] arr = str.Split('/');
        Debug.Log("filename:" + arr[arr.Length - 1]);
        string[] arrdis = Application.persistentDataPath.Split('/');
        string change = arrdis[0] + '/' + arrdis[1] + '/' + arrdis[2] + '/' + arrdis[3] + '/' + arr[arr.Length - 2] + '/' + arr[arr.Length - 1];
        return arr[arr.Length - 1];

    }
    #endregion

    #region 外部接口
    public void OnSina()
    {
        Debug.Log("Sina");
        // The +2 offset maps centre index 0 to entry 2, which matches the first grid item only
        // while unImageInAPPPath + 1 is 2; OnWechat and OnMoment use the same mapping.
        DataProxy.Ins.shareImagePath = directoryEntries[DataProxy.Ins.centerPhotoNum + 2];
        MessageCenter.Ins.PostMessage(this, "SINASHARE");
    }
    public void OnWechat()
    {
        Debug.Log("Wechat");
        DataProxy.Ins.shareImagePath = directoryEntries[DataProxy.Ins.centerPhotoNum + 2];
        MessageCenter.Ins.PostMessage(this, "WECHATSHARE");
    }
    public void OnMoment()
    {
        Debug.Log("Moment");
        DataProxy.Ins.shareImagePath = directoryEntries[DataProxy.Ins.centerPhotoNum + 2];
        MessageCenter.Ins.PostMessage(this, "MOMENTSHARE");
    }

    public void OnBack()
    {
        Debug.Log("Back");
        Application.LoadLevelAsync(0);
    }

    #endregion

}
