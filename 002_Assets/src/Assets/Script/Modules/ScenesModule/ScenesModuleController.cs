/*
 * Drives a five-tab bottom bar that switches the app between a store, a news list, a SLAM AR view,
 * an image-scan view and a user page, and reports how long the user spends in the SLAM and scan
 * views. Init builds the bar from a prefab and wires each tab's click and double-click to a
 * handler. Each handler makes its tab the only one selected, writes GlobalData.CurrentState, sets
 * screen orientation and calls ShowModule on every module singleton with that module's toggle
 * state, so only the selected module is shown. Entering SLAM or scan starts the timer that Update
 * accumulates; leaving sends the elapsed time through SendTimeLength and resets it. Init must run
 * before Update or any handler, since they all dereference the toggles and UICanvas it assigns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WTFramework;
using UGUIEventModule;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Vuforia;
using LitJson;
using Assets.Script.Core.Helper;
using Debug = Assets.Script.Core.Helper.Debug;

namespace Assets.Script.Modules.ScenesModule
{
    /// <summary>
    /// Update and OnApplicationQuit are Unity messages the engine calls on this component; the rest
    /// is driven by tab clicks and by other modules calling the handlers directly.
    /// </summary>
    public class ScenesModuleController : WTMonoSingleton<Assets.Script.Modules.ScenesModule.ScenesModuleController>
    {

        /// <summary>
        /// Root of the instantiated tab bar; assigned in Init and hidden by Update while the SLAM
        /// or scan view is active.
        /// </summary>
        public GameObject SceneTableBar;
        /// <summary>
        /// Tab GameObjects located by child path in Init; click listeners are attached to these,
        /// and the Toggle components below are read from them.
        /// </summary>
        GameObject Toggle_AssetStore;
        GameObject Toggle_AR;
        GameObject Toggle_scan;
        GameObject Toggle_User;
        GameObject Toggle_News;

        /// <summary>
        /// Toggle components of the tabs; the ...isOn properties below read and write their isOn
        /// state.
        /// </summary>
        Toggle ToggleAssetStore;
        Toggle ToggleAR;
        Toggle Togglescan;
        Toggle ToggleUser;
        Toggle ToggleNews;

        public bool isTakingPhoto = false;

        /// <summary>
        /// Rect of the 2D_UI root, found in Init; Update compares its width and height to tell
        /// landscape from portrait.
        /// </summary>
        public RectTransform UICanvas;
        /// <summary>
        /// Seconds spent in the current SLAM or scan session, accumulated in Update only while
        /// isCountTime is true and reset to 0 after each send.
        /// </summary>
        public float timer = 0.0f;
        /// <summary>
        /// True while a SLAM or scan session is being timed; set on entering those views and
        /// cleared when the time is sent.
        /// </summary>
        public bool isCountTime = false;


        /// <summary>
        /// Setting true selects the store tab and switches all four others off, so a true write
        /// through any of these five properties leaves its own tab as the only one on; setting
        /// false clears only this tab and touches no other.
        /// </summary>
        public bool ToggleAssetStoreisOn
        {
            // Reads the live Toggle state, so it reflects both writes through these properties and
            // any change the Toggle component makes itself.
            get { return ToggleAssetStore.isOn; }
            set
            {
                if (value)
                {
                    ToggleAssetStore.isOn = value;
                    ToggleAR.isOn = !value;
                    Togglescan.isOn = !value;
                    ToggleUser.isOn = !value;
                    ToggleNews.isOn = !value;
                }
                else
                {
                    ToggleAssetStore.isOn = value;
                }
            }
        }
        /// <summary>
        /// Same exclusive rule as ToggleAssetStoreisOn, applied to the field ToggleAR.
        /// </summary>
        public bool ToggleARisOn
        {
            get { return ToggleAR.isOn; }
            set
            {
                if (value)
                {
                    ToggleAssetStore.isOn = !value;
                    ToggleAR.isOn = value;
                    Togglescan.isOn = !value;
                    ToggleUser.isOn = !value;
                    ToggleNews.isOn = !value;
                }
                else
                {
                    ToggleAR.isOn = value;
                }
            }
        }
        /// <summary>
        /// Same exclusive rule, applied to the field Togglescan.
        /// </summary>
        public bool TogglescanisOn
        {
            get { return Togglescan.isOn; }
            set
            {
                if (value)
                {
                    ToggleAssetStore.isOn = !value;
                    ToggleAR.isOn = !value;
                    Togglescan.isOn = value;
                    ToggleUser.isOn = !value;
                    ToggleNews.isOn = !value;
                }
                else
                {
                    Togglescan.isOn = value;
                }
            }
        }
        /// <summary>
        /// Same exclusive rule, applied to the user tab.
        /// </summary>
        public bool ToggleUserisOn
        {
            get { return ToggleUser.isOn; }
            set
            {
                if (value)
                {
                    ToggleAssetStore.isOn = !value;
                    ToggleAR.isOn = !value;
                    Togglescan.isOn = !value;
                    ToggleUser.isOn = value;
                    ToggleNews.isOn = !value;
                }
                else
                {
                    ToggleUser.isOn = value;
                }
            }
        }
        /// <summary>
        /// Same exclusive rule, applied to the news tab.
        /// </summary>
        public bool ToggleNewsisOn
        {
            get { return ToggleNews.isOn; }
            set
            {
                if (value)
                {
                    ToggleAssetStore.isOn = !value;
                    ToggleAR.isOn = !value;
                    Togglescan.isOn = !value;
                    ToggleUser.isOn = !value;
                    ToggleNews.isOn = value;
                }
                else
                {
                    ToggleNews.isOn = value;
                }
            }
        }

        /// <summary>
        /// Builds the tab bar and binds its handlers; it must run once before any tab property,
        /// handler or Update frame, because those dereference the fields set here.
        /// </summary>
        public void Init()
        {
            // GameObject.Find returns null when no 2D_UI object exists, so this line throws in
            // that case.
            UICanvas = GameObject.Find("2D_UI").GetComponent<RectTransform>();
            GameObject tableBarObj = Resources.Load("UI/0_CommonModule/TableBarView") as GameObject;
            // Resources.Load only returns the prefab asset; the instance created here is what gets
            // parented and stored in SceneTableBar.
            tableBarObj = GameObject.Instantiate(tableBarObj);
            tableBarObj.name = "TableBarView";

            // When Layer_2 is missing the bar is still created, but left at the scene root.
            var os = GameObject.Find("2D_UI/Layer_2");
            if (os != null)
            {
                tableBarObj.transform.SetParent(os.transform);
                UITools.FullParent(tableBarObj);
            }

            SceneTableBar = tableBarObj;

            Toggle_AssetStore = SceneTableBar.transform.Find("TableBarViewBG/Toggle_Selected").gameObject;
            Toggle_AR = SceneTableBar.transform.Find("TableBarViewBG/Toggle_scan").gameObject;
            Toggle_scan = SceneTableBar.transform.Find("TableBarViewBG/Toggle_AR").gameObject;
            Toggle_User = SceneTableBar.transform.Find("TableBarViewBG/Toggle_Mine").gameObject;
            Toggle_News = SceneTableBar.transform.Find("TableBarViewBG/Toggle_News").gameObject;

            // The news tab's RedPoint child is hidden at startup.
            Toggle_News.transform.Find("RedPoint").gameObject.SetActive(false);

            ToggleAssetStore = Toggle_AssetStore.GetComponent<Toggle>();
            ToggleAR = Toggle_AR.GetComponent<Toggle>();
            Togglescan = Toggle_scan.GetComponent<Toggle>();
            ToggleUser = Toggle_User.GetComponent<Toggle>();
            ToggleNews = Toggle_News.GetComponent<Toggle>();

            // Click and double-click on a tab go to the same handler, so a double tap runs the
            // navigation logic once more.
            UGUIEventListener.Get(Toggle_AssetStore).onClick = OnAssetStoreClick;
            UGUIEventListener.Get(Toggle_AR).onClick = OnSlamClick;
            UGUIEventListener.Get(Toggle_scan).onClick = OnScanClick;
            UGUIEventListener.Get(Toggle_User).onClick = OnUserModuleClick;
            UGUIEventListener.Get(Toggle_News).onClick = OnNewsClick;

            UGUIEventListener.Get(Toggle_AssetStore).onDoubleClick = OnAssetStoreClick;
            UGUIEventListener.Get(Toggle_AR).onDoubleClick = OnSlamClick;
            UGUIEventListener.Get(Toggle_scan).onDoubleClick = OnScanClick;
            UGUIEventListener.Get(Toggle_User).onDoubleClick = OnUserModuleClick;
            UGUIEventListener.Get(Toggle_News).onDoubleClick = OnNewsClick;

            //默认显示
            ToggleAssetStoreisOn = true;
            // Selects the store tab and records the state without calling GoToAssetStore, so no
            // module's ShowModule is called here.
            GlobalData.CurrentState = "AssetStore";
        }

        /// <summary>
        /// 点击商店模块按钮
        /// </summary>
        /// <param name="go"></param>
        public void OnAssetStoreClick(GameObject go)
        {
            // If the store toggle reads off when the handler runs, the click only selects it and
            // returns; the navigation below runs only when the tab is already on, as after
            // OnBtn_Sure sets it first.
            Debug.Log("场景商店控制");
            if (ToggleAssetStoreisOn == false)
            {
                ToggleAssetStoreisOn = true;
                return;
            }
            ToggleAssetStoreisOn = true;
            // Navigation runs only after the tab is confirmed on, so GoToAssetStore passes true
            // for the store and false for every other module.
            Assets.Script.Modules.ClientStartManager.ClientStartManager.ClearList();
            if (ToggleAssetStoreisOn) GoToAssetStore();
            Debug.Log("OnAssetStoreClick");
        }
        /// <summary>
        /// 点击商店模块按钮操作
        /// </summary>
        public void GoToAssetStore()
        {
            // 保存模型编辑时长
            if(isCountTime)
            {
                // The same elapsed time can be reported twice: as slam when the SLAM scene is
                // loaded and the state is Slam, and as scan whenever VuforiaScene is loaded.
                isCountTime = false;
                if (UnityEngine.SceneManagement.SceneManager.GetSceneByName(GlobalData.SLAMSceneName).isLoaded && GlobalData.CurrentState == "Slam")
                {
                    SendTimeLength(timer, "slam");
                }
                if (UnityEngine.SceneManagement.SceneManager.GetSceneByName("VuforiaScene").isLoaded)
                {
                    SendTimeLength(timer, "scan");
                }
                // The timer is reset only inside this block; time gathered while isCountTime was
                // false stays in timer until the next send or reset.
                timer = 0.0f;
            }
            

            ToggleAssetStoreisOn = true;
            Debug.Log("GoToAssetStore");
            // State is written before ShowModule so the modules see "AssetStore" while they run.
            GlobalData.CurrentState = "AssetStore";
            // 判断是哪个ID
            if (GlobalData.BusinessID == "0")
            {
                // BusinessID "0" picks AssetStoreModuleController; any other value picks
                // AssetStoreModuleControllerBusiness. Both branches lock the screen to portrait.
                WTMonoSingleton<AssetStoreModule.AssetStoreModuleController>.Instance.ShowModule(ToggleAssetStoreisOn);
                Screen.orientation = ScreenOrientation.Portrait;
                Screen.autorotateToLandscapeLeft = false;
                Screen.autorotateToLandscapeRight = false;
                Screen.autorotateToPortrait = true;
                Screen.autorotateToPortraitUpsideDown = false;
            }
            else
            {
                WTMonoSingleton<AssetStoreModule.AssetStoreModuleControllerBusiness>.Instance.ShowModule(ToggleAssetStoreisOn);
                Screen.orientation = ScreenOrientation.Portrait;
                Screen.autorotateToLandscapeLeft = false;
                Screen.autorotateToLandscapeRight = false;
                Screen.autorotateToPortrait = true;
                Screen.autorotateToPortraitUpsideDown = false;
            }
            // Each module gets its own toggle state; after the store tab was made exclusive above,
            // these all receive false.
            WTMonoSingleton<AssetStoreModule.NewsModuleController>.Instance.ShowModule(ToggleNewsisOn);
            WTMonoSingleton<SLamModule.ARKitSLamModuleController>.Instance.ShowModule(ToggleARisOn);
            WTMonoSingleton<ImageTrackinModule.ImageTrackingModuleController>.Instance.ShowModule(TogglescanisOn);
            WTMonoSingleton<UserModule.UserModuleController>.Instance.ShowModule(ToggleUserisOn);
            // Destroys leftover scan augmentations so none remain visible under the store.
            DeleteScanData();

            // The resources icon is hidden only when both this panel and the icon exist.
            if (GameObject.Find("2D_UI/Layer_1/BusinessStorePanel4") && GameObject.Find("2D_UI/Layer_3/Btn_ResourcesIcon/Btn_ResourcesIcon"))
            {
                GameObject.Find("2D_UI/Layer_3/Btn_ResourcesIcon/Btn_ResourcesIcon").SetActive(false);
            }
        }

        /// <summary>
        /// 点击分类模块按钮
        /// </summary>
        /// <param name="go"></param>
        public void OnNewsClick(GameObject go)
        {
            // Same select-then-navigate pattern as OnAssetStoreClick, applied to the news tab.
            Debug.Log("按钮状态" + ToggleNews.isOn);
            if (ToggleNewsisOn == false)
            {
                ToggleNewsisOn = true;
                return;
            }
            ToggleNewsisOn = true;
            Assets.Script.Modules.ClientStartManager.ClientStartManager.ClearList();
            if (ToggleNewsisOn) GoToNews();
            Debug.Log("OnClassificationClick");
        }

        /// <summary>
        /// 点击分类模块按钮操作
        /// </summary>
        public void GoToNews()
        {
            // 保存模型编辑时长
            if (isCountTime)
            {
                // Same time flush as GoToAssetStore; the first two conditions decide whether slam
                // or scan time is sent.
                isCountTime = false;
                if (UnityEngine.SceneManagement.SceneManager.GetSceneByName(GlobalData.SLAMSceneName).isLoaded && GlobalData.CurrentState == "Slam")
                {
                    SendTimeLength(timer, "slam");
                }
                if (UnityEngine.SceneManagement.SceneManager.GetSceneByName("VuforiaScene").isLoaded)
                {
                    SendTimeLength(timer, "scan");
                }
                timer = 0.0f;
            }

            ToggleNewsisOn = true;
            Debug.Log("GoToNews");
            // Unlike the store and user paths, this path leaves screen orientation as it was.
            GlobalData.CurrentState = "News";
            // 判断是哪个ID
            if (GlobalData.BusinessID == "0")
            {
                WTMonoSingleton<AssetStoreModule.AssetStoreModuleController>.Instance.ShowModule(ToggleAssetStoreisOn);
            }
            else
            {
                WTMonoSingleton<AssetStoreModule.AssetStoreModuleControllerBusiness>.Instance.ShowModule(ToggleAssetStoreisOn);
            }
            WTMonoSingleton<AssetStoreModule.NewsModuleController>.Instance.ShowModule(ToggleNewsisOn);
            WTMonoSingleton<SLamModule.ARKitSLamModuleController>.Instance.ShowModule(ToggleARisOn);
            WTMonoSingleton<ImageTrackinModule.ImageTrackingModuleController>.Instance.ShowModule(TogglescanisOn);
            WTMonoSingleton<UserModule.UserModuleController>.Instance.ShowModule(ToggleUserisOn);
            DeleteScanData();
        }



        /// <summary>
        /// 点击Slam模块按钮
        /// </summary>
        /// <param name="go"></param>
        public void OnSlamClick(GameObject go)
        {
            // A first click on an unselected tab only selects it; a click on the already-on tab,
            // or a call such as OnSlamClick(null) from OnScanClick after ToggleARisOn is set true,
            // goes on to switch to SLAM.
            if (ToggleARisOn == false)
            {
                ToggleARisOn = true;
                return;
            }
            ToggleARisOn = true;

            Assets.Script.Modules.ClientStartManager.ClientStartManager.ClearList();
            // The orientation and timing set-up runs only on a transition from another state, so
            // re-entering while already in Slam leaves the running timer alone.
            if (GlobalData.CurrentState != "Slam")
            {
                // Leaving a timed scan session reports it as scan before the SLAM timer starts.
                if (GlobalData.CurrentState == "Scan" && isCountTime)
                {
                    isCountTime = false;
                    SendTimeLength(timer, "scan");
                    timer = 0.0f;
                }
                // Timing starts only if the SLAM scene is already loaded. The screen then opens in
                // LandscapeLeft and may rotate to either landscape or to portrait, but not upside
                // down; otherwise it is locked to portrait.
                if (UnityEngine.SceneManagement.SceneManager.GetSceneByName(GlobalData.SLAMSceneName).isLoaded)
                {
                    isCountTime = true;
                    Screen.orientation = ScreenOrientation.LandscapeLeft;
                    Screen.autorotateToLandscapeLeft = true;
                    Screen.autorotateToLandscapeRight = true;
                    Screen.autorotateToPortrait = true;
                    Screen.autorotateToPortraitUpsideDown = false;
                }
                else
                {
                    Screen.orientation = ScreenOrientation.Portrait;
                    Screen.autorotateToLandscapeLeft = false;
                    Screen.autorotateToLandscapeRight = false;
                    Screen.autorotateToPortrait = true;
                    Screen.autorotateToPortraitUpsideDown = false;
                }
            }

            if (ToggleARisOn)
            {
                GlobalData.CurrentState = "Slam";
                // 判断是哪个ID
                if (GlobalData.BusinessID == "0")
                {
                    WTMonoSingleton<AssetStoreModule.AssetStoreModuleController>.Instance.ShowModule(ToggleAssetStoreisOn);
                }
                else
                {
                    WTMonoSingleton<AssetStoreModule.AssetStoreModuleControllerBusiness>.Instance.ShowModule(ToggleAssetStoreisOn);
                }
                WTMonoSingleton<AssetStoreModule.NewsModuleController>.Instance.ShowModule(ToggleNewsisOn);
                WTMonoSingleton<SLamModule.ARKitSLamModuleController>.Instance.ShowModule(ToggleARisOn);
                WTMonoSingleton<ImageTrackinModule.ImageTrackingModuleController>.Instance.ShowModule(TogglescanisOn);
                WTMonoSingleton<UserModule.UserModuleController>.Instance.ShowModule(ToggleUserisOn);
                // The resource list entry is hidden while SLAM is shown.
                WTMonoSingleton<RescourcesListModule.ResourcesListModuleController>.Instance.ShowEntry(false);

                DeleteScanData();
            }
            Debug.Log("OnSlamClick");

            // When a TopBar exists, the search field's grandparent is moved back under the store's
            // ScrollBanner content.
            if (GameObject.Find("2D_UI/Layer_1/TopBar"))
            {
                WTMonoSingleton<AssetStoreModule.AssetStoreModuleController>.Instance._btnSearchField.transform.parent.parent.SetParent(GameObject.Find("2D_UI/Layer_1/StorePanel/ScrollAll/Viewport/Content/ScrollBanner").transform);
            
            }
        }


        /// <summary>
        /// 点击Scan模块按钮
        /// </summary>
        /// <param name="go"></param>
        public void OnScanClick(GameObject go)
        {
            // Unlike the other handlers there is no select-and-return step: the scan tab is turned
            // on and handling continues on the same click.
            TogglescanisOn = true;
            Assets.Script.Modules.ClientStartManager.ClientStartManager.ClearList();
            if (GlobalData.CurrentState != "Scan")
            {
                // Coming from a timed SLAM session, its time is sent as slam before the scan timer
                // may start.
                if (UnityEngine.SceneManagement.SceneManager.GetSceneByName(GlobalData.SLAMSceneName).isLoaded && GlobalData.CurrentState == "Slam" && isCountTime)
                {
                    isCountTime = false;
                    SendTimeLength(timer, "slam");
                    timer = 0.0f;
                }
                if (UnityEngine.SceneManagement.SceneManager.GetSceneByName("VuforiaScene").isLoaded)
                {
                    // The scan timer starts only when VuforiaScene is loaded.
                    isCountTime = true;
                }
            }

            if (TogglescanisOn)
            {
                // A null ScanPhotoPanel is the sign that the image tracking module has not been
                // initialised, so Init is called first.
                if (WTMonoSingleton<ImageTrackinModule.ImageTrackingModuleController>.Instance.ScanPhotoPanel == null)
                {
                    WTMonoSingleton<ImageTrackinModule.ImageTrackingModuleController>.Instance.Init();
                }
                if (PromptModuleController.Instance.PromptPanel != null)
                {
                    if (PromptModuleController.Instance.PromptPanel.activeInHierarchy)
                    {
                        PromptModuleController.Instance.TurnOffPrompt();
                    }
                }

                // When ChangeScene returns true, the app is first put into the SLAM state;
                // OnSlamClick(null) passes its early-return check because ToggleARisOn was just
                // set true. SlamToScan then re-selects the scan tab and sets the state to Scan.
                if (WTMonoSingleton<SLamModule.ARKitSLamModuleController>.Instance.ChangeScene())
                {
                    if (GlobalData.CurrentState != "Slam")
                    {
                        ToggleARisOn = true;
                        OnSlamClick(null);
                    }
                    ToggleARisOn = true;
                    GlobalData.CurrentState = "Slam";
                    SlamToScan();
                }
                else
                {
                    SlamToScan();
                }
            }
            Debug.Log("OnScanClick");
        }

        /// <summary>
        /// Also used as a SaveScene callback on the SLAM controller: it unsubscribes itself at the
        /// end, so each subscription fires at most once. Removing a handler that is not subscribed
        /// does nothing.
        /// </summary>
        public void SlamToScan()
        {
            // Written before ShowModule so the scan module receives true and the SLAM module
            // false.
            TogglescanisOn = true;
            GlobalData.CurrentState = "Scan";
            Screen.orientation = ScreenOrientation.Portrait;
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = false;


            // 判断是哪个ID
            if (GlobalData.BusinessID == "0")
            {
                WTMonoSingleton<AssetStoreModule.AssetStoreModuleController>.Instance.ShowModule(ToggleAssetStoreisOn);
            }
            else
            {
                WTMonoSingleton<AssetStoreModule.AssetStoreModuleControllerBusiness>.Instance.ShowModule(ToggleAssetStoreisOn);
            }
            WTMonoSingleton<AssetStoreModule.NewsModuleController>.Instance.ShowModule(ToggleNewsisOn);
            WTMonoSingleton<SLamModule.ARKitSLamModuleController>.Instance.ShowModule(ToggleARisOn);
            WTMonoSingleton<ImageTrackinModule.ImageTrackingModuleController>.Instance.ShowModule(TogglescanisOn);
            WTMonoSingleton<UserModule.UserModuleController>.Instance.ShowModule(ToggleUserisOn);

            WTMonoSingleton<RescourcesListModule.ResourcesListModuleController>.Instance.ShowEntry(false);
            // OnSaveTime on the SLAM controller is reset to 0 on each switch to scan.
            WTMonoSingleton<Assets.Script.Modules.SLamModule.ARKitSLamModuleController>.Instance.OnSaveTime = 0;
            WTMonoSingleton<Assets.Script.Modules.SLamModule.ARKitSLamModuleController>.Instance.SaveScene -= SlamToScan;
        }

        /// <summary>
        /// 点击用户模块按钮
        /// </summary>
        /// <param name="go"></param>
        public void OnUserModuleClick(GameObject go)
        {
            // Same select-then-navigate pattern as the store tab, applied to the user tab.
            Debug.Log(ToggleUserisOn + "用户模块状态");
            if (ToggleUserisOn == false)
            {
                ToggleUserisOn = true;
                return; 
            }
            ToggleUserisOn = true;
            // 统计模拟器模块时长
            if (isCountTime)
            {
                // Flushes any running SLAM or scan time before leaving, with the same conditions
                // as GoToAssetStore.
                isCountTime = false;
                if (UnityEngine.SceneManagement.SceneManager.GetSceneByName(GlobalData.SLAMSceneName).isLoaded && GlobalData.CurrentState == "Slam")
                {
                    SendTimeLength(timer, "slam");
                }
                if (UnityEngine.SceneManagement.SceneManager.GetSceneByName("VuforiaScene").isLoaded)
                {
                    SendTimeLength(timer, "scan");
                }
                timer = 0.0f;
            }
            Assets.Script.Modules.ClientStartManager.ClientStartManager.ClearList();
            if (ToggleUserisOn)
            {
                // Both BusinessID branches lock the screen to portrait; they differ only in which
                // store controller is told to hide.
                GlobalData.CurrentState = "UserModule";
                // 判断是哪个ID
                if (GlobalData.BusinessID == "0")
                {
                    WTMonoSingleton<AssetStoreModule.AssetStoreModuleController>.Instance.ShowModule(ToggleAssetStoreisOn);
                    Screen.orientation = ScreenOrientation.Portrait;
                    Screen.autorotateToLandscapeLeft = false;
                    Screen.autorotateToLandscapeRight = false;
                    Screen.autorotateToPortrait = true;
                    Screen.autorotateToPortraitUpsideDown = false;
                }
                else
                {
                    WTMonoSingleton<AssetStoreModule.AssetStoreModuleControllerBusiness>.Instance.ShowModule(ToggleAssetStoreisOn);
                    Screen.orientation = ScreenOrientation.Portrait;
                    Screen.autorotateToLandscapeLeft = false;
                    Screen.autorotateToLandscapeRight = false;
                    Screen.autorotateToPortrait = true;
                    Screen.autorotateToPortraitUpsideDown = false;
                }
                WTMonoSingleton<AssetStoreModule.NewsModuleController>.Instance.ShowModule(ToggleNewsisOn);
                WTMonoSingleton<SLamModule.ARKitSLamModuleController>.Instance.ShowModule(ToggleARisOn);
                WTMonoSingleton<ImageTrackinModule.ImageTrackingModuleController>.Instance.ShowModule(TogglescanisOn);
                WTMonoSingleton<UserModule.UserModuleController>.Instance.ShowModule(ToggleUserisOn);
                WTMonoSingleton<RescourcesListModule.ResourcesListModuleController>.Instance.ShowEntry(false);

                DeleteScanData();
            }
            Debug.Log("OnUserModuleClick");

            // Same search field reparenting as in OnSlamClick, done when a TopBar exists.
            if (GameObject.Find("2D_UI/Layer_1/TopBar"))
            {
                WTMonoSingleton<AssetStoreModule.AssetStoreModuleController>.Instance._btnSearchField.transform.parent.parent.SetParent(GameObject.Find("2D_UI/Layer_1/StorePanel/ScrollAll/Viewport/Content/ScrollBanner").transform);
            }
        }


        /// <summary>
        /// Clears scan results: it destroys each non-null augmentation object, empties the
        /// dictionary and resets the current target and augmentation. A new empty dictionary is
        /// left in place, so later code can add to Augmentations without a null check.
        /// </summary>
        private void DeleteScanData()
        {

            // When ScanPhotoPanel is null, scan mode was never set up and there is nothing to
            // clear.
            if (WTMonoSingleton<ImageTrackinModule.ImageTrackingModuleController>.Instance.ScanPhotoPanel == null)
            {
                return;
            }

            // An open prompt is closed before the augmentations are destroyed.
            if (PromptModuleController.Instance.PromptPanel.activeInHierarchy)
            {
                PromptModuleController.Instance.TurnOffPrompt();
            }


            foreach (var item in WTMonoSingleton<ImageTrackinModule.ImageTrackingModuleController>.Instance.Augmentations)
            {
                if (item.Value != null)
                    Destroy(item.Value);
            }
            WTMonoSingleton<ImageTrackinModule.ImageTrackingModuleController>.Instance.Augmentations.Clear();
            WTMonoSingleton<ImageTrackinModule.ImageTrackingModuleController>.Instance.Augmentations = null;
            WTMonoSingleton<ImageTrackinModule.ImageTrackingModuleController>.Instance.currentTargetName = null;
            WTMonoSingleton<ImageTrackinModule.ImageTrackingModuleController>.Instance.currentAugmentation = null;
            WTMonoSingleton<ImageTrackinModule.ImageTrackingModuleController>.Instance.Augmentations = new Dictionary<string, GameObject>();
        }


        /// <summary>
        /// Not wired up in this class. It removes the two device-requirement notices under Layer_2
        /// if present, then returns to the store.
        /// </summary>
        void OnBtn_Sure(GameObject go)
        {
            if (GameObject.Find("2D_UI/Layer_2/NeediOS11"))
            {
                Destroy(GameObject.Find("2D_UI/Layer_2/NeediOS11"));
            }
            if (GameObject.Find("2D_UI/Layer_2/Neediphone6s"))
            {
                Destroy(GameObject.Find("2D_UI/Layer_2/Neediphone6s"));
            }

            // The tab is set on first so OnAssetStoreClick skips its select-and-return step and
            // navigates to the store.
            ToggleAssetStoreisOn = true;
            OnAssetStoreClick(Toggle_AssetStore);
        }

        /// <summary>
        /// 发送模块时长
        /// </summary>
        /// <param name="timer"></param>
        /// <param name="module"></param>
        public void SendTimeLength(float timer, string module)
        {
            // The cast binds before the division, so the fraction is dropped first; 3725.9 becomes
            // 3725, and 3725 / 3600 = 1.
            int hour = (int)timer / 3600;
            int minute = (int)(timer - (3600 * hour)) / 60;
            int second = (int)(timer - (3600 * hour) - (60 * minute));
            // PadLeft only pads, so 100 or more hours prints three digits.
            string TimeLength = hour.ToString().PadLeft(2, '0') + ":" + minute.ToString().PadLeft(2, '0') + ":" + second.ToString().PadLeft(2, '0');
            // Sessions under one second format as "00:00:00" and are not sent.
            if (TimeLength != "00:00:00")
            {
                Debug.Log("时长(时分秒)：" + "  " + TimeLength + "; " + "模块：" + "  " + module);
                // The four fields are written on the shared network singleton before WriteSend
                // runs, so they must all be written before the coroutine starts.
                WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("company_id", GlobalData.BusinessID);
                WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("time_length", TimeLength);
                WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("user_id", GlobalData.UserId);
                WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("sign", module);
                ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteSend(NetWorkManagerModule.Protocol.RPC_C2G_CountTime));
            }
        }

        /// <summary>
        /// Runs each frame: it adjusts the SLAM resource list and photo panels to orientation and
        /// advances the session timer.
        /// </summary>
        private void Update()
        {
            // In Scan or Slam the tab bar is hidden in both branches; only the resource list
            // position differs.
            if (GlobalData.CurrentState == "Scan" || GlobalData.CurrentState == "Slam")
            {
                // A canvas wider than tall counts as landscape. In that case, or while taking a
                // photo, the list group is moved down from its stored position by 239 units when
                // isIphoneX is set, or by 142 units otherwise.
                if (isTakingPhoto || UICanvas.sizeDelta.x > UICanvas.sizeDelta.y)
                {
                    SceneTableBar.SetActive(false);
                    if (GlobalData.isIphoneX)
                    {
                        WTMonoSingleton<SLamModule.ARKitSLamModuleController>.Instance.ScrollView_ResourceList_Group.GetComponent<RectTransform>().anchoredPosition = WTMonoSingleton<SLamModule.ARKitSLamModuleController>.Instance.ScrollView_ResourceList_Group_Pos - new Vector2(0, 239);
                    }
                    else
                    {
                        WTMonoSingleton<SLamModule.ARKitSLamModuleController>.Instance.ScrollView_ResourceList_Group.GetComponent<RectTransform>().anchoredPosition = WTMonoSingleton<SLamModule.ARKitSLamModuleController>.Instance.ScrollView_ResourceList_Group_Pos - new Vector2(0, 142);
                    }

                }
                else if (UICanvas.sizeDelta.x < UICanvas.sizeDelta.y || !isTakingPhoto)
                {
                    // Otherwise the list group is put back at its stored position.
                    SceneTableBar.SetActive(false);
                    if (GlobalData.isIphoneX)
                    {
                        WTMonoSingleton<SLamModule.ARKitSLamModuleController>.Instance.ScrollView_ResourceList_Group.GetComponent<RectTransform>().anchoredPosition = WTMonoSingleton<SLamModule.ARKitSLamModuleController>.Instance.ScrollView_ResourceList_Group_Pos;
                    }
                    else
                    {
                        WTMonoSingleton<SLamModule.ARKitSLamModuleController>.Instance.ScrollView_ResourceList_Group.GetComponent<RectTransform>().anchoredPosition = WTMonoSingleton<SLamModule.ARKitSLamModuleController>.Instance.ScrollView_ResourceList_Group_Pos;
                    }

                }

            }
            // Resizes the SLAM photo result only while a photo is being taken and the panel is
            // active.
            if (isTakingPhoto && WTMonoSingleton<SLamModule.ARKitSLamModuleController>.Instance.ShowPhotoResult != null && WTMonoSingleton<SLamModule.ARKitSLamModuleController>.Instance.ShowPhotoResult.activeSelf == true)
            {
                // When the device orientation differs from ScreenState, the panel keeps the aspect
                // ratio of the other orientation. Turned to landscape, it fits the canvas height:
                // a 2436x1125 canvas gives a width of 1125*1125/2436, about 519.6, and a height of
                // 1125.
                if (Input.deviceOrientation != WTMonoSingleton<SLamModule.ARKitSLamModuleController>.Instance.ScreenState)
                {
                    if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight)
                    {
                        RectTransform rect = WTMonoSingleton<SLamModule.ARKitSLamModuleController>.Instance.ShowPhotoResult.GetComponent<RectTransform>();
                        rect.sizeDelta = new Vector2(UICanvas.sizeDelta.y * UICanvas.sizeDelta.y / UICanvas.sizeDelta.x, UICanvas.sizeDelta.y);
                    }
                    else if (Input.deviceOrientation == DeviceOrientation.Portrait)
                    {
                        RectTransform rect = WTMonoSingleton<SLamModule.ARKitSLamModuleController>.Instance.ShowPhotoResult.GetComponent<RectTransform>();
                        // In portrait it fits the canvas width: a 750x1334 canvas gives a width of
                        // 750 and a height of 750*750/1334, about 421.7.
                        rect.sizeDelta = new Vector2(UICanvas.sizeDelta.x, UICanvas.sizeDelta.x * UICanvas.sizeDelta.x / UICanvas.sizeDelta.y);
                    }
                }
                else
                {
                    RectTransform rect = WTMonoSingleton<SLamModule.ARKitSLamModuleController>.Instance.ShowPhotoResult.GetComponent<RectTransform>();
                    // Matching orientation: the panel fills the whole canvas.
                    rect.sizeDelta = new Vector2(UICanvas.sizeDelta.x, UICanvas.sizeDelta.y);

                }

            }
            // For the image tracking photo result, only the matching-orientation case changes the
            // size; it fills the canvas.
            if (isTakingPhoto && WTMonoSingleton<ImageTrackinModule.ImageTrackingModuleController>.Instance.ShowPhotoResult != null && WTMonoSingleton<ImageTrackinModule.ImageTrackingModuleController>.Instance.ShowPhotoResult.activeSelf == true)
            {
                if(Input.deviceOrientation != WTMonoSingleton<ImageTrackinModule.ImageTrackingModuleController>.Instance.ScreenState)
                {
                    if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight)
                    {
                        RectTransform rect = WTMonoSingleton<ImageTrackinModule.ImageTrackingModuleController>.Instance.ShowPhotoResult.GetComponent<RectTransform>();
                    }
                    else if (Input.deviceOrientation == DeviceOrientation.Portrait)
                    {
                        RectTransform rect = WTMonoSingleton<ImageTrackinModule.ImageTrackingModuleController>.Instance.ShowPhotoResult.GetComponent<RectTransform>();
                    }
                }
                else
                {
                    RectTransform rect = WTMonoSingleton<ImageTrackinModule.ImageTrackingModuleController>.Instance.ShowPhotoResult.GetComponent<RectTransform>();
                    rect.sizeDelta = new Vector2(UICanvas.sizeDelta.x, UICanvas.sizeDelta.y);

                }
                
            }
            // Time.deltaTime is the last frame's duration in seconds, so timer counts real play
            // time only while a session is being timed.
            if (isCountTime)
            {
                timer += Time.deltaTime;
            }
        }

        /// <summary>
        /// Sends any running session once on quit, labelled by the current state; time gathered in
        /// any other state is dropped.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (isCountTime)
            {
                if (GlobalData.CurrentState == "Slam") SendTimeLength(timer, "slam");
                else if (GlobalData.CurrentState == "Scan") SendTimeLength(timer, "scan");
                isCountTime = false;
                timer = 0.0f;
            }
        }

    }
}
