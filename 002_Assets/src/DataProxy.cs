/*
 * 扫描程序的共享数据。unImageInAPPPath：persistentDataPath 中排在照片前的非照片项（相册目录、
 * SearchVersion.txt）的最后序号，照片从它的下一项开始。
 */
using System.Collections.Generic;

public class DataProxy
{
    static DataProxy ins;
    public static DataProxy Ins
    {
        get
        {
            // Built on the first read of Ins; every later read returns that same object, so the
            // fields below are state shared by all callers.
            if (ins == null)
                ins = new DataProxy();
            return ins;
        }
    }

    public bool isFoundTarget = false;
    public int unImageInAPPPath = 1;
    public string shareImagePath = "";
    public string shareFileName = "photo";
    public string shareAlbumName = "Search";
    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    public List<string> imageName = new List<string>();
    public int centerPhotoNum = 0;
}
