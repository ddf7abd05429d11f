/*
 * Adds and removes an image marker at runtime, with each config entry pairing a marker image URL
 * with an asset bundle that holds its target object. Add downloads the image and then the bundle
 * for every entry not yet registered with VoidAR, builds Image2ImageTarget records and registers
 * them in one addTargets call; an Add while a load still runs does nothing. Delete removes the
 * first entry's marker. The image URL serves as the marker's key in isMarkerExist, removeTarget
 * and imageUrl.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

class JPGUrl2ImageTargetUrl
{
    public bool isLocalImage;
    public string JpgNameURL;
    public string ImageTargetURL;
}

public class DynamicLoadUI : MonoBehaviour
{
    GameObject addMarker;
    GameObject exit;
    GameObject delMarker;
    //加载中，防止重复添加
    bool isLoading;

    //初始化运行时参数
    List<JPGUrl2ImageTargetUrl> jpgUrl2targetUrl = new List<JPGUrl2ImageTargetUrl>();
    void initConfig()
    {
        JPGUrl2ImageTargetUrl tmp;
        tmp = new JPGUrl2ImageTargetUrl();
        // Both files live under streamingAssets, and the bundle path is fixed to the android
        // subfolder.
        tmp.ImageTargetURL = Application.streamingAssetsPath +"/android/cubeTest.assetbundle";
        tmp.JpgNameURL = Application.streamingAssetsPath +"/1yuan.jpg";
        tmp.isLocalImage = true;
        jpgUrl2targetUrl.Add(tmp);
    }

    // Use this for initialization
    void Start()
    {
        initConfig();
        addMarker = GameObject.Find("addMarker");
        Button button_addMarker = addMarker.GetComponent<Button>();
        button_addMarker.onClick.AddListener(()=>{OnClick(addMarker);});
        delMarker = GameObject.Find("delMarker");
        Button button_delMarker = delMarker.GetComponent<Button>();
        button_delMarker.onClick.AddListener(()=>{OnClick(delMarker);});
        exit = GameObject.Find("Exit");
        Button button_exit = exit.GetComponent<Button>();
        button_exit.onClick.AddListener(()=>{OnClick(exit);});
    }



    void OnGUI()
    {
    }

    public void OnClick(GameObject sender)
    {
        if (sender == addMarker)
        {
            Debug.Log(" add marker");
            StartCoroutine(LoadGameObjects());
        }
        else if (sender == exit)
        {
            Application.LoadLevel("AllDemo");
        }
        else if (sender == delMarker)
        {
            // Reads index 0, so initConfig must have run first; Start does this before any click
            // can arrive.
            if (VoidAR.GetInstance().isMarkerExist(jpgUrl2targetUrl[0].JpgNameURL))
            {
                VoidAR.GetInstance().removeTarget(jpgUrl2targetUrl[0].JpgNameURL);
            }
        }

    }




    // Update is called once per frame
    void Update()
    {

    }

    void OnPreRender()
    {
    }

    void OnPostRender()
    {
    }

    IEnumerator LoadGameObjects()
    {
        if (isLoading)
        {
            yield break;
        }
        isLoading = true;
        List<VoidAR.Image2ImageTarget> image2ImageTargetes = new List<VoidAR.Image2ImageTarget>();
        foreach (JPGUrl2ImageTargetUrl url in jpgUrl2targetUrl)
        {
           // Markers already registered under this image URL are skipped, so an Add after a
           // finished load does nothing for them.
           if (!VoidAR.GetInstance().isMarkerExist(url.JpgNameURL))
            {
                WWW file = new WWW(url.JpgNameURL);
                yield return file;
                // A failed image download skips the entry without fetching its bundle.
                if ( file.error != null)
                {
                    Debug.Log("Can not Load " + url.JpgNameURL);
                }
                else
                {
                    WWW bundle = new WWW(url.ImageTargetURL);
                    yield return bundle;
                    if (bundle.error != null)
                    {
                        Debug.Log("Can not Load " + url.ImageTargetURL);
                    }
                    else
                    {
                        VoidAR.Image2ImageTarget image2ImageTarget = new VoidAR.Image2ImageTarget();
                        image2ImageTarget.imageUrl = url.JpgNameURL;
                        image2ImageTarget.isMarkerLocal = url.isLocalImage;
                        // The bundle's mainAsset must be a GameObject, or the cast throws.
                        image2ImageTarget.ImageTarget = (GameObject)Instantiate(bundle.assetBundle.mainAsset);
                        image2ImageTarget.imagedata = file.bytes;      //用于算法初始化，必须设置
                        image2ImageTargetes.Add(image2ImageTarget);
                        // Unload(false) drops the bundle's own data but keeps the loaded assets,
                        // so the instantiated target stays intact.
                        bundle.assetBundle.Unload(false);
                    }
                }
           }
        }
        // Called even when every entry was skipped or failed, in which case the list is empty.
        VoidAR.GetInstance().addTargets(image2ImageTargetes);
        isLoading = false;
    }
}
