/*
 * Caches pictures as image files in Application.persistentDataPath and keeps an index of them in
 * LocalPicsData.txt. Init must run first: it builds the index path, empties both collections and
 * reloads them from the file. Plain names are kept in LocalPictures. Names containing "http" or
 * ".dat" are kept unchanged as keys in LocalWechatPictures, each mapped to the file name it was
 * saved under. Callers check HasLoadedPicture, load through LoadTextureFromLocal or the
 * LoadLocalFromWWW coroutine, and store textures with SaveToLocal(name, texture), which writes the
 * file at once but records the name only in memory until OnApplicationQuit rewrites the index.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using WTFramework;
using System.Collections;
using Assets.Script.Modules.InformationDetailModule;
using Assets.Script.Core.Helper;
using Debug = Assets.Script.Core.Helper.Debug;

/// <summary>
/// 管理本地图片的加载等
/// 
/// </summary>
public class LoadedPicturesData : WTMonoSingleton<LoadedPicturesData>
{
    /// <summary>
    /// 本地记录所有本地图片的文件名字
    /// </summary>
    private string FileName;
    /// <summary>
    /// 本地的文件名
    /// 如果有，直接读取本地的
    /// </summary>
    public List<string> LocalPictures = new List<string>();
    /// <summary>
    /// 本地微信图片（有的话直接读取 没有需要往服务器请求）
    /// </summary>
    public Dictionary<string, string> LocalWechatPictures = new Dictionary<string, string>();
    /// <summary>
    /// 管理所本地有的图片（）
    /// </summary>
    /// <returns></returns>
    public void Init()
    {
        // FileName is set only here, so ReadFileData and the parameterless SaveToLocal depend on
        // Init having run first.
        FileName = Application.persistentDataPath + @"/" + "LocalPicsData.txt";
        // Clearing before reading makes Init repeatable; reading into non-empty collections would
        // duplicate list entries and make Dictionary.Add throw on keys already present.
        LocalPictures.Clear();
        LocalWechatPictures.Clear();
        ReadFileData();
        Debug.Log("储存本地图片信息的文件地址： " + Application.persistentDataPath + "/" + "LocalPicsData.txt");
    }

    private void ReadFileData()
    {
        // A missing index file, as on first run, leaves both collections empty.
        if (File.Exists(FileName))
        {
            FileStream tryReadFile = new FileStream(FileName, FileMode.Open);
            StreamReader sr = new StreamReader(tryReadFile);
            string str;
            while ((str = sr.ReadLine()) != null)
            {

                // Any line containing "{" is parsed as the JSON map of keyed pictures; every other
                // line, blank ones included, becomes a LocalPictures entry.
                if (str.Contains("{"))
                {
                    //读取到对应的微信图片
                    JsonData data = JsonMapper.ToObject(str);
                    foreach (string key in data.Keys)
                    {
                        // Add throws if the same key appears twice across JSON lines; the
                        // parameterless SaveToLocal writes only one such line.
                        LocalWechatPictures.Add(key, data[key].ToString());
                    }

                }
                else
                {
                    LocalPictures.Add(str);
                }
            }
            if (tryReadFile != null)
            {
                tryReadFile.Close();
            }
            if (sr != null)
            {
                sr.Close();
            }
        }
    }
    /// <summary>
    /// 持久化存储文件
    /// </summary>
    private void SaveToLocal()
    {
        // FileMode.Create truncates the file, so the index is rewritten whole: one line per
        // LocalPictures entry in list order, then one JSON line. For LocalPictures ["a.jpg",
        // "b.png"] and a map {"s/1.dat": "s-1.jpg"} the file holds three lines.
        FileStream file = new FileStream(FileName, FileMode.Create);
        StreamWriter sw = new StreamWriter(file);
        for (int i = 0; i < LocalPictures.Count; i++)
        {
            sw.WriteLine(LocalPictures[i]);
        }
        // The JSON line is written even for an empty map, as "{}", which ReadFileData later parses
        // back into an empty dictionary.
        string str = JsonMapper.ToJson(LocalWechatPictures);
        sw.WriteLine(str);
        //第 n +1行记录了存储的json（Key是服务器加密的字符串 保存的是本地图片的名字）

        sw.Close();
        if (file != null)
        {
            file.Close();
        }
    }
    /// <summary>
    /// 判断本地是否有图片
    /// </summary>
    /// <param name="picName"></param>
    /// <returns></returns>
    public bool HasLoadedPicture(string picName)
    {
        // The name is normalised the same way as when saving, so "abc|5" and "abc?v=2" are looked
        // up as "abc.jpg"; names containing "http" or ".dat" pass through unchanged.
        picName = DealPictureName(picName);

        if (LocalPictures.Contains(picName) && !picName.Contains("http"))
        {
            return true;
        }
        else  if (LocalWechatPictures.ContainsKey(picName))
        {
            // Keys in LocalWechatPictures are the full original strings, since DealPictureName
            // leaves names with "http" or ".dat" untouched.
            Debug.Log("本地有wechat图片数据！！！");
            return true;
        }
        Debug.Log("本地没有图片数据！！！");
        return false;
    }
    /// <summary>
    /// 加载本地图片
    /// 若不存在返回null
    /// </summary>
    /// <param name="picName"></param>
    /// <returns></returns>
    public Texture LoadTextureFromLocal(string picName,int width ,int height)
    {
        //对使用场景文件做分支处理
        if (picName.Contains("http") || picName.Contains(".dat"))
        {
            // Names containing "http" or ".dat" are resolved through the LocalWechatPictures map
            // rather than used directly as file names.
            return LoadWechatTexture(picName, width, height);
        }

        picName = DealPictureName(picName);
        string path = Application.persistentDataPath + @"/" + picName;
        
        Texture2D tex = null;
        if (File.Exists(path))
        {
            byte[] picBytes = File.ReadAllBytes(path);
            // Texture2D.LoadImage resizes the texture to the decoded image, so width and height
            // only set the initial size.
            tex = new Texture2D(width, height);
            tex.LoadImage(picBytes);
            return tex;
        }
        // Only the file on disk decides the result here; LocalPictures is not consulted.
        return null;
    }

    public Texture LoadWechatTexture(string picName, int width, int height)
    {
        // An entry whose saved file name is empty counts as no entry.
        if (LocalWechatPictures.ContainsKey(picName) && !string.IsNullOrEmpty(LocalWechatPictures[picName]))
        {
            string path = Application.persistentDataPath + @"/" + LocalWechatPictures[picName];
            Debug.Log(Application.persistentDataPath + @"/" + LocalWechatPictures[picName] + "    io加载本地微信图片的路径");
            Texture2D tex = null;
            if (File.Exists(path))
            {
                byte[] picBytes = File.ReadAllBytes(path);
                tex = new Texture2D(width, height);
                tex.LoadImage(picBytes);
                Debug.Log("io能够获取本地微信图片: " + picName);
                return tex;
            }
            else
            {
                // Reached when the map has an entry but its file is no longer on disk.
                Debug.Log("io微信图片存在但生成Texture失败:" + picName);
                return null;
            }
        }
        else
        {
            Debug.Log("本地没有这个微信图片：" + picName);
            return null;
        }
    }
    /// <summary>
    /// 通过www加载本地图片
    /// </summary>
    /// <param name="picName"></param>
    /// <param name="obj"></param>
    /// <returns></returns>
    public IEnumerator LoadLocalFromWWW(string picName,GameObject obj,int index,RawImage image1=null)
    {
        picName = DealPictureName(picName);

        string path = "file:///" + Application.persistentDataPath + "/" + picName;
        WWW www = new WWW(path);   
        yield return www;

        // On a load error nothing is assigned and the coroutine just ends, so the target keeps
        // whatever texture it had.
        if (www.isDone && www.error == null)
        {

            //如果是图片，设为Texture
            //需要判断保存的是那种类型

            if (image1 != null)
            {
                // The RawImage target takes priority over obj, and obj takes priority over the
                // index-based slot.
                image1.texture = www.texture;
                RectTransform tran = image1.gameObject.transform.parent.parent.GetComponent<RectTransform>();
                // The panel two levels above the image keeps its width and gets a height that
                // follows the texture's aspect ratio, applied to the width minus 96. Example: a
                // width of 1080 and a 1000x500 texture give (1080 - 96) * 500 / 1000 = 492.
                tran.sizeDelta = new Vector2(tran.sizeDelta.x, (tran.sizeDelta.x - 96) * www.texture.height / www.texture.width);

            }
            else if (obj != null)
            {
                obj.GetComponent<Renderer>().material.SetTexture("_MainTex", www.texture);
                // The loading page under Canvas/VRPanel is hidden only after the texture is on the
                // material.
                GameObject.Find("Canvas/VRPanel/LoadingPage").SetActive(false);
            }
            else if (obj == null)
            {
                // With neither target given, the texture is stored in ContentTextures under the
                // InformationContent entry at position index.
                InformationDetailModuleController.Instance.ContentTextures[InformationDetailModuleController.Instance.InformationContent[index]] = www.texture;
            }

        }
    }
    /// <summary>
    /// 保存图片
    /// </summary>
    public void SaveToLocal(string picName, Texture texture)
    {
        // "http" is checked first, so a name containing both "http" and ".dat" gets a numbered
        // file name rather than a scene name.
        if (picName.Contains("http"))
        {
            SaveWechatPic(picName, texture);
        }
        else if (picName.Contains(".dat"))
        {
            SaveWechatPic(picName, texture, true);
        }
        else
        {
            //当我们不知道图片的类型的加上文件尾缀

            if (!picName.EndsWith(".png") && !picName.EndsWith(".jpg") && !picName.EndsWith(".jpeg"))
            {
                if (picName.Contains("?"))
                {
                    // Only one of "?" or "|" is stripped, with "?" checked first. Example:
                    // "photo?v=3" becomes "photo" and then "photo.jpg".
                    picName = picName.Split('?')[0];
                }
                else if (picName.Contains("|"))
                {
                    picName = picName.Split('|')[0];
                }
                if (!picName.EndsWith(".png") && !picName.EndsWith(".jpg") && !picName.EndsWith(".jpeg"))
                {
                    picName += ".jpg";
                }

            }
            Texture2D tex2d = texture as Texture2D;
            // The bytes are PNG even when the file name ends in ".jpg" or ".jpeg";
            // Texture2D.LoadImage decodes by content, so loading through it still works.
            byte[] pic = tex2d.EncodeToPNG();
            File.WriteAllBytes(Application.persistentDataPath + "/" + picName, pic);
            // Saving the same name again overwrites the file but keeps a single list entry.
            if (!LocalPictures.Contains(picName))
            {
                LocalPictures.Add(picName);
            }

        }


    }

    public void SaveWechatPic(string picName,Texture texture,bool isScene=false)
    {

        // The first save for a key wins; later calls with that key write nothing.
        if (LocalWechatPictures.ContainsKey(picName))
        {
            return;
        }
        //isScene是描述是否是场景 场景需要重新处理文件名
        string savedPicName = string.Empty;
        if (isScene)
        {
            // Example: "a/b.dat" becomes "a-b" and is saved as "a-b.jpg", a file directly in
            // persistentDataPath.
            savedPicName=DealSceneName(picName);
            savedPicName = savedPicName + ".jpg";
        }
        else
        {

            // The new name is one more than the largest numeric stem among saved file names.
            // Example: values "1.jpg", "3.jpg" and "s-1.jpg" give 3, because "s-1" does not parse,
            // so the picture is saved as "4.jpg". An empty map gives "1.jpg". A plain picture
            // already saved under that name pushes the number on, so its file is not overwritten.
            int num = 0;
            //需要重新设定文件名
            foreach (KeyValuePair<string, string> item in LocalWechatPictures)
            {

                int tempnum;
                if (int.TryParse(item.Value.Split('.')[0], out tempnum))
                {
                    if (tempnum > num)
                    {
                        num = tempnum;
                    }
                }
            }

            while (LocalPictures.Contains((num + 1).ToString() + ".jpg"))
            {
                num++;
            }
            savedPicName = (num + 1).ToString() + ".jpg";
        }


        Texture2D tex2d = texture as Texture2D;
        byte[] pic = tex2d.EncodeToPNG();
        File.WriteAllBytes(Application.persistentDataPath + "/" + savedPicName, pic);
        Debug.Log("将图片保存在本地:  " + Application.persistentDataPath + "/" + savedPicName);
        if (!LocalWechatPictures.ContainsKey(picName))
        {
            LocalWechatPictures.Add(picName, savedPicName);
        }
        Debug.Log("将图片记录在LocalWechatPictures:  " + picName + "  ; " + savedPicName);
    }
    private void OnApplicationQuit()
    {
        // This is the only place the index file is written, so entries added during the session
        // reach the file only when Unity signals that the application is quitting.
        SaveToLocal();
    }

    /// <summary>
    /// 图片名字的处理
    /// </summary>
    /// <param name="picName"></param>
    /// <returns></returns>
    private string DealPictureName(string picName)
    {
        // Examples: "abc|5" and "abc?v=2" become "abc.jpg" (only one of "?" or "|" is stripped,
        // "?" first, as SaveToLocal does) and "x.png" is kept, but the extension check is
        // case-sensitive, so "x.PNG" becomes "x.PNG.jpg".
        if (picName.Contains("http") || picName.Contains(".dat"))
            return picName;
        //当我们不知道图片的类型的加上文件尾缀
        if (!picName.EndsWith(".png") && !picName.EndsWith(".jpg") && !picName.EndsWith(".jpeg"))
        {
            if (picName.Contains("?"))
            {
                picName = picName.Split('?')[0];
            }
            else if (picName.Contains("|"))
            {
                picName = picName.Split('|')[0];
            }
            if (!picName.EndsWith(".png") && !picName.EndsWith(".jpg") && !picName.EndsWith(".jpeg"))
            {
                picName += ".jpg";
            }

        }
        return picName;
    }
    /// <summary>
    /// 对使用场景的图片名字做处理
    /// </summary>
    /// <param name="sceneName"></param>
    /// <returns></returns>
    private string DealSceneName(string sceneName)
    {
        if (sceneName.Contains(".dat"))
        {
            // The name is cut at its first dot anywhere, so "x.y/z.dat" becomes "x"; names without
            // ".dat" are returned unchanged.
            sceneName = sceneName.Split('.')[0];
            sceneName=sceneName.Replace('/', '-');  
        }
        return sceneName;
    }
}
