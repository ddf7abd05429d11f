/*
 * Runs the scan screen as a small state machine driven by MessageCenter messages. ADDTARGET starts
 * the scan-icon animation; FOUNDTARGET, LOADED and TRACKED show the result panels; LOST returns to
 * the scanning panel; UPDATEVERSION shows the update prompt. DataProxy.Ins.isFoundTarget is shared
 * state that decides whether ADDTARGET and FOUNDTARGET act. The photograph button hides the
 * panels, captures the screen, then loads the saved PNG into shareImage and shows the share view,
 * while isSharing keeps tracking messages from changing panels until OnBack.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;

public class UICommand : MonoBehaviour
{
    #region 变量
    public Canvas[] canvas;
    public GameObject[] ui_Panels;
    public GameObject[] uiView_Panels;
    public GameObject albumButton;
    public RawImage shareImage;
    public Image scanImage;								 					// 扫描图片 
    public TweenPosition TPos;
    /// <summary>
    /// Sprite 0 is the idle scan icon and sprites 1 onward are loading frames; TRACKED treats
    /// sprite 0 as the sign that the animation was reset.
    /// </summary>
    public Sprite[] loadingImages;
    public float loadingSpeeds;					
    public GameObject helpView;                        
    public GameObject quitView;
    public GameObject[] gameObjects;

    // 截图
    bool isScreenShotSave = false;
    bool isScreenShotWithDateTime = false;

    /// <summary>
    /// True from OnPhotograph until OnBack; while it is set, every tracking message only stops the
    /// loading animation.
    /// </summary>
    bool isSharing = false;

    /// <summary>
    /// Starts at 1 so the idle sprite at index 0 is never part of the cycle; it is not reset by
    /// CancelInvoke, so a restarted animation resumes at the last frame.
    /// </summary>
    private int loadingNum = 1;

    #endregion

    #region 生命周期

    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;						// ###### 此处用于设置程序运行时屏幕永不休眠 ( 缺少这行代码，容易出粗 ! )
            
        for (int i = 0; i < canvas.Length; i++)
        {
            canvas[i].worldCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();				// 获取具有MainCamera标签的物体的Camera组件
        }

        // Registered in Awake, before any Start runs.
        MessageCenter.Ins.AddObserver(this, "ADDTARGET");
        MessageCenter.Ins.AddObserver(this, "FOUNDTARGET");
        MessageCenter.Ins.AddObserver(this, "LOADED");
        MessageCenter.Ins.AddObserver(this, "TRACKED");
        MessageCenter.Ins.AddObserver(this, "LOST");
        MessageCenter.Ins.AddObserver(this, "UPDATEVERSION");
    }


    void Start()
    {
    }


    void Update()
    {
        // GetKey is true on every frame the key is held, so these branches fire repeatedly; after
        // the first FOUNDTARGET, the isFoundTarget guard leaves repeats doing nothing but stopping
        // the animation.
        if (Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }
        if (Input.GetKey(KeyCode.Space))
        {
            MessageCenter.Ins.PostMessage(this, "FOUNDTARGET");
        }

    }


    void FixedUpdate()
    {

    }


    void HandleNotification(MSG msg)
    {
        switch (msg.name)
        {
            case "UPDATEVERSION":
                {
                    SetPanels(ui_Panels, 2);
                }
                break;
            case "ADDTARGET":
                {
                    Debug.Log("AddTarget");
                    if (!isSharing && !DataProxy.Ins.isFoundTarget)
                    {
                        // Shows the first frame immediately, then one every loadingSpeeds seconds
                        // until a later message cancels it.
                        InvokeRepeating("Loading", 0, loadingSpeeds);           // 反复调用
                        TPos.enabled = false;
                        scanImage.transform.localPosition = Vector3.zero;
                        // Setting the flag here makes a following FOUNDTARGET skip its panel
                        // switch, so after ADDTARGET the switch is left to LOADED.
                        DataProxy.Ins.isFoundTarget = true;
                        albumButton.SetActive(CheckAlbum());
                    }
                }
                break;
            case "FOUNDTARGET":
                {
                    // Cancels before the guard so the animation stops even when the panels are not
                    // switched.
                    CancelInvoke("Loading");                                    // 停止调用
                    if (!isSharing && !DataProxy.Ins.isFoundTarget)
                    {
                        // The sprite and tween are reset only when a loading frame is still
                        // showing.
                        if (scanImage.sprite != loadingImages[0])
                        {
                            scanImage.sprite = loadingImages[0];
                            TPos.enabled = true;
                        }
                        albumButton.SetActive(CheckAlbum());
                        SetPanels(ui_Panels, 1);
                        SetPanels(uiView_Panels, 0);
                        DataProxy.Ins.isFoundTarget = true;
                    }
                }
                break;
            case "LOADED":
                {
                    CancelInvoke("Loading");
                    if (!isSharing)
                    {
                        SetPanels(ui_Panels, 1);
                        SetPanels(uiView_Panels, 0);
                        scanImage.sprite = loadingImages[0];
                        TPos.enabled = true;
                    }
                }
                break;
            case "TRACKED":
                {
                    CancelInvoke("Loading");
                    // A loading frame still showing means nothing reset the animation, so the
                    // panels stay as they are.
                    if (!isSharing && scanImage.sprite == loadingImages[0])
                    {
                        SetPanels(ui_Panels, 1);
                        SetPanels(uiView_Panels, 0);
                        DataProxy.Ins.isFoundTarget = true;
                    }
                }
                break;
            case "LOST":
                {
                    CancelInvoke("Loading");
                    if (!isSharing)
                    {
                        if (scanImage.sprite != loadingImages[0])
                        {
                            scanImage.sprite = loadingImages[0];
                            TPos.enabled = true;
                        }
                        // Resizes to the idle sprite's native size, undoing the size set by the
                        // last loading frame.
                        scanImage.SetNativeSize();
                        SetPanels(ui_Panels, 0);
                        // Clearing the flag lets the next ADDTARGET or FOUNDTARGET act again.
                        DataProxy.Ins.isFoundTarget = false;
                    }
                }
                break;
        }
    }
    #endregion
    #region 方法
    bool CheckAlbum()
    {
        string[] directoryEntries = Directory.GetFileSystemEntries(Application.persistentDataPath);
        // With unImageInAPPPath 2, three entries give true and two give false.
        if (directoryEntries.Length > DataProxy.Ins.unImageInAPPPath)
            return true;
        return false;
    }
    //## 截图
    IEnumerator SetShareView()
    {
        // ScreenShot sets shareImagePath only when it finishes, so the texture load must wait for
        // it.
        yield return StartCoroutine("ScreenShot");
        yield return new WaitForSeconds(3);
        yield return StartCoroutine(LoadTexture("file://" + DataProxy.Ins.shareImagePath));
    }
    IEnumerator ScreenShot()
    {
        string thistime = System.DateTime.Now.ToString("yyyyMMddHHmmssfff");
        yield return StartCoroutine(ScreenShotBridge.SaveScreenShot(DataProxy.Ins.shareFileName, DataProxy.Ins.shareAlbumName, isScreenShotWithDateTime, thistime, ScreenShotStatus));
        // The path is built from shareFileName alone, not from thistime; with shareFileName "shot"
        // it is persistentDataPath + "/shot.png".
        DataProxy.Ins.shareImagePath = Application.persistentDataPath + "/" + DataProxy.Ins.shareFileName + ".png";
        isScreenShotSave = false;
    }

    IEnumerator LoadTexture(string path)
    {
        WWW www = new WWW(path);
        while (www == null)
        {
            www = new WWW(path);
        }
        yield return www;
        shareImage.texture = www.texture;
        www.Dispose();
        shareImage.enabled = true;
        SetPanels(ui_Panels, 1);
        SetPanels(uiView_Panels, 1);
    }

    //## 截屏信号挡板
    void ScreenShotStatus(bool status)
    {
        isScreenShotSave = status;
    }

    //## 只激活指定序号的面板
    void SetPanels(GameObject[] objects, int value)
    {
        for (int i = 0; i < objects.Length; i++)
        {
            // An index outside the array, such as objects.Length, deactivates every panel.
            if (i == value)
                objects[i].SetActive(true);
            else
                objects[i].SetActive(false);
        }
    }


    #endregion

    #region 外部接口
    //### UI组件键事件

    //相册按键
    public void OnAlbum()
    {
        SetPanels(ui_Panels, 2);
        // Clears the name list without removing the targets from VoidAR, unlike OnDeleteTarget.
        DataProxy.Ins.imageName.Clear();
        Application.LoadLevelAsync(1);
    }

    //拍照按键
    public void OnPhotograph()
    {
        // Passing Length hides all ui panels before the capture starts.
        SetPanels(ui_Panels, ui_Panels.Length);
        StartCoroutine("SetShareView");
        isSharing = true;
    }

    public void OnSinaShare()
    {
        MessageCenter.Ins.PostMessage(this, "SINASHARE");
    }

    public void OnWechatShare()
    {
        MessageCenter.Ins.PostMessage(this, "WECHATSHARE");
    }

    public void OnMomentShare()
    {
        MessageCenter.Ins.PostMessage(this, "MOMENTSHARE");
    }

    public void OnBack()
    {
        isSharing = false;
        shareImage.enabled = false;
        scanImage.sprite = loadingImages[0];
        TPos.enabled = true;
        scanImage.SetNativeSize();                                          //设置图片大小
        SetPanels(ui_Panels, 0);
        SetPanels(uiView_Panels, 0);
    }

    public void OnHelp()
    {
        helpView.SetActive(true);
    }

    public void OnCloseHelp()
    {
        helpView.SetActive(false);
    }


    public void OnQuitGame()
    {

        if(quitView!=null)
             quitView.SetActive(true);
    }

    public void OnQuit(bool state)
    {
        if (state)
        {
            Application.Quit();
        }
        else
        {
            quitView.SetActive(false);
        }
    }

    public void OnDeleteTarget()
    {
        if (DataProxy.Ins.imageName.Count > 0)
        {
            for (int i = 0; i < DataProxy.Ins.imageName.Count; i++)
            {
                VoidAR.GetInstance().removeTarget(DataProxy.Ins.imageName[i]);
            }
            DataProxy.Ins.imageName.Clear();
        }
        // LOST is posted even when no targets were registered, so the screen returns to the
        // scanning panel unless a share is in progress.
        MessageCenter.Ins.PostMessage(this, "LOST");
    }

    public void OnUpdateVersion(bool state)
    {
        if (state)
        {
            Application.OpenURL("http://www.pgyer.com/Search");
        }
        else
        {
            // Declining the update quits the app.
            Application.Quit();
        }
    }
    void Loading()
    {
        // With four sprites the frames run 1, 2, 3, 1, 2 and so on; at least two sprites are
        // needed, or index 1 is out of range.
        scanImage.sprite = loadingImages[loadingNum];
        scanImage.SetNativeSize();
        loadingNum++;
        if (loadingNum >= loadingImages.Length)
        {
            loadingNum = 1;
        }
    }
    #endregion
}
