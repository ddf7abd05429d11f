/*
 * Runs the SLAM (ARKit) placement screen. Init builds the main panel from Resources prefabs, finds
 * its child controls by path and wires their click handlers. From there the user loads the AR
 * scene from the camera-waiting panel, places downloaded models from a bottom resource list, and
 * moves, scales or rotates them through ModelController. Saving turns the ScenesRoot children into
 * a JSON string, takes a square screenshot and posts both to the server. The save, share and photo
 * paths all reuse the tex, byt, imageUrl and shareID fields, so each capture or save overwrites
 * what the previous one left. Opened panels are added to ClientStartManager.panelListAnd and
 * removed on close, and per-product placement counts are sent every 60 seconds.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using WTFramework;
using DG.Tweening;
using LitJson;
using DG.Tweening.Core;
using DG.Tweening.Core.Surrogates;
using WTDebug = Assets.Script.Core.Helper.Debug;
using UnityEngine.Networking;
using Assets.Script.Modules.ScenesModule;
using Assets.Script.Modules.RescourcesListModule;
using Assets.Script.Modules.UserModule;
namespace Assets.Script.Modules.SLamModule
{
    /// <summary>
    /// Singleton MonoBehaviour that other modules reach through Instance. ShowModule calls Init the
    /// first time, and every GameObject field below stays null until then.
    /// </summary>
    public class ARKitSLamModuleController : WTMonoSingleton<ARKitSLamModuleController>
    {
        #region  通用方法
        /// <summary>
        /// SLAM公共定时发点击事件
        /// </summary>
        public List<MoudleOnClickCount> SlamLoadModuleCountList = new List<MoudleOnClickCount>();
        /// <summary>
        /// SLAM点击左侧栏计数
        /// </summary>
        public void SendLoadMoudleCount()
        {
            // Runs every 60 s once Init has called InvokeRepeating. Each product id counted by
            // OnInitModel becomes one MoudleOnClickCount of (id, count as string). For example
            // {"12": 3} becomes one entry ("12", "3").
            foreach (KeyValuePair<string, int> dic in SlamLoadModuleCount)
            {
                MoudleOnClickCount moduleOnClickCount = new MoudleOnClickCount(dic.Key, dic.Value.ToString());
                SlamLoadModuleCountList.Add(moduleOnClickCount);
            }
            // Clearing the static dictionary before sending means each report carries only the
            // placements made since the previous report. Counts from a send that fails are not
            // kept.
            SlamLoadModuleCount.Clear();//先清除 保证第二次是ProductLoadCount计数的产品
            // The JSON is built before the emptiness check. With nothing counted it is just an
            // empty array and is dropped without any request.
            string jsonstring = JsonMapper.ToJson(SlamLoadModuleCountList);
            if (SlamLoadModuleCountList.Count > 0)
            {
                SlamLoadModuleCountList.Clear();//再清除 SlamLoadModuleCountList表的数据
                WTDebug.Log("发送点击图标次数数据" + jsonstring);
                // WriteData stages the payload under the count_json key, and WriteSend posts it to
                // RPC_C2G_SlamCount. The callback only casts its argument and reads nothing from
                // it.
                WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("count_json", jsonstring);
                ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteSend(NetWorkManagerModule.Protocol.RPC_C2G_SlamCount),
               (_obj) =>
               {
                   WWW _info = _obj as WWW;
               });
            }
        }
        #endregion

        #region SLAM主界面变量

        /// <summary>
        /// AddARKitScene sets this to true each time it loads the AR scene.
        /// </summary>
        public bool isShowWait = true;
        /// <summary>
        /// Tracks whether the resource list is slid into view. HideOnResourceList writes it, and
        /// OnResourceListShow flips it before starting that coroutine.
        /// </summary>
        public bool ResourceList_isShow = true;

        /// <summary>
        /// While either WaitScene or SaveScene is non-null, the save panel hides its share button
        /// and shows cancel. Both delegates are invoked after a successful save and when leaving
        /// the save panel.
        /// </summary>
        public MySceneLoadHandler WaitScene;//场景加载完成后触发的委托
        public MySceneLoadHandler SaveScene;

        public GameObject MainPanel;
        public GameObject Camerawaiting;
        public GameObject CamerawaitingBtn_Open;
        public GameObject CamerawaitingBtn_Back;
        public GameObject CamerawaitingLoading;
        public GameObject ScenesLoading;
        public GameObject ScenesDiscern;
        /// <summary>
        /// Time.time captured when the user confirms a save in OnSavePanelSave.
        /// </summary>
        public float OnSaveTime;//保存时间
        /// <summary>
        /// True between AddARKitScene and RemoveARKitScene; Init resets it to false.
        /// </summary>
        public bool IsInitARKitScene;
        public bool IsSavaAndShare;//SLAM保存还是保存分享
        public GameObject MoreGroup;//更多组
        public GameObject More_TakePhoto;//拍照
        public GameObject MoreGroup_Save;//保存
        public GameObject MoreGroup_ReSet;//重置
        public GameObject MoreGroup_Cancel;//取消
        public GameObject MoreGroup_More;//更多
        public GameObject ScrollView_ResourceList;//CG列表系列物体
        public GameObject ScrollView_ResourceList_Point;//CG列表系列物体
        public GameObject ScrollView_ResourceList_Group;//CG列表系列物体
        public GameObject ResourceList_Btn;//" CG列表开启按钮
        /// <summary>
        /// Anchored position of the list group after Init has moved it up by half its own height.
        /// </summary>
        public Vector2 ScrollView_ResourceList_Group_Pos;//CG列表开启按钮初始位置
        public GameObject ResourceList_Root;//CG列表根目录
        public GameObject Btn_Confirm;//确认按钮
        public GameObject Btn_Delete;//删除按钮
        public GameObject ResourceListAdd;//添加按钮
        /// <summary>
        /// Shared capture texture. SaveScreenShot, Photo and OnTakeCoverPanel_OK each replace it,
        /// so the latest capture wins.
        /// </summary>
        private Texture2D tex;//保存的照片
        /// <summary>
        /// Encoded bytes of the current capture: JPG from SaveScreenShot or the cover photo, PNG
        /// from Photo. UploadPNG posts whatever is here as scene_img.
        /// </summary>
        private byte[] byt;
        /// <summary>
        /// File path of the last photo written by Photo. Gallery saving and photo sharing read it,
        /// and ShareBack clears it.
        /// </summary>
        private string imageUrl;
        /// <summary>
        /// JSON text of the placed models, built by ExportJson. UploadPNG posts it as scene_file,
        /// so ExportJson must have run before any upload or this is still null.
        /// </summary>
        private StringBuilder sb;
        /// <summary>
        /// Snapshot of the ScenesRoot children taken by CreatSceneJson. Being static, it is shared
        /// by all instances and keeps the last snapshot between saves.
        /// </summary>
        private static List<GameObject> sons = new List<GameObject>();
        /// <summary>
        /// scene_id of the first element of the save response. OnShareSceneClick passes it to the
        /// share controller.
        /// </summary>
        private string shareID;
        /// <summary>
        /// scene_img of the same save response, set only by OnSavePanelShare.
        /// </summary>
        public string shareImg;
        public GameObject SavePanelItem; //保存面板
        public GameObject SavePanelInputField;//保存面板-输入框
        public GameObject SavePanelInputField_Icon;//保存面板-输入框-图标
        public GameObject SavePanelBtn_Share;//保存面板-分享
        public GameObject SavePanelBtn_Cancel;//保存面板-取消
        public GameObject SavePanelBtn_Save;//保存面板-
        public GameObject SavePanelBtnMode;//保存面板-封面
        public GameObject NameRepeatText;//保存面板-名字重复文字


        public GameObject ShareListPanel; //-分享列表面板
        public GameObject TakeCoverPanel;//-拍摄封面图面板
        public GameObject TakeCoverPanel_Return;//拍照封面-返回
        public GameObject TakeCoverPanel_Takephoto;//拍照封面-拍照
        public GameObject TakeCoverPanel_TakePhotoReturnRoot;//拍照和返回组节点
        public GameObject TakeCoverPanel_OK;//拍照封面-Yes
        public GameObject TakeCoverPanel_RePhoto;//拍照封面-重拍
        public GameObject TakeCoverPanel_TakePhotoComfirm;//拍照封面-Yes和重拍


        public GameObject TakePhotoPanel; //-拍照面板
        public GameObject TakePhotoPanelShare;//拍照面板-分享
        public GameObject TakePhotoPanelTakephoto;//拍照面板-拍照
        public GameObject ShowPhotoResult;
        public GameObject ShowPhotoResultBG;//底图
        /// <summary>
        /// Device orientation recorded by Photo right after a capture.
        /// </summary>
        public DeviceOrientation ScreenState;//手机方向状态
        public GameObject Inco;


        public GameObject ResetPanelItem;//清除场景面板
        public GameObject ResetPanelConfirm;//清除面板-Yes
        public GameObject ResetPanelCancel;//清除面板-No
        /// <summary>
        /// Original size per product id. OnInitModel reads it through the indexer, so every id the
        /// resource list can place needs an entry here or the lookup throws KeyNotFoundException.
        /// </summary>
        public Dictionary<string, SizeAngleControl> originalSizeAngle = new Dictionary<string, SizeAngleControl>();
        public GameObject Operation;//模型操作面板
        public GameObject Operation_Point;
        public GameObject Btn_position;//操作Btn
        public GameObject Btn_scale;//操作Btn
        public GameObject Btn_rotation;//操作Btn
        public GameObject Operation_checkmark;//操作Btn-选中项
        public GameObject Lable_scale;//比例
        public GameObject Lable_rotation;//角度
        public GameObject Gesture;//手势文字
        public GameObject Scaling;//缩放
        public GameObject PMSB_hand;//SLAM启动页手势动画
        /// <summary>
        /// Number of ScenesRoot children at the last CreatSceneJson call.
        /// </summary>
        private int count;//记录场景下的子物体
        /// <summary>
        /// Result of CheckOrientation ("left", "right" or "vertical") at the last cover shot.
        /// OnTakeCoverPanel_OK rotates the cover thumbnail by it.
        /// </summary>
        public string orientation = null;//拍照前横竖屏

        #endregion
        /// <summary>
        /// Width of the 2D_UI rect, measured once in Init. The iPad branch of OnSavePanelMode uses
        /// it as a height.
        /// </summary>
        private float verticalWidth;//竖屏时候的宽度
        #region 游戏主循环
        public void Init()
        {
            // Read only once, so it reflects the screen orientation at the first ShowModule call.
            verticalWidth = GameObject.Find("2D_UI").GetComponent<RectTransform>().rect.width;
            // Starts the 60-second report timer. Init only runs while MainPanel is null, so the
            // timer is registered once.
            InvokeRepeating("SendLoadMoudleCount", 60, 60);
            IsInitARKitScene = false;
            GameObject _MainPanel = Resources.Load("UI/2_SLamModule/Main/MainPanel") as GameObject;
            _MainPanel = GameObject.Instantiate(_MainPanel) as GameObject;
            _MainPanel.name = "MainPanel";
            // The panel is parented under 2D_UI/Layer_1 and stretched to fill it when that node
            // exists; otherwise it stays at the scene root.
            GameObject _Layer_1 = GameObject.Find("2D_UI/Layer_1");
            if (_Layer_1 != null)
            {
                _MainPanel.transform.SetParent(_Layer_1.transform);
                UITools.FullParent(_MainPanel);
            }
            // The panel starts hidden; ShowModule activates it.
            _MainPanel.SetActive(false);
            MainPanel = _MainPanel;

            // Each Find(...).gameObject below throws NullReferenceException if the prefab lacks
            // that path, because Transform.Find returns null for a missing child.
            ScenesLoading = MainPanel.transform.Find("Scenesloading").gameObject;
            ScenesDiscern = MainPanel.transform.Find("Scenesdiscern").gameObject;
            ScenesDiscern.SetActive(false);
            ScenesLoading.SetActive(false);

            #region 进入摄像头面板
            // The camera-waiting panel is shown first. Its Open button loads the AR scene and its
            // Back button leaves the module.
            GameObject _Camerawaiting = Resources.Load("UI/2_SLamModule/Camerawaiting") as GameObject;
            _Camerawaiting = GameObject.Instantiate(_Camerawaiting) as GameObject;
            _Camerawaiting.name = "Camerawaiting";
            _Camerawaiting.transform.SetParent(MainPanel.transform);
            UITools.FullParent(_Camerawaiting);
            UITools.FullParent(_Camerawaiting.transform.Find("SlamGuide").gameObject);
            Camerawaiting = _Camerawaiting;
            Camerawaiting.SetActive(true);
            CamerawaitingBtn_Open = Camerawaiting.transform.Find("Btn_Open").gameObject;
            CamerawaitingBtn_Back = Camerawaiting.transform.Find("TopBar/TopBar/Btn_Back").gameObject;
            UGUIEventModule.UGUIEventListener.Get(CamerawaitingBtn_Open).onClick = OnCamerawaitingOpen;
            UGUIEventModule.UGUIEventListener.Get(CamerawaitingBtn_Back).onClick = OnCameraWaitingBack;
            CamerawaitingLoading = Camerawaiting.transform.Find("Loading").gameObject;
            CamerawaitingLoading.SetActive(false);
            #endregion
            #region Slam更多组
            MoreGroup = MainPanel.transform.Find("MoreGroup").gameObject;
            More_TakePhoto = MainPanel.transform.Find("MoreGroup/Btn_TakePhoto").gameObject;
            MoreGroup_Save = MainPanel.transform.Find("MoreGroup/Btn_Save").gameObject;
            MoreGroup_ReSet = MainPanel.transform.Find("MoreGroup/Btn_Reset").gameObject;
            MoreGroup_Cancel = MainPanel.transform.Find("MoreGroup/Btn_Cancel").gameObject;
            MoreGroup_More = MainPanel.transform.Find("Btn_More").gameObject;
            MoreGroup.SetActive(false);
            ScrollView_ResourceList = MainPanel.transform.Find("ScrollView_ResourceList_Group/ScrollView_ResourceList").gameObject;
            ScrollView_ResourceList_Point = MainPanel.transform.Find("ScrollView_ResourceList_Group/ScrollView_ResourceList_Point").gameObject;
            ScrollView_ResourceList_Group = MainPanel.transform.Find("ScrollView_ResourceList_Group").gameObject;
            ResourceList_Btn = MainPanel.transform.Find("ScrollView_ResourceList_Group/ScrollView_ResourceList/Button").gameObject;
            // Lifts the list group by half its own height and records that as its resting
            // position. For example, a sizeDelta.y of 240 gives an anchored y of 120.
            ScrollView_ResourceList_Group.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, ScrollView_ResourceList_Group.GetComponent<RectTransform>().sizeDelta.y / 2);
            ScrollView_ResourceList_Group_Pos = ScrollView_ResourceList_Group.GetComponent<RectTransform>().anchoredPosition;
            ResourceList_Root = MainPanel.transform.Find("ScrollView_ResourceList_Group/ScrollView_ResourceList/Viewport/Content").gameObject;
            ResourceListAdd = MainPanel.transform.Find("ScrollView_ResourceList_Group/ScrollView_ResourceList/Viewport/Content/Btn_Add").gameObject;
            Btn_Confirm = MainPanel.transform.Find("ScrollView_ResourceList_Group/ScrollView_ResourceList/Operation/Btn_Confirm").gameObject;
            Btn_Delete = MainPanel.transform.Find("ScrollView_ResourceList_Group/ScrollView_ResourceList/Operation/Btn_Delete").gameObject;

            UGUIEventModule.UGUIEventListener.Get(MoreGroup_More).onClick = OnMoreGroupShow;
            UGUIEventModule.UGUIEventListener.Get(MoreGroup_Cancel).onClick = OnMoreGroupHide;
            UGUIEventModule.UGUIEventListener.Get(MoreGroup_ReSet).onClick = OnSceneClear;
            UGUIEventModule.UGUIEventListener.Get(MoreGroup_Save).onClick = SaveAndShare;
            UGUIEventModule.UGUIEventListener.Get(More_TakePhoto).onClick = OnTakePhoto;
            UGUIEventModule.UGUIEventListener.Get(ResourceList_Btn).onClick = OnResourceListShow;
            UGUIEventModule.UGUIEventListener.Get(Btn_Confirm).onClick = OnConfirm;
            UGUIEventModule.UGUIEventListener.Get(Btn_Delete).onClick = OnDelete;
            // The list starts in its shown state.
            ResourceList_isShow = true;
            Lable_scale = MainPanel.transform.Find("ScrollView_ResourceList_Group/ScrollView_ResourceList/Operation/Lable_scale").gameObject;
            Gesture = MainPanel.transform.Find("ScrollView_ResourceList_Group/ScrollView_ResourceList/Operation/Gesture").gameObject;
            Gesture.SetActive(false);
            Scaling = MainPanel.transform.Find("ScrollView_ResourceList_Group/ScrollView_ResourceList/Operation/Scaling_").gameObject;
            Scaling.SetActive(false);
            Lable_rotation = MainPanel.transform.Find("ScrollView_ResourceList_Group/ScrollView_ResourceList/Operation/Lable_rotation").gameObject;
            Lable_scale.SetActive(false);
            Lable_rotation.SetActive(false);
            Btn_position = MainPanel.transform.Find("ScrollView_ResourceList_Group/ScrollView_ResourceList/Operation/Btn_position").gameObject;
            Btn_scale = MainPanel.transform.Find("ScrollView_ResourceList_Group/ScrollView_ResourceList/Operation/Btn_scale").gameObject;
            Btn_rotation = MainPanel.transform.Find("ScrollView_ResourceList_Group/ScrollView_ResourceList/Operation/Btn_rotation").gameObject;
            Operation = MainPanel.transform.Find("ScrollView_ResourceList_Group/ScrollView_ResourceList/Operation").gameObject;
            Operation_Point = MainPanel.transform.Find("ScrollView_ResourceList_Group/ScrollView_ResourceList/Operation_Point").gameObject;
            // The move/scale/rotate panel stays hidden until something enables it.
            Operation.SetActive(false);
            Operation_checkmark = MainPanel.transform.Find("ScrollView_ResourceList_Group/ScrollView_ResourceList/Operation/Operation_checkmark").gameObject;
            // All three operation buttons share one handler, which tells them apart by GameObject
            // name.
            UGUIEventModule.UGUIEventListener.Get(Btn_position).onClick = OnOperation;
            UGUIEventModule.UGUIEventListener.Get(Btn_scale).onClick = OnOperation;
            UGUIEventModule.UGUIEventListener.Get(Btn_rotation).onClick = OnOperation;
            UGUIEventModule.UGUIEventListener.Get(ResourceListAdd).onClick = OnResourceListAdd;
            PMSB_hand = MainPanel.transform.Find("PMSB_hand").gameObject;
            PMSB_hand.SetActive(false);
            #endregion
        }
        /// <summary>
        /// Switches ModelController to exactly one of move, scale or rotate, based on the clicked
        /// button's name, and slides the checkmark onto that button over 0.5 s. Any other name does
        /// nothing. The scale and rotation cases read ModelController.Instance.activeObj, so a
        /// model must be selected before those buttons are used.
        /// </summary>
        public void OnOperation(GameObject go)
        {
            switch (go.name)
            {
                case "Btn_position":
                    ModelController.Instance.isMove = true;
                    ModelController.Instance.isScale = false;
                    ModelController.Instance.isRotate = false;
                    Tweener checkmarkTween = Operation_checkmark.transform.DOMove(Btn_position.transform.position, 0.5f);
                    checkmarkTween.SetEase(Ease.InOutQuad);
                    Lable_scale.SetActive(false);
                    Lable_rotation.SetActive(false);
                    break;
                case "Btn_scale":
                    ModelController.Instance.isMove = false;
                    ModelController.Instance.isScale = true;
                    ModelController.Instance.isRotate = false;
                    checkmarkTween = Operation_checkmark.transform.DOMove(Btn_scale.transform.position, 0.5f);
                    checkmarkTween.SetEase(Ease.InOutQuad);
                    Lable_scale.SetActive(true);
                    Lable_rotation.SetActive(false);
                    StartCoroutine(ShowGestureScale());
                    // Shows the x scale as a rounded-up percentage: a localScale.x of 0.853 gives
                    // 85.3, shown as 86%.
                    Lable_scale.gameObject.GetComponent<Text>().text = Mathf.CeilToInt(ModelController.Instance.activeObj.transform.localScale.x * 100) + "%";
                    break;
                case "Btn_rotation":
                    ModelController.Instance.isMove = false;
                    ModelController.Instance.isScale = false;
                    ModelController.Instance.isRotate = true;
                    checkmarkTween = Operation_checkmark.transform.DOMove(Btn_rotation.transform.position, 0.5f);
                    checkmarkTween.SetEase(Ease.InOutQuad);
                    Lable_scale.SetActive(false);
                    Lable_rotation.SetActive(true);
                    StartCoroutine(ShowGesture());
                    // Shows the y Euler angle rounded up, so 45.2 becomes 46°. localEulerAngles
                    // lies in 0 to 360, so a model turned slightly the other way reads near 360°.
                    Lable_rotation.gameObject.GetComponent<Text>().text = Mathf.CeilToInt(ModelController.Instance.activeObj.transform.localEulerAngles.y * 1) + "°";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shows the rotation gesture hint for one second, then hides it.
        /// </summary>
        IEnumerator ShowGesture()
        {
            Gesture.SetActive(true);
            yield return new WaitForSeconds(1.0f);
            Gesture.SetActive(false);
        }
        /// <summary>
        /// The same one-second hint, for the scale gesture.
        /// </summary>
        IEnumerator ShowGestureScale()
        {
            Scaling.SetActive(true);
            yield return new WaitForSeconds(1.0f);
            Scaling.SetActive(false);
        }
        /// <summary>
        /// 清除场景
        /// </summary>
        public void OnSceneClear(GameObject go)
        {
            // Closes the More menu first so it does not stay open behind the confirmation dialog.
            OnMoreGroupHide(null);
            WTDebug.Log("清除場景:");
            GameObject _ResetPanelItem = Resources.Load("UI/2_SLamModule/Main/ResetPanelItem") as GameObject;
            _ResetPanelItem = GameObject.Instantiate(_ResetPanelItem) as GameObject;
            _ResetPanelItem.name = "ResetPanelItem";
            GameObject _Layer_3 = GameObject.Find("2D_UI/Layer_3");
            if (_Layer_3 != null)
            {
                _ResetPanelItem.transform.SetParent(_Layer_3.transform);
                UITools.FullParent(_ResetPanelItem);
            }
            // A new dialog is created on every press, and ResetPanelItem points to the newest one.
            ResetPanelItem = _ResetPanelItem;
            // Confirm is wired to the child named Btn_Save and cancel to the child named
            // Btn_Share.
            ResetPanelConfirm = ResetPanelItem.transform.Find("BottomSavePanel/Btn_Save").gameObject;
            ResetPanelCancel = ResetPanelItem.transform.Find("BottomSavePanel/Btn_Share").gameObject;
            ClientStartManager.ClientStartManager.panelListAnd.Add(ResetPanelItem);
            UGUIEventModule.UGUIEventListener.Get(ResetPanelCancel).onClick = OnResetPanelCancel;
            UGUIEventModule.UGUIEventListener.Get(ResetPanelConfirm).onClick = OnResetPanelConfirm;
        }
        /// <summary>
        /// 重置面板之清除
        /// </summary>
        public void OnResetPanelConfirm(GameObject go)
        {
            WTDebug.Log("OnResetPanelConfirm");
            // Detaching the location canvas keeps it out of the destruction below, since
            // destroying a ScenesRoot child takes its whole hierarchy with it. The canvas is still
            // used a few lines later.
            ModelController.Instance.LocationDisplayCanvas.transform.SetParent(null);
            //删除场景下物体
            for (int i = 0; i < GameObject.Find("ScenesRoot").transform.childCount; i++)
            {
                // Object.Destroy is deferred to the end of the frame, so childCount and the child
                // indices stay stable while this loop runs.
                GameObject.Destroy(GameObject.Find("ScenesRoot").transform.GetChild(i).gameObject);
            }
            GameObject.Destroy(ResetPanelItem);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(ResetPanelItem);
            //关闭资源面板
            if (ModelController.Instance.activeObj)
            {
                // The list slides back to its shown position only when a model was selected.
                StartCoroutine(HideOnResourceList(true, 0.0f, "0"));
            }
            ModelController.Instance.activeObj = null;
            ModelController.Instance.LocationDisplayCanvas.SetActive(false);
            Operation.SetActive(false);
            // Shows the plane-search hint again (only while the AR scene is loaded). If the ground
            // marker was off, it is turned back on and the AR anchor is re-added.
            FoundPlaneStart();
            if (!FocusSquareTest.Instance.IsShowOcen)
            {
                FocusSquareTest.Instance.IsShowOcen = true;
                FocusSquareTest.Instance.ARAnchorAdd();
            }
        }
        /// <summary>
        /// 重置面板之取消
        /// </summary>
        public void OnResetPanelCancel(GameObject go)
        {
            // Dismisses the dialog and leaves the scene untouched.
            GameObject.Destroy(ResetPanelItem);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(ResetPanelItem);
        }
        /// <summary>
        /// 保存和分享按钮
        /// </summary>
        public void SaveAndShare(GameObject go)
        {
            // Saving needs a signed-in user and at least one placed model. With an empty user name
            // the sign-in screen opens and nothing is saved.
            OnMoreGroupHide(null);
            if (GlobalData.UserName == string.Empty)
            {
                WTMonoSingleton<Modules.UserModule.UserModuleController>.Instance.SigninInterface();
            }
            else if (GameObject.Find("ScenesRoot").transform.childCount <= 0)
            {
                // With ScenesRoot empty, a two-second prompt asks the user to place a model.
                WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("请放置模型");
                WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod(Vector3.zero, 2);
            }
            else if (GameObject.Find("ScenesRoot").transform.childCount > 0)
            {
                // Deselects the model and hides MainPanel before the screenshot coroutine waits
                // for the end of frame, so the main panel is not in the capture.
                ModelController.Instance.CancelActive();
                MainPanel.SetActive(false);
                ClientStartManager.ClientStartManager.panelListAnd.Remove(MainPanel);
                ScenesModule.ScenesModuleController.Instance.isTakingPhoto = true;
                StartCoroutine(SaveScreenShot());
            }
        }
        #region 保存面板
        /// <summary>
        ///  截图保存
        /// </summary>
        private IEnumerator SaveScreenShot()
        {
            // Hides the focus square before waiting, so it is not captured. ReadPixels needs the
            // frame fully rendered, which WaitForEndOfFrame provides.
            FocusSquareTest.Instance.IsSquareAppear = false;
            yield return new WaitForEndOfFrame();
            int width;//计算截屏图片宽高
            int height;
            // Takes a square from the bottom-left corner whose side is the shorter screen edge. A
            // 2436×1125 landscape screen and a 1125×2436 portrait screen both give a 1125×1125
            // capture.
            if (Screen.width > Screen.height) { WTDebug.Log(" 横屏 ***********************"); width = Screen.height; height = Screen.height; }
            else { WTDebug.Log(" 竖屏 ***********************"); width = Screen.width; height = Screen.width; }

            // Frees the previous capture texture before replacing it.
            Destroy(tex);
            tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            tex.Apply();
            // UploadPNG sends these JPG bytes as scene_img, unless a cover photo replaces them
            // later.
            byt = tex.EncodeToJPG();
            WTDebug.Log("保存圖片：" + Application.persistentDataPath + "//" + Time.time + ".png");
            // The UI hidden for the capture comes back right after the pixels are read.
            MainPanel.SetActive(true);
            ClientStartManager.ClientStartManager.panelListAnd.Add(MainPanel);
            ScenesModule.ScenesModuleController.Instance.isTakingPhoto = false;

            // Only one save panel exists at a time: an older one is destroyed before the new one
            // is built.
            if (SavePanelItem != null)
            {
                GameObject.Destroy(SavePanelItem);
                ClientStartManager.ClientStartManager.panelListAnd.Remove(SavePanelItem);
            }
            FocusSquareTest.Instance.IsSquareAppear = true;

            #region 进入 保存面板
            GameObject _SavePanelItem = Resources.Load("UI/2_SLamModule/Main/SavePanelItem") as GameObject;
            _SavePanelItem = GameObject.Instantiate(_SavePanelItem) as GameObject;
            _SavePanelItem.name = "SavePanelItem";
            GameObject _Layer_3 = GameObject.Find("2D_UI/Layer_3");
            if (_Layer_3 != null)
            {
                _SavePanelItem.transform.SetParent(_Layer_3.transform);
                UITools.FullParent(_SavePanelItem);
            }
            SavePanelItem = _SavePanelItem;
            SavePanelInputField = _SavePanelItem.transform.Find("InputField").gameObject;
            SavePanelInputField.GetComponent<InputField>().onEndEdit.AddListener(CheckSceneName);
            SavePanelInputField_Icon = SavePanelInputField.transform.Find("Image").gameObject;
            NameRepeatText = SavePanelItem.transform.Find("TextNameRepeat").gameObject;
            SavePanelBtn_Share = _SavePanelItem.transform.Find("BottomSavePanel/Btn_Share").gameObject;
            SavePanelBtn_Save = _SavePanelItem.transform.Find("BottomSavePanel/Btn_Save").gameObject;
            SavePanelBtn_Cancel = _SavePanelItem.transform.Find("BottomSavePanel/Btn_Cancel").gameObject;
            SavePanelBtnMode = _SavePanelItem.transform.Find("BtnMode").gameObject;
            // The fresh capture becomes the cover thumbnail; tapping it opens the cover-photo
            // flow.
            SavePanelBtnMode.transform.Find("RawImage").GetComponent<RawImage>().texture = tex;

            NameRepeatText.SetActive(false);
            // While a scene callback is pending, share is hidden and cancel is shown. Otherwise
            // only cancel is hidden, and share keeps the prefab's state.
            if (WaitScene != null || SaveScene != null)
            {
                SavePanelBtn_Share.SetActive(false);
                SavePanelBtn_Cancel.SetActive(true);
            }
            else
            {
                SavePanelBtn_Cancel.SetActive(false);
            }
            ClientStartManager.ClientStartManager.panelListAnd.Add(SavePanelItem);
            UGUIEventModule.UGUIEventListener.Get(SavePanelBtn_Cancel).onClick = ExitSavePanel;
            UGUIEventModule.UGUIEventListener.Get(SavePanelBtn_Save).onClick = OnSavePanelSave;
            UGUIEventModule.UGUIEventListener.Get(SavePanelBtn_Share).onClick = OnSavePanelShare;
            UGUIEventModule.UGUIEventListener.Get(SavePanelBtnMode).onClick = OnSavePanelMode;
            // Tapping the panel's own background exits too, the same as cancel.
            UGUIEventModule.UGUIEventListener.Get(SavePanelItem).onClick = ExitSavePanel;
            UGUIEventModule.UGUIEventListener.Get(SavePanelInputField).onClick = OnSavePanelInputField;
            #endregion
            // Builds the scene JSON into sb now, so it is ready before the user can press Save or
            // Share.
            CreatSceneJson();
        }

        /// <summary>
        /// 判断用户保存场景是否有重复的名字            
        /// </summary>
        private void CheckSceneName(string name)
        {
            // Runs when the name field finishes editing and scans the user's saved scenes in
            // order. A match shows the duplicate-name text and stops the scan; an entry that does
            // not match hides it. The text therefore ends visible exactly when some saved scene
            // has the same name, and is unchanged when the list is empty. OnSavePanelSave does not
            // consult this result.
            foreach (MyClassData data in WTMonoSingleton<Modules.UserModule.UserModuleController>.Instance.myObject2)
            {
                if (data.scene_name == name)
                {
                    if (!NameRepeatText.activeInHierarchy)
                    {
                        NameRepeatText.SetActive(true);
                    }
                    break;
                }
                else if (NameRepeatText.activeInHierarchy)
                {
                    NameRepeatText.SetActive(false);
                }

            }
        }
        /// <summary>
        /// 保存面板-输入框
        /// </summary>
        public void OnSavePanelInputField(GameObject go)
        {
            // Hides the field's icon once the user taps it.
            SavePanelInputField_Icon.SetActive(false);
        }
        /// <summary>
        /// 退出保存面板
        /// </summary>
        public void ExitSavePanel(GameObject go)
        {
            // Slides the resource list back into view and fires the pending scene callbacks before
            // the panel is destroyed.
            StartCoroutine(HideOnResourceList(true, 0.0f, "0"));
            if (WaitScene != null)
            {
                WaitScene();
            }
            if (SaveScene != null)
            {
                SaveScene();
            }
            GameObject.Destroy(SavePanelItem);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(SavePanelItem);
        }
        public void OnSavePanelSave(GameObject go)
        {
            // An empty name blocks the upload with a two-second prompt.
            if (string.IsNullOrEmpty(SavePanelInputField.GetComponent<InputField>().text))
            {
                WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("请填写场景名字");
                WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod(Vector3.zero, 2);
            }
            else
            {
                StartCoroutine(HideOnResourceList(true, 0.0f, "0"));
                OnSaveTime = Time.time;
                WTDebug.Log("分享面板-保存");
                ACoroutineManager.StartCoroutineTask(UploadPNG(),
                (_categoryObj) =>
                {
                    WWW _info = _categoryObj as WWW;
                    // 上传失败时 UploadPNG 已提示网络错误
                    if (_info.error != null)
                    {
                        // UploadPNG has already shown its error prompt, so the callback stops here
                        // and the panel stays open for another try.
                        return;
                    }

                    WTDebug.Log("保存到服務器回調：" + _info.text);
                    // The duplicate-name label doubles as the success message.
                    NameRepeatText.GetComponent<Text>().text = "保存成功！";
                    if (!NameRepeatText.activeInHierarchy)
                    {
                        NameRepeatText.SetActive(true);
                    }
                    // Parses the response as a JSON array of shareData. alist[0] needs at least
                    // one element, and its scene_id becomes shareID.
                    shareData[] alist = JsonMapper.ToObject<shareData[]>(_info.text);
                    shareID = alist[0].scene_id;
                    // Refreshes the user's saved-scene data, fires the pending callbacks, and
                    // closes the panel after one second so the success text stays readable.
                    WTMonoSingleton<Modules.UserModule.UserModuleController>.Instance.OnlyLoadSceneData();
                    if (WaitScene != null)
                    {
                        WaitScene();
                    }
                    if (SaveScene != null)
                    {
                        SaveScene();
                    }
                    StartCoroutine(OnSavePanelExit(1));
                });
            }
        }
        private IEnumerator UploadPNG()
        {
            // Builds a form POST with user_id, the typed scene name, the capture bytes in byt as
            // scene_img and the JSON in sb as scene_file. A WWW created with a form sends a POST.
            WWWForm form = new WWWForm();
            form.AddField("user_id", GlobalData.UserId);
            form.AddField("scene_name", SavePanelInputField.GetComponent<InputField>().text);
            form.AddBinaryData("scene_img", byt);
            form.AddField("scene_file", sb.ToString());
            WTDebug.Log("scene_file" + sb.ToString());
            #region 发送-服务器
            WWW www = new WWW(GlobalData.SeverAddress + NetWorkManagerModule.Protocol.RPC_C2G_Save_scene, form);
            WTDebug.Log("WriteSend:" + GlobalData.SeverAddress + NetWorkManagerModule.Protocol.RPC_C2G_Save_scene);
            #endregion
            // Yields until the request finishes. On error a two-second "network error" prompt
            // appears; on success only the downloaded byte count is logged.
            yield return www;
            if (www.error != null)
            {
                WTDebug.LogError(www.error);
                WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("网络错误");
                WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod(Vector3.zero, 2);

            }
            else
                WTDebug.Log(GlobalData.SeverAddress + NetWorkManagerModule.Protocol.RPC_C2G_Save_scene + "-------------返回：" + www.bytesDownloaded);
        }

        /// <summary>
        /// 创建Json
        /// </summary>
        public void CreatSceneJson()
        {
            // Slides the resource list away (hidden, state "0") while the save panel is up. It
            // then snapshots every current ScenesRoot child into sons and serialises them.
            StartCoroutine(HideOnResourceList(false, 0.0f, "0"));
            count = GameObject.Find("ScenesRoot").transform.childCount;
            WTDebug.Log(count);
            if (sons.Count > 0) sons.Clear();
            for (int i = 0; i < count; i++)
                sons.Add(GameObject.Find("ScenesRoot").transform.GetChild(i).gameObject);
            ExportJson();
        }
        private IEnumerator OnSavePanelExit(int waitTime)
        {

            // Waits waitTime seconds, then destroys the save panel and unregisters it.
            yield return new WaitForSeconds(waitTime);
            GameObject.Destroy(SavePanelItem);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(SavePanelItem);
        }
        /// <summary>
        /// 創建Json文件
        /// </summary>
        private void ExportJson()
        {
            // Writes the JSON both into sb, for the upload, and into Temp.txt under
            // persistentDataPath; CreateText overwrites any existing file.
            string _str = Application.persistentDataPath + "//Temp.txt";
            FileInfo _file = new FileInfo(_str);
            if (!File.Exists(_str)) { File.Delete(_str); }
            StreamWriter sw = _file.CreateText();
            sb = new StringBuilder();
            // Resulting shape: {"GameObjects":[{"scenes":[{"name":"1","gameObject":[one object per
            // model]}]}]}. There is a single scene, always named "1".
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("GameObjects");
            writer.WriteArrayStart();
            string sceneName = "1";
            writer.WriteObjectStart();
            writer.WritePropertyName("scenes");
            writer.WriteArrayStart();
            writer.WriteObjectStart();
            writer.WritePropertyName("name");//场景名
            writer.Write(sceneName);
            writer.WritePropertyName("gameObject");
            writer.WriteArrayStart();
            foreach (GameObject go in sons)
            {
                writer.WriteObjectStart();
                writer.WritePropertyName("name");
                // name and asset both come from the GameObject name, so a model named Chair is
                // written with asset Chair.prefab.
                writer.Write(go.name);
                writer.WritePropertyName("asset");
                writer.Write(go.name + ".prefab");
                writer.WritePropertyName("position");
                writer.WriteObjectStart();
                writer.WritePropertyName("x");
                // Numbers are written as strings with five decimals: a world x of 0.1234567
                // becomes "0.12346". Position and rotation are in world space, while scale is
                // local.
                writer.Write(go.transform.position.x.ToString("F5"));

                writer.WritePropertyName("y");
                writer.Write(go.transform.position.y.ToString("F5"));

                writer.WritePropertyName("z");
                writer.Write(go.transform.position.z.ToString("F5"));
                writer.WriteObjectEnd();
                writer.WritePropertyName("rotation");
                writer.WriteObjectStart();
                writer.WritePropertyName("x");
                writer.Write(go.transform.rotation.eulerAngles.x.ToString("F5"));
                writer.WritePropertyName("y");
                writer.Write(go.transform.rotation.eulerAngles.y.ToString("F5"));
                writer.WritePropertyName("z");
                writer.Write(go.transform.rotation.eulerAngles.z.ToString("F5"));
                writer.WriteObjectEnd();
                writer.WritePropertyName("scale");
                writer.WriteObjectStart();
                writer.WritePropertyName("x");
                writer.Write(go.transform.localScale.x.ToString("F5"));
                writer.WritePropertyName("y");
                writer.Write(go.transform.localScale.y.ToString("F5"));
                writer.WritePropertyName("z");
                writer.Write(go.transform.localScale.z.ToString("F5"));
                writer.WriteObjectEnd();
                writer.WriteObjectEnd();
            }
            writer.WriteArrayEnd();
            writer.WriteObjectEnd();
            writer.WriteArrayEnd();
            writer.WriteObjectEnd();

            writer.WriteArrayEnd();
            writer.WriteObjectEnd();
            // The writer only fills sb; the file receives the same text afterwards.
            sw.WriteLine(sb.ToString());
            sw.Close();
            sw.Dispose();
            WTDebug.Log("Json保存成功：" + Application.persistentDataPath + "//Temp.txt**" + sb.ToString());
        }
        /// <summary>
        /// 點擊封面
        /// </summary>
        public void OnSavePanelMode(GameObject go)
        {
            // Hides the focus square and the save panel, then opens the cover-photo panel on
            // Layer_3. The save panel is kept rather than destroyed, because OK and Return show it
            // again.
            FocusSquareTest.Instance.IsSquareAppear = false;
            SavePanelItem.SetActive(false);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(SavePanelItem);
            #region 进入 拍摄封面图面板
            GameObject _TakeCoverPanel = Resources.Load("UI/2_SLamModule/Main/TakeCoverPanel") as GameObject;
            _TakeCoverPanel = GameObject.Instantiate(_TakeCoverPanel) as GameObject;
            _TakeCoverPanel.name = "TakeCoverPanel";
            GameObject _Layer_3 = GameObject.Find("2D_UI/Layer_3");
            if (_Layer_3 != null)
            {
                _TakeCoverPanel.transform.SetParent(_Layer_3.transform);
                UITools.FullParent(_TakeCoverPanel);
            }
            TakeCoverPanel = _TakeCoverPanel;
            ClientStartManager.ClientStartManager.panelListAnd.Add(TakeCoverPanel);
            TakeCoverPanel_Return = TakeCoverPanel.transform.Find("TakePhotoReturn/Btn_Return").gameObject;
            TakeCoverPanel_Takephoto = TakeCoverPanel.transform.Find("TakePhotoReturn/Btn_Takephoto").gameObject;
            TakeCoverPanel_TakePhotoReturnRoot = TakeCoverPanel.transform.Find("TakePhotoReturn").gameObject;
            TakeCoverPanel_OK = TakeCoverPanel.transform.Find("TakePhotoComfirm/Btn_OK").gameObject;
            TakeCoverPanel_RePhoto = TakeCoverPanel.transform.Find("TakePhotoComfirm/Btn_Return").gameObject;
            TakeCoverPanel_TakePhotoComfirm = TakeCoverPanel.transform.Find("TakePhotoComfirm").gameObject;
            // Only the shutter and return buttons show at first; the confirm group appears after a
            // shot.
            TakeCoverPanel_TakePhotoComfirm.SetActive(false);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(TakeCoverPanel_TakePhotoComfirm);
            UGUIEventModule.UGUIEventListener.Get(TakeCoverPanel_Return).onClick = OnTakeCoverPanelReturn;
            UGUIEventModule.UGUIEventListener.Get(TakeCoverPanel_Takephoto).onClick = OnTakeCoverPhoto;
            UGUIEventModule.UGUIEventListener.Get(TakeCoverPanel_OK).onClick = OnTakeCoverPanel_OK;
            UGUIEventModule.UGUIEventListener.Get(TakeCoverPanel_RePhoto).onClick = OnTakeCoverPanel_RePhoto;

            // Locks the screen to portrait while framing the cover. OK and Return turn
            // auto-rotation back on.
            Screen.orientation = UnityEngine.ScreenOrientation.Portrait;
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = false;
            // On iPad the main panel is hidden and the frame is resized by verticalWidth minus
            // 1080. With verticalWidth 1440 that difference is 360: RawImag loses 180 in height,
            // ImageScreenshots gains 360 and RawImage (1) loses 360.
            if (UnityEngine.SystemInfo.deviceModel.Contains("iPad"))//适配iPad系列机型
            {
                WTDebug.Log("iPad封面图重拍拉伸成正方形 ***********************");
                MainPanel.SetActive(false);
                ClientStartManager.ClientStartManager.panelListAnd.Remove(MainPanel);
                var height = verticalWidth;
                var newRaioHeight = height - 1080;
                TakeCoverPanel.transform.Find("RawImag").GetComponent<RectTransform>().sizeDelta -= new Vector2(0, newRaioHeight / 2);
                TakeCoverPanel.transform.Find("RawImag/ImageScreenshots").GetComponent<RectTransform>().sizeDelta += new Vector2(0, newRaioHeight);
                TakeCoverPanel.transform.Find("RawImag/RawImage (1)").GetComponent<RectTransform>().sizeDelta -= new Vector2(0, newRaioHeight);


            }
            #endregion
        }

        public void OnTakeCoverPanel_OK(GameObject go)
        {
            // Adopts the cover shot from ImageScreenshots as tex and re-encodes it, so the upload
            // sends the cover instead of the earlier screenshot.
            tex = TakeCoverPanel.transform.Find("RawImag/ImageScreenshots").GetComponent<RawImage>().texture as Texture2D;
            byt = tex.EncodeToJPG();
            FocusSquareTest.Instance.IsSquareAppear = true;
            SavePanelBtnMode.transform.Find("RawImage").GetComponent<RawImage>().texture = tex;
            // Turns the thumbnail to match how the phone was held at the shutter. "left" gives
            // +90°, "right" gives −90°, and anything else gives 0°.
            if (orientation == "left")
            {
                WTDebug.Log("左边横屏拍的封面图，图片应该倒转90度放");
                SavePanelBtnMode.transform.Find("RawImage").GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, 90);
            }
            else if (orientation == "right")
            {
                WTDebug.Log("右边横屏拍的封面图，图片应该倒转90度放");
                SavePanelBtnMode.transform.Find("RawImage").GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, -90);
            }
            else
            {
                WTDebug.Log("竖屏拍的封面图，图片旋转不发生变化");
                SavePanelBtnMode.transform.Find("RawImage").GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, 0);
            }
            // Tears down the cover panel, brings back the main and save panels, and re-enables
            // auto-rotation except upside-down portrait.
            GameObject.Destroy(TakeCoverPanel);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(TakeCoverPanel);
            MainPanel.SetActive(true);
            ClientStartManager.ClientStartManager.panelListAnd.Add(MainPanel);
            SavePanelItem.SetActive(true);
            ClientStartManager.ClientStartManager.panelListAnd.Add(SavePanelItem);
            Screen.orientation = UnityEngine.ScreenOrientation.AutoRotation;//自动屏幕
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = false;
        }

        //左边img是向左倒，右边img是向右倒，可以用中间img作为拍照区域的参考，做拉伸
        string CheckOrientation()
        {
            // Reads gravity from the gyroscope. If |z| is above 0.9 the answer is "vertical".
            // Otherwise the larger of |x| and |y| decides: when x dominates, positive x gives
            // "right" and negative x gives "left"; when y dominates, the answer is "vertical". For
            // gravity (0.95, -0.1, 0.2), |z| is 0.2 and |x| beats |y| with x positive, so the
            // result is "right".
            const float range = 0.9f;
            if (Mathf.Abs(Input.gyro.gravity.z) <= range)
            {
                ScreenOrientation orientation = ScreenOrientation.Portrait;
                if (Mathf.Abs(Input.gyro.gravity.x) > Mathf.Abs(Input.gyro.gravity.y))
                {
                    if (Input.gyro.gravity.x > 0) //向右
                    {
                        orientation = ScreenOrientation.LandscapeRight;
                        return "right";
                    }
                    else
                    {
                        orientation = ScreenOrientation.LandscapeLeft;
                        return "left";
                    }
                }
                else
                {
                    return "vertical";
                }
            }
            else
            {
                return "vertical";
            }
        }
        public void OnTakeCoverPanel_RePhoto(GameObject go)
        {

            // Returns to the shutter state: the capture buttons come back, the confirm group and
            // preview are hidden, and the previous shot's texture is destroyed.
            TakeCoverPanel_TakePhotoReturnRoot.SetActive(true);
            ClientStartManager.ClientStartManager.panelListAnd.Add(TakeCoverPanel_TakePhotoReturnRoot);
            TakeCoverPanel_TakePhotoComfirm.SetActive(false);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(TakeCoverPanel_TakePhotoComfirm);
            TakeCoverPanel.transform.Find("BackgroundBlack").gameObject.SetActive(false);
            TakeCoverPanel.transform.Find("RawImag/ImageScreenshots").gameObject.SetActive(false);
            Destroy(TakeCoverPanel.transform.Find("RawImag/ImageScreenshots").GetComponent<RawImage>().texture);

        }
        public void OnTakeCoverPhoto(GameObject go)
        {
            // Samples the orientation before the capture starts, and hides MainPanel so it is not
            // in the shot.
            orientation = CheckOrientation();
            MainPanel.SetActive(false);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(MainPanel);
            StartCoroutine(TakeCoverPhoto());
        }
        private IEnumerator TakeCoverPhoto()
        {
            // After the frame is rendered, reads a square of Screen.width on each side. Its bottom
            // edge is computed in canvas units, then scaled to pixels by Screen.height divided by
            // the canvas height.
            yield return new WaitForEndOfFrame();
            var screenWidth = GameObject.Find("2D_UI").GetComponent<RectTransform>().rect.width;
            int width = Screen.width;
            int height;
            if (UnityEngine.SystemInfo.deviceModel.Contains("iPad"))//适配iPad系列机型
            {
                height = Screen.width;
            }
            else
            {
                // Integer arithmetic: with Screen.width 1125 and a canvas width of 750, 1078 *
                // 1125 / 750 gives 1617 rows. On iPad the texture height equals the screen width.
                height = 1078 * Screen.width / (int)screenWidth;
            }
            Texture2D tex1 = new Texture2D(width, height, TextureFormat.RGB24, false);
            if (GlobalData.isIphoneX)
            {
                var screenHeight = GameObject.Find("2D_UI").GetComponent<RectTransform>().rect.height;
                var targetHeight = TakeCoverPanel.transform.Find("RawImag/ImageScreenshots").GetComponent<RectTransform>().rect.height / 2;
                var RawImgAnchorY = Mathf.Abs(TakeCoverPanel.transform.Find("RawImag/ImageScreenshots").GetComponent<RectTransform>().anchoredPosition.y);
                var actualScreenShotAreaY = screenHeight - RawImgAnchorY - targetHeight + 74.235f;// 74.235f是空白的
                tex1.ReadPixels(new Rect(0, actualScreenShotAreaY * Screen.height / screenHeight, Screen.width, Screen.width), 0, 0);
                WTDebug.Log("iPhoneX ***********************");
            }
            else
            {
                var RawImgAnchorY = TakeCoverPanel.transform.Find("RawImag").GetComponent<RectTransform>().anchoredPosition.y;   //RawImag的锚点到
                var screenHeight = GameObject.Find("2D_UI").GetComponent<RectTransform>().rect.height;//2d的总的高
                var targetHeight = TakeCoverPanel.transform.Find("RawImag/ImageScreenshots").GetComponent<RectTransform>().rect.height / 2;
                var ImgGoal2UIZero = Mathf.Abs(TakeCoverPanel.transform.Find("RawImag/ImageScreenshots").GetComponent<RectTransform>().anchoredPosition.y);
                // Example: canvas height 1334, RawImag y 100, ImageScreenshots |y| 700 and half
                // frame height 375 give 1334 - (700 - 100) - 375 = 359 units. On a 2668-pixel
                // screen that is 359 * 2668 / 1334 = 718 pixels from the bottom.
                var actualScreenShotAreaY = screenHeight - (ImgGoal2UIZero - RawImgAnchorY) - targetHeight;
                tex1.ReadPixels(new Rect(0, actualScreenShotAreaY * Screen.height / screenHeight, Screen.width, Screen.width), 0, 0);
                WTDebug.Log("不是iPhoneX ***********************");
            }
            tex1.Apply();
            WTDebug.Log("保存圖片：" + Application.persistentDataPath + "//" + Time.time + ".png");
            // Switches to the confirm state and shows the shot inside the frame over a black
            // background. MainPanel stays hidden until OK or Return.
            TakeCoverPanel_TakePhotoReturnRoot.SetActive(false);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(TakeCoverPanel_TakePhotoReturnRoot);
            TakeCoverPanel_TakePhotoComfirm.SetActive(true);
            ClientStartManager.ClientStartManager.panelListAnd.Add(TakeCoverPanel_TakePhotoComfirm);
            TakeCoverPanel.transform.Find("RawImag/ImageScreenshots").GetComponent<RawImage>().texture = tex1;
            TakeCoverPanel.transform.Find("RawImag/ImageScreenshots").gameObject.SetActive(true);
            TakeCoverPanel.transform.Find("BackgroundBlack").gameObject.SetActive(true);
        }
        public void OnTakeCoverPanelReturn(GameObject go)
        {
            // Drops the cover flow without touching tex or byt, restores the main and save panels,
            // and re-enables auto-rotation.
            GameObject.Destroy(TakeCoverPanel);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(TakeCoverPanel);
            FocusSquareTest.Instance.IsSquareAppear = true;
            MainPanel.SetActive(true);
            ClientStartManager.ClientStartManager.panelListAnd.Add(MainPanel);
            SavePanelItem.SetActive(true);
            ClientStartManager.ClientStartManager.panelListAnd.Add(SavePanelItem);
            Screen.orientation = UnityEngine.ScreenOrientation.AutoRotation;//自动屏幕
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = false;
        }
        #endregion

        /// <summary>
        /// 拍照
        /// </summary>
        public void OnTakePhoto(GameObject go)
        {
            // Deselects the model, hides the focus square, the More menu and the resource list,
            // and opens the photo panel on Layer_3. The panel's result view, saved hint and share
            // bar start hidden.
            ModelController.Instance.CancelActive();
            FocusSquareTest.Instance.IsSquareAppear = false;
            GameObject _TakePhotoPanel = Resources.Load("UI/2_SLamModule/TakePhotoPanel") as GameObject;
            _TakePhotoPanel = GameObject.Instantiate(_TakePhotoPanel) as GameObject;
            _TakePhotoPanel.name = "TakePhotoPanel";
            GameObject _Layer_3 = GameObject.Find("2D_UI/Layer_3");
            if (_Layer_3 != null)
            {
                _TakePhotoPanel.transform.SetParent(_Layer_3.transform);
                UITools.FullParent(_TakePhotoPanel);
                if (GlobalData.isIphoneX)
                {
                    // On iPhone X these offsets are the exact negatives of the (0, 102) and (0,
                    // -72) insets that AddResourceList and OnCameraWaitingBack put on 2D_UI's
                    // children.
                    _TakePhotoPanel.GetComponent<RectTransform>().offsetMin = new Vector2(0, -102);
                    _TakePhotoPanel.GetComponent<RectTransform>().offsetMax = new Vector2(0, 72);
                }
            }
            TakePhotoPanel = _TakePhotoPanel;
            ClientStartManager.ClientStartManager.panelListAnd.Add(TakePhotoPanel);
            ShowPhotoResultBG = TakePhotoPanel.transform.Find("BG").gameObject;
            ShowPhotoResult = TakePhotoPanel.transform.Find("BG/Photoshow").gameObject;
            ShowPhotoResultBG.SetActive(false);
            TakePhotoPanelShare = TakePhotoPanel.transform.Find("SharePanel").gameObject;
            TakePhotoPanelTakephoto = TakePhotoPanel.transform.Find("TakePhotoReturn").gameObject;
            TakePhotoPanel.transform.Find("ImageSaved").gameObject.SetActive(false);
            TakePhotoPanelShare.SetActive(false);
            MoreGroup.SetActive(false);
            ScrollView_ResourceList.SetActive(false);
            GameObject sceneTableBar = ScenesModuleController.Instance.SceneTableBar;
            if (sceneTableBar != null)
            {
                // isTakingPhoto is raised only when the scenes module has a tab bar; TakePhotoBack
                // clears it under the same condition.
                ScenesModuleController.Instance.isTakingPhoto = true;
            }
            UGUIEventModule.UGUIEventListener.Get(TakePhotoPanelTakephoto.transform.Find("Btn_Return").gameObject).onClick = TakePhotoBack;
            UGUIEventModule.UGUIEventListener.Get(TakePhotoPanelTakephoto.transform.Find("Btn_Takephoto").gameObject).onClick = TakePhoto;
            UGUIEventModule.UGUIEventListener.Get(TakePhotoPanelShare.transform.Find("BtnReturn").gameObject).onClick = ShareBack;
            UGUIEventModule.UGUIEventListener.Get(TakePhotoPanelShare.transform.Find("BtnDownload").gameObject).onClick = ShareSave;
            UGUIEventModule.UGUIEventListener.Get(TakePhotoPanelShare.transform.Find("Btnshare").gameObject).onClick = TakePhotoShare;
            WTDebug.Log("加载拍照面板");
        }
        /// <summary>
        /// 确认按钮
        /// </summary>
        public void OnConfirm(GameObject go)
        {
            // Confirm deselects the model and slides the list back up.
            ModelController.Instance.CancelActive();
            StartCoroutine(HideOnResourceList(true, 0.0f, "0"));

        }
        /// <summary>
        /// 删除按钮
        /// </summary>
        public void OnDelete(GameObject go)
        {
            // Delete removes the selected model through ModelController, then slides the list back
            // up.
            ModelController.Instance.DeleteObject();
            StartCoroutine(HideOnResourceList(true, 0.0f, "0"));

        }
        public void OnMoreGroupShow(GameObject go)
        {
            // The More button and its expanded group are never visible together.
            MoreGroup.SetActive(true);
            MoreGroup_More.SetActive(false);
        }
        public void OnMoreGroupHide(GameObject go)
        {
            MoreGroup.SetActive(false);
            MoreGroup_More.SetActive(true);
        }
        /// <summary>
        /// 资源列表
        /// </summary>
        public void OnResourceListShow(GameObject go)
        {

            // Flips the shown flag and slides the list. Hiding from here uses state "1", which
            // stops distance units higher than the state "0" used by every other caller.
            ResourceList_isShow = !ResourceList_isShow;
            StartCoroutine(HideOnResourceList(ResourceList_isShow, 0.0f, "1"));
        }
        public IEnumerator HideOnResourceList(bool ResourceList_isShow, float delay, string state = "0")
        {
            // The parameter shadows the field of the same name, so the field is written through
            // Instance. The flag changes at once, even when delay postpones the slide.
            ARKitSLamModuleController.Instance.ResourceList_isShow = ResourceList_isShow;
            WTDebug.Log("HideOnResourceList:" + ResourceList_isShow);
            yield return new WaitForSeconds(delay);
            if (ResourceList_isShow)
            {
                RectTransform img = ScrollView_ResourceList.GetComponent<RectTransform>();
                // Shown: tweens to the anchored position of the marker
                // ScrollView_ResourceList_Point over 0.2 s.
                DOTween.To(() => img.anchoredPosition, v => img.anchoredPosition = v, ScrollView_ResourceList_Point.GetComponent<RectTransform>().anchoredPosition, 0.2f);
            }
            else
            {

                RectTransform img = ScrollView_ResourceList.GetComponent<RectTransform>();
                if (state == "0")
                {
                    // Hidden: the marker position minus the marker's height. With the marker at y
                    // 120 and height 240, the list goes to y -120.
                    DOTween.To(() => img.anchoredPosition, v => img.anchoredPosition = v, ScrollView_ResourceList_Point.GetComponent<RectTransform>().anchoredPosition - new Vector2(0, ScrollView_ResourceList_Point.GetComponent<RectTransform>().sizeDelta.y), 0.2f);
                }
                else if (state == "1")
                {
                    // The same target raised by distance: -120 + 32 = -88 in portrait, or -120 +
                    // 64 = -56 with the landscape value.
                    DOTween.To(() => img.anchoredPosition, v => img.anchoredPosition = v, ScrollView_ResourceList_Point.GetComponent<RectTransform>().anchoredPosition - new Vector2(0, ScrollView_ResourceList_Point.GetComponent<RectTransform>().sizeDelta.y) + new Vector2(0, distance), 0.2f);

                }
            }
        }
        /// <summary>
        /// Lift used by the state "1" hide; Update sets it to 64 in landscape and 32 in portrait.
        /// </summary>
        private float distance = 32f;
        void Update()
        {
            // While ARKitScene is loaded, re-lays out the resource list each frame when the canvas
            // orientation changes. The marker's own y acts as the flag: landscape places it at its
            // full height and portrait at half. Each branch's condition fails once it has run, so
            // it runs once per switch.
            if (SceneManager.GetSceneByName("ARKitScene").isLoaded)
            {
                //保持宽高比 fit
                if (ScenesModuleController.Instance.UICanvas.sizeDelta.x > ScenesModuleController.Instance.UICanvas.sizeDelta.y)
                {
                    // Landscape canvas with the marker not yet at full-height y: switch to the
                    // landscape layout.
                    if ((int)ScrollView_ResourceList_Point.GetComponent<RectTransform>().anchoredPosition.y != (int)ScrollView_ResourceList_Point.GetComponent<RectTransform>().sizeDelta.y)
                    {
                        distance = 64f;
                        if (GlobalData.isIphoneX)
                        {
                            ScrollView_ResourceList.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 0.11f);
                            ScrollView_ResourceList.transform.parent.GetComponent<RectTransform>().offsetMin = new Vector2(ScrollView_ResourceList.transform.parent.GetComponent<RectTransform>().offsetMin.x, 0.0f);
                            ScrollView_ResourceList.transform.parent.GetComponent<RectTransform>().offsetMax = new Vector2(ScrollView_ResourceList.transform.parent.GetComponent<RectTransform>().offsetMax.x, 0.0f);
                        }
                        ScrollView_ResourceList.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, ScrollView_ResourceList.GetComponent<RectTransform>().sizeDelta.y);
                        ScrollView_ResourceList_Point.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, ScrollView_ResourceList_Point.GetComponent<RectTransform>().sizeDelta.y);
                    }

                }
                if (ScenesModuleController.Instance.UICanvas.sizeDelta.x < ScenesModuleController.Instance.UICanvas.sizeDelta.y)
                {
                    // Portrait canvas with the marker still at full-height y, that is, coming from
                    // landscape: restore the half-height layout. The int casts compare whole units
                    // only.
                    if ((int)ScrollView_ResourceList_Point.GetComponent<RectTransform>().anchoredPosition.y == (int)ScrollView_ResourceList_Point.GetComponent<RectTransform>().sizeDelta.y)
                    {
                        distance = 32f;
                        if (GlobalData.isIphoneX)
                        {
                            ScrollView_ResourceList.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 0.0f);
                            // iPhone X portrait: fixed height 243.815, with the group's anchored y
                            // at half of it, 121.9075.
                            ScrollView_ResourceList.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(ScrollView_ResourceList.transform.parent.GetComponent<RectTransform>().anchoredPosition.x, 121.9075f);
                            ScrollView_ResourceList.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(ScrollView_ResourceList.transform.parent.GetComponent<RectTransform>().sizeDelta.x, 243.815f);
                        }
                        ScrollView_ResourceList.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, ScrollView_ResourceList.GetComponent<RectTransform>().sizeDelta.y / 2);
                        ScrollView_ResourceList_Point.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, ScrollView_ResourceList_Point.GetComponent<RectTransform>().sizeDelta.y / 2);
                    }

                }
            }

        }
        /// <summary>
        /// 獲取服務器商品數據
        /// </summary>
        public void GetProductData()
        {

            //清除之前加载的数据
            if (ResourceList_Root.transform.childCount > 1)
            {
                // Rebuilds the list by destroying every child except Btn_Add. Destroy takes effect
                // at the end of the frame, so indexing by i stays valid during the loop.
                for (int i = 0; i < ResourceList_Root.transform.childCount; i++)
                {
                    if (ResourceList_Root.transform.GetChild(i).gameObject.name != "Btn_Add")
                        GameObject.Destroy(ResourceList_Root.transform.GetChild(i).gameObject);
                }
            }
            #region 顯示已下載列表
            WTDebug.Log("獲得下載列表數據");
            // Only downloaded entries whose object is already in ResourcesDownLoadedObjPool get a
            // button. The icon comes from the data list and the button is named by product id.
            foreach (KeyValuePair<string, Texture> resurce in WTMonoSingleton<ResourcesListModuleController>.Instance.ResourcesDownLoadedDataList)
            {


                if (WTMonoSingleton<ResourcesListModuleController>.Instance.ResourcesDownLoadedObjPool.ContainsKey(resurce.Key))
                {
                    WTDebug.Log(resurce.Key + ":" + resurce.Value);
                    GameObject _Btn_ResourceItem = Resources.Load("UI/2_SLamModule/Main/Btn_ResourceItem") as GameObject;
                    _Btn_ResourceItem = GameObject.Instantiate(_Btn_ResourceItem) as GameObject;
                    _Btn_ResourceItem.transform.Find("RawImage").GetComponent<RawImage>().texture = resurce.Value;
                    _Btn_ResourceItem.name = resurce.Key;
                    _Btn_ResourceItem.transform.SetParent(ResourceList_Root.transform);
                    // Each new item moves to index 0, so Btn_Add stays last and the last
                    // enumerated entry ends up first.
                    _Btn_ResourceItem.transform.SetSiblingIndex(0);
                    UITools.StretchBottom2(_Btn_ResourceItem);
                    Button btn = _Btn_ResourceItem.GetComponentInChildren<Button>();
                    btn.onClick.RemoveAllListeners();
                    // The button calls OnInitModel with its own item, whose name carries the
                    // product id.
                    btn.onClick.AddListener(() => { OnInitModel(_Btn_ResourceItem); });
                }
            }
            #endregion
        }
        public void AddNewInco(string id, Texture inco)
        {
            // Adds an item for a newly available product only when no child with that id exists,
            // so repeated calls do not duplicate it.
            if (!ResourceList_Root.transform.Find(id))
            {
                GameObject _Btn_ResourceItem = Resources.Load("UI/2_SLamModule/Main/Btn_ResourceItem") as GameObject;
                _Btn_ResourceItem = GameObject.Instantiate(_Btn_ResourceItem) as GameObject;
                _Btn_ResourceItem.transform.Find("RawImage").GetComponent<RawImage>().texture = inco;
                _Btn_ResourceItem.name = id;
                _Btn_ResourceItem.transform.SetParent(ResourceList_Root.transform);
                _Btn_ResourceItem.transform.SetSiblingIndex(0);
                UITools.StretchBottom2(_Btn_ResourceItem);
                Button btn = _Btn_ResourceItem.GetComponentInChildren<Button>();
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() => { OnInitModel(_Btn_ResourceItem); });
            }
        }
        /// <summary>
        /// 初始化模型
        /// </summary>
        public void OnInitModel(GameObject go)
        {

            // A missing or still-null pool entry means the model is not ready, so a two-second
            // prompt appears instead.
            if (!WTMonoSingleton<ResourcesListModuleController>.Instance.ResourcesDownLoadedObjPool.ContainsKey(go.name) || WTMonoSingleton<ResourcesListModuleController>.Instance.ResourcesDownLoadedObjPool[go.name] == null)
            {
                WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("模型加载中");
                WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod(Vector3.zero, 2);
            }
            else
            {
                WTDebug.Log("點擊實例化SLAM物品：" + go.name);
                GameObject obj = WTMonoSingleton<ResourcesListModuleController>.Instance.ResourcesDownLoadedObjPool[go.name];
                //临时：没有碰撞体。将创建在场景中间
                if (obj.GetComponent<BoxCollider>() == null)
                {
                    // Objects without a BoxCollider go straight to CreatScene and skip the count,
                    // the consumption report and the size check.
                    FocusSquareTest.Instance.CreatScene(obj);
                }
                else
                {
                    #region
                    // Counts this placement for the next SendLoadMoudleCount report.
                    if (SlamLoadModuleCount.ContainsKey(go.name))
                    {
                        SlamLoadModuleCount[go.name]++;
                    }
                    else
                    {
                        SlamLoadModuleCount.Add(go.name, 1);
                    }
                    string serviceNum = SystemInfo.deviceUniqueIdentifier;
                    // Reports each placement to RPC_C2G_SlamConsumption with the device identifier
                    // and the product id as pid. The callback only logs the reply.
                    WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("device_num", SystemInfo.deviceUniqueIdentifier);
                    WTDebug.Log("设备号" + serviceNum);
                    WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteData("pid", go.name);
                    ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModule.NetWorkManagerModuleController>.Instance.WriteSend(NetWorkManagerModule.Protocol.RPC_C2G_SlamConsumption),
                         (_obj) =>
                         {
                             WWW _info = _obj as WWW;
                             WTDebug.Log("能亮点扣除" + _info.text);
                         }
                     );
                    #endregion
                    // Resets the position, then checks the stored original size: a cube is created
                    // only when at most one of x, y and z is zero. A size of (1, 0, 2) passes,
                    // while (0, 0, 2) has two zeros and nothing is placed.
                    obj.transform.position = Vector3.zero;
                    Vector3 _originalScale = obj.GetComponent<BoxCollider>().size;
                    int zeroSizeCount = 0;
                    if (originalSizeAngle[go.name].oriSize.x == 0)
                    {
                        zeroSizeCount++;
                    }
                    if (originalSizeAngle[go.name].oriSize.y == 0)
                    {
                        zeroSizeCount++;
                    }
                    if (originalSizeAngle[go.name].oriSize.z == 0)
                    {
                        zeroSizeCount++;
                    }
                    if (zeroSizeCount <= 1)
                    {
                        FocusSquareTest.Instance.CreatCube(obj, originalSizeAngle[go.name].oriSize);
                    }
                }
            }
        }
        public void OnResourceListAdd(GameObject go)
        {
            // Locks portrait and leaves the AR screen for the asset store. The coroutine is
            // started by name.
            Screen.orientation = UnityEngine.ScreenOrientation.Portrait;
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = false;
            StartCoroutine("AddResourceList");
        }
        private IEnumerator AddResourceList()
        {
            // After the frame ends, shows the tab bar for BusinessID "0" and applies the iPhone X
            // insets. It then opens the asset store tab, frees unused assets, runs GC and unloads
            // the AR scene.
            yield return new WaitForEndOfFrame();
            if (GlobalData.BusinessID == "0") { ScenesModuleController.Instance.SceneTableBar.SetActive(true); };
            #region   iPhoneX适配
            if (GlobalData.isIphoneX)
            {
                // 2D_UI must have at least four children, or GetChild throws.
                var rectTransforms = new RectTransform[4] { GameObject.Find("2D_UI").transform.GetChild(0).GetComponent<RectTransform>(), GameObject.Find("2D_UI").transform.GetChild(1).GetComponent<RectTransform>(), GameObject.Find("2D_UI").transform.GetChild(2).GetComponent<RectTransform>(), GameObject.Find("2D_UI").transform.GetChild(3).GetComponent<RectTransform>() };
                foreach (RectTransform rect in rectTransforms)
                {
                    rect.offsetMin = new Vector2(0, 102);
                    rect.offsetMax = new Vector2(0, -72);
                }

            }
            #endregion
            ScenesModuleController.Instance.ToggleAssetStoreisOn = true;
            ScenesModuleController.Instance.OnAssetStoreClick(null);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            RemoveARKitScene();
        }
        public void TakePhotoBack(GameObject go)
        {
            // Leaves photo mode: closes the More menu, restores the focus square and destroys the
            // photo panel. It also re-enables and slides in the resource list and clears
            // isTakingPhoto when the tab bar exists.
            OnMoreGroupHide(null);
            FocusSquareTest.Instance.IsSquareAppear = true;
            GameObject.Destroy(TakePhotoPanel);
            ScrollView_ResourceList.SetActive(true);
            StartCoroutine(HideOnResourceList(true, 0.0f, "0"));
            GameObject sceneTableBar = ScenesModuleController.Instance.SceneTableBar;
            if (sceneTableBar != null)
            {
                ScenesModuleController.Instance.isTakingPhoto = false;
            }
        }
        public void TakePhoto(GameObject go)
        {
            #region  SlamKitV2.0
            StartCoroutine(Photo());
            #endregion
        }
        private IEnumerator Photo()
        {
            // Hides the capture controls before waiting for the frame end so they are not in the
            // photo.
            TakePhotoPanelTakephoto.SetActive(false);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(TakePhotoPanelTakephoto);
            yield return new WaitForEndOfFrame();
            int width = Screen.width;
            int height = Screen.height;
            // Full-screen capture into tex, encoded as PNG into byt.
            tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            tex.Apply();
            byt = tex.EncodeToPNG();
            // The file is named after Time.time, for example persistentDataPath/12.5.png. The same
            // path is kept in imageUrl for gallery saving and sharing.
            imageUrl = Application.persistentDataPath + "/" + Time.time + ".png";
            WTDebug.Log(imageUrl);
            FileInfo _file = new FileInfo(imageUrl);
            Stream sw;
            // Creates the file, or opens an existing one at that path for writing.
            if (!_file.Exists)
            {
                sw = _file.Create();
            }
            else
            {
                sw = _file.OpenWrite();
            }
            sw.Write(byt, 0, byt.Length);
            sw.Close();
            sw.Dispose();
            ShowPhotoResultBG.SetActive(true);
            ShowPhotoResult.GetComponent<RawImage>().texture = tex;
            // Sizes the preview to the 2D_UI rect and records the device orientation; the share
            // bar then replaces the capture controls.
            ShowPhotoResult.GetComponent<RectTransform>().sizeDelta = GameObject.Find("2D_UI").GetComponent<RectTransform>().sizeDelta;
            ScreenState = Input.deviceOrientation;
            WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("拍摄成功");
            WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod(Vector3.zero, 2);
            TakePhotoPanelShare.SetActive(true);
            ClientStartManager.ClientStartManager.panelListAnd.Add(TakePhotoPanelShare);
        }
        public void ShareBack(GameObject go)
        {
            // Back to the capture state: the shutter shows again, the preview and share bar are
            // hidden, the texture is freed and imageUrl and byt are cleared. The PNG file already
            // written stays on disk.
            TakePhotoPanelTakephoto.SetActive(true);
            ClientStartManager.ClientStartManager.panelListAnd.Add(TakePhotoPanelTakephoto);
            ShowPhotoResultBG.SetActive(false);
            TakePhotoPanelShare.SetActive(false);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(TakePhotoPanelShare);
            Destroy(tex);
            imageUrl = null;
            byt = null;
        }
        public void ShareSave(GameObject go)
        {
            // Shows an untimed saving prompt and passes imageUrl to the native bridge for the
            // platform, "and" or "ios". For any other platform value nothing is called.
            WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("保存中.....");
            WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethodNoTime(Vector3.zero, true);
            if (GlobalData.Platform == "and")
            {
                AndUnityInteractive.SaveImage(imageUrl);
            }
            else if (GlobalData.Platform == "ios")
            {
                IOSAndUnityInteractive.SaveImage(imageUrl);
            }
        }
        public void SaveBack(string value)
        {
            // Shows the given text as a two-second prompt.
            WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue(value);
            WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod(Vector3.zero, 2);
        }
        public void TakePhotoShare(GameObject go)
        {
            WTDebug.Log("点击拍照");
            // Because the share list is parented under TakePhotoPanel, its buttons are wired to
            // photo sharing.
            InitSceneShareListPanel(TakePhotoPanel);
        }

        public void OnTakePhotoPanelTakephoto(GameObject go)
        {
            // Destroys the photo panel and takes a fresh save screenshot, which rebuilds the save
            // panel.
            GameObject.Destroy(TakePhotoPanel);
            StartCoroutine(SaveScreenShot());//重新拍摄照片
        }

        public void OnTakePhotoPanelReturn(GameObject go)
        {
            // Destroys the photo panel and brings back the save and main panels.
            GameObject.Destroy(TakePhotoPanel);
            SavePanelItem.SetActive(true);
            ClientStartManager.ClientStartManager.panelListAnd.Add(SavePanelItem);
            MainPanel.SetActive(true);
            ClientStartManager.ClientStartManager.panelListAnd.Add(MainPanel);
            ScenesModuleController.Instance.isTakingPhoto = false;
        }
        public void OnSavePanelShare(GameObject go)
        {
            // Same upload as OnSavePanelSave, with three differences: the panel stays open, the
            // scene callbacks are not fired, and the share list opens when the response arrives.
            if (string.IsNullOrEmpty(SavePanelInputField.GetComponent<InputField>().text))
            {
                WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("请填写场景名字");
                WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod(Vector3.zero, 2);
            }
            else
            {
                StartCoroutine(HideOnResourceList(true, 0.0f, "0"));
                WTDebug.Log("分享面板-分享");

                ACoroutineManager.StartCoroutineTask(UploadPNG(),
                (_categoryObj) =>
                {
                    WWW _info = _categoryObj as WWW;
                    // 上传失败时 UploadPNG 已提示网络错误
                    if (_info.error != null)
                    {
                        // UploadPNG has already shown the error prompt, and the share list is not
                        // opened.
                        return;
                    }
                    WTDebug.Log("保存到服務器回調：" + _info.text);
                    NameRepeatText.GetComponent<Text>().text = "保存成功！";
                    if (!NameRepeatText.activeInHierarchy)
                    {
                        NameRepeatText.SetActive(true);
                    }
                    WTMonoSingleton<Modules.UserModule.UserModuleController>.Instance.OnlyLoadSceneData();
                    // Keeps scene_id and scene_img of the first returned element for the share
                    // calls; the array must have at least one element.
                    shareData[] alist = JsonMapper.ToObject<shareData[]>(_info.text);
                    shareID = alist[0].scene_id;
                    shareImg = alist[0].scene_img;
                    // Because the share list is parented under SavePanelItem, its buttons share
                    // the scene link.
                    InitSceneShareListPanel(SavePanelItem);
                });
            }
        }

        #region 分享
        public void InitSceneShareListPanel(GameObject parent)
        {
            // Builds the share list under parent. Buttons 1 and 2 are greyed and get no handler
            // here. Buttons 3 and 4 are wired by parent name: SavePanelItem gives scene links,
            // TakePhotoPanel gives the photo, and any other name leaves them unwired. Clicking the
            // panel itself closes it.
            WTDebug.Log("挂载父物体的名字" + parent.name);
            GameObject _SharePanelItem = Resources.Load("UI/0_CommonModule/SharePanelItem") as GameObject;
            ShareListPanel = GameObject.Instantiate(_SharePanelItem) as GameObject;
            if (parent != null)
            {
                ShareListPanel.transform.SetParent(parent.transform);
                UITools.FullParent(ShareListPanel);
            }
            ClientStartManager.ClientStartManager.panelListAnd.Add(ShareListPanel);
            ShareListPanel.GetComponent<Button>().onClick.RemoveAllListeners();
            ShareListPanel.GetComponent<Button>().onClick.AddListener(() => { ExitSceneShareListPanel(ShareListPanel); });//按钮监听事件
            ShareListPanel.transform.Find("SharePanel/Btnshare1").GetComponent<Image>().color = Color.grey;//让第一个和第二个分享到灰色(默认都为黄色)   
            ShareListPanel.transform.Find("SharePanel/Btnshare2").GetComponent<Image>().color = Color.grey;
            if (parent.name == "SavePanelItem")
            {
                UGUIEventModule.UGUIEventListener.Get(ShareListPanel.transform.Find("SharePanel/Btnshare3").gameObject).onClick = OnShareSceneClick;
                UGUIEventModule.UGUIEventListener.Get(ShareListPanel.transform.Find("SharePanel/Btnshare4").gameObject).onClick = OnShareSceneClick;
            }
            else if (parent.name == "TakePhotoPanel")
            {
                UGUIEventModule.UGUIEventListener.Get(ShareListPanel.transform.Find("SharePanel/Btnshare3").gameObject).onClick = OnShareScenePhotoClick;
                UGUIEventModule.UGUIEventListener.Get(ShareListPanel.transform.Find("SharePanel/Btnshare4").gameObject).onClick = OnShareScenePhotoClick;
            }
            else if (parent.name == string.Empty)
            {

            }
        }
        public void OnShareScenePhotoClick(GameObject go)
        {
            // Shares the photo file at imageUrl; Btnshare3 passes 1 and Btnshare4 passes 0 to
            // ShareImage.
            switch (go.name)
            {
                case "Btnshare3":
                    WTMonoSingleton<Modules.CommonModule.ShareController>.Instance.ShareImage(imageUrl, 1);
                    break;
                case "Btnshare4":
                    WTMonoSingleton<Modules.CommonModule.ShareController>.Instance.ShareImage(imageUrl, 0);
                    break;
                default:
                    break;
            }
        }

        public void ExitSceneShareListPanel(GameObject go)
        {
            // Destroys the panel held in ShareListPanel, not the argument.
            GameObject.Destroy(ShareListPanel);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(ShareListPanel);
        }
        public void OnShareSceneClick(GameObject go)
        {
            // Shares the saved scene by shareID and the typed name; Btnshare3 passes 1 and
            // Btnshare4 passes 0. shareID must already be set by a successful upload.
            switch (go.name)
            {
                case "Btnshare3":
                    WTMonoSingleton<Modules.CommonModule.ShareController>.Instance.ShareSceneURL(shareID, SavePanelInputField.GetComponent<InputField>().text, 1);
                    break;
                case "Btnshare4":
                    WTMonoSingleton<Modules.CommonModule.ShareController>.Instance.ShareSceneURL(shareID, SavePanelInputField.GetComponent<InputField>().text, 0);
                    break;
                default:

                    break;
            }
        }
        #endregion
        #endregion

        #region SLAM功能处理
        #region 初始化完成用户切换到ar场景流程
        /// <summary>
        /// 视图加载
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowModule(bool isShow)
        {
            // Builds the UI on first use.
            if (MainPanel == null)
            {
                Init();
            }
            // When the panel is showing, only a hide request acts. When it is hidden, it takes the
            // state isShow and the resource list is rebuilt, even if isShow is false. Any loaded
            // VuforiaScene is then removed.
            if (MainPanel.activeInHierarchy)
            {
                if (!isShow)
                {
                    MainPanel.SetActive(false);
                    ClientStartManager.ClientStartManager.panelListAnd.Remove(MainPanel);
                }
            }
            else
            {
                MainPanel.SetActive(isShow);
                GetProductData();
                WTDebug.Log("扫一扫场景" + SceneManager.GetSceneByName("VuforiaScene").isLoaded);
                if (SceneManager.GetSceneByName("VuforiaScene").isLoaded)
                {
                    WTDebug.Log("Remote VuforiaScene");
                    ImageTrackinModule.ImageTrackingModuleController.Instance.RemoveVuforiaScene();
                }
            }
        }
        private void OnCamerawaitingOpen(GameObject go)
        {
            // Swaps the Open button for the loading view and loads the AR scene additively.
            // CloseCamerawaiting is started by name so that RemoveARKitScene can stop it with
            // StopCoroutine(string).
            CamerawaitingLoading.SetActive(true);
            CamerawaitingBtn_Open.SetActive(false);
            AddARKitScene();
            StartCoroutine("CloseCamerawaiting");
        }
        private void OnCameraWaitingBack(GameObject go)
        {
            // Leaves from the waiting screen. It shows the tab bar for BusinessID "0" and
            // reapplies the iPhone X insets. It then reopens the resource detail comments panel if
            // that panel exists and is hidden, and otherwise the user's scene panel under the same
            // condition.
            if (GlobalData.BusinessID == "0") { ScenesModuleController.Instance.SceneTableBar.SetActive(true); }
            #region   iPhoneX适配
            if (GlobalData.isIphoneX)
            {
                var rectTransforms = new RectTransform[4] { GameObject.Find("2D_UI").transform.GetChild(0).GetComponent<RectTransform>(), GameObject.Find("2D_UI").transform.GetChild(1).GetComponent<RectTransform>(), GameObject.Find("2D_UI").transform.GetChild(2).GetComponent<RectTransform>(), GameObject.Find("2D_UI").transform.GetChild(3).GetComponent<RectTransform>() };
                foreach (RectTransform rect in rectTransforms)
                {
                    rect.offsetMin = new Vector2(0, 102);
                    rect.offsetMax = new Vector2(0, -72);
                }
            }
            #endregion
            if (RescourcesDetailModule.RescourcesDetailModuleController.Instance.ResourcesDetailsCommentsPanel != null && RescourcesDetailModule.RescourcesDetailModuleController.Instance.ResourcesDetailsCommentsPanel.activeInHierarchy == false)
            {
                ScenesModuleController.Instance.ToggleAssetStoreisOn = true;
                ScenesModuleController.Instance.OnAssetStoreClick(null);
                RescourcesDetailModule.RescourcesDetailModuleController.Instance.ResourcesDetailsCommentsPanel.SetActive(true);
            }
            else if (UserModuleController.Instance.MyScenePanel != null && UserModuleController.Instance.MyScenePanel.activeInHierarchy == false)
            {
                ScenesModuleController.Instance.ToggleUserisOn = true;
                ScenesModuleController.Instance.OnUserModuleClick(null);
                UserModuleController.Instance.MyScenePanel.SetActive(true);
            }
        }
        private IEnumerator CloseCamerawaiting()
        {
            // One second after Open the waiting panel hides. Half a second later the plane-search
            // hint and hand animation appear, but only while PMSB_hand still exists. Auto-rotation
            // is then turned back on.
            yield return new WaitForSeconds(1f);
            Camerawaiting.SetActive(false);
            yield return new WaitForSeconds(0.5f);
            // Unity's overloaded null check also treats a destroyed object as null, so this fails
            // once FoundPlaneSucc has run.
            if (PMSB_hand != null)
            {
                FoundPlaneStart();
                if (SceneManager.GetSceneByName("ARKitScene").isLoaded)
                {
                    PMSB_hand.SetActive(true);
                }
            }
            Screen.orientation = UnityEngine.ScreenOrientation.AutoRotation;//自动屏幕
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = false;
        }
        //找平面
        public void FoundPlaneStart()
        {
            // Shows the plane-search hint only while ARKitScene is loaded.
            if (SceneManager.GetSceneByName("ARKitScene").isLoaded)
            {
                ScenesDiscern.SetActive(true);
            }
        }
        public void FoundPlaneSucc()
        {

            // Runs once a plane is found: prompts success, hides the hint and destroys the hand
            // animation. Init never recreates it, so later CloseCamerawaiting runs skip it.
            WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("场景识别成功");
            WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod(Vector3.zero, 2);
            ScenesDiscern.SetActive(false);
            if (PMSB_hand != null)
            {
                GameObject.Destroy(PMSB_hand);
            }
        }
        #endregion 

        void AddARKitScene()
        {
            WTDebug.Log("SceneManager.GetSceneByName(VuforiaScene).isLoaded:" + SceneManager.GetSceneByName("VuforiaScene").isLoaded);
            // Loads GlobalData.SLAMSceneName on top of the current scenes rather than replacing
            // them.
            SceneManager.LoadScene(GlobalData.SLAMSceneName, LoadSceneMode.Additive);
            IsInitARKitScene = true;
            isShowWait = true;
            WTDebug.Log("AddARKitScene");
            ScenesModuleController.Instance.isCountTime = true;
        }
        public bool ChangeScene()
        {
            // True only when the SLAM scene is loaded and holds at least one placed model. Because
            // of &&, ScenesRoot is looked up only after the first test passes.
            if (SceneManager.GetSceneByName(GlobalData.SLAMSceneName).isLoaded == true && GameObject.Find("ScenesRoot").transform.childCount > 0)
            {
                WTDebug.Log("判断未true");
                return true;
            }
            WTDebug.Log("判断未false");
            return false;

        }
        public void RemoveARKitScene()
        {
            // Stops the pending camera-waiting coroutine and starts unloading the SLAM scene
            // asynchronously. It resets the waiting panel to its opening state and destroys the
            // remote connection object and the location canvas when present.
            StopCoroutine("CloseCamerawaiting");
            WTDebug.Log("ARKit场景" + SceneManager.GetSceneByName("VuforiaScene").isLoaded);
            WTDebug.Log("写在场景");
            SceneManager.UnloadSceneAsync(GlobalData.SLAMSceneName);
            IsInitARKitScene = false;
            Camerawaiting.SetActive(true);
            CamerawaitingLoading.SetActive(false);
            CamerawaitingBtn_Open.SetActive(true);
            if (GameObject.Find("ARKitWorldTrackingRemoteConnection")) GameObject.Destroy(GameObject.Find("ARKitWorldTrackingRemoteConnection"));
            if (ModelController.Instance.LocationDisplayCanvas) GameObject.Destroy(ModelController.Instance.LocationDisplayCanvas);
        }

        #endregion

        #region 解析JSON处理

        /// <summary>
        /// Placements per product id since the last report. Static; OnInitModel fills it and
        /// SendLoadMoudleCount drains it.
        /// </summary>
        public static Dictionary<string, int> SlamLoadModuleCount = new Dictionary<string, int>();
        //SLam购买商品详情发送的数据
        public class DetailData
        {
            /// <summary>
            /// Plain holder for product detail fields, all strings. ToString prints every property
            /// as name:value, separated by semicolons.
            /// </summary>
            public string p_pic1 { get; set; }
            public string p_pic2 { get; set; }
            public string p_pic3 { get; set; }
            public string p_name { get; set; }
            public string p_rating { get; set; }
            public string p_downloads { get; set; }
            public string p_comment_no { get; set; }
            public string p_description { get; set; }
            public string author_name { get; set; }
            public string author_portrait { get; set; }
            public string p_create_date { get; set; }
            public string winAddr { get; set; }
            public string winSize { get; set; }
            public string type1 { get; set; }
            public string type2 { get; set; }
            public string type3 { get; set; }
            public string type4 { get; set; }
            public string fav_status { get; set; }
            public string iosAddr { get; set; }
            public string iosSize { get; set; }
            public string andAddr { get; set; }
            public string andSize { get; set; }
            public override string ToString()
            {
                return string.Format("p_pic1:{0};p_pic2:{1};p_pic3:{2};p_name:{3};p_rating:{4};p_downloads:{5};p_comment_no:{6};p_description:{7};author_name:{8};author_portrait:{9};p_create_date:{10};winAddr:{11};winSize:{12};type1:{13};type2:{14};type3:{15};type4:{16};fav_status:{17};iosAddr:{18};iosSize:{19};andAddr:{20};andSize:{21}", p_pic1, p_pic2, p_pic3, p_name, p_rating, p_downloads, p_comment_no, p_description, author_name, author_portrait, p_create_date, winAddr, winSize, type1, type2, type3, type4, fav_status, iosAddr, iosSize, andAddr, andSize);
            }
        }
        /// <summary>
        /// Element of the save response array. LitJson's JsonMapper fills properties whose names
        /// match the JSON keys, so scene_id and scene_img must keep these names.
        /// </summary>
        public class shareData
        {
            public string scene_id { get; set; }
            public string scene_img { get; set; }
            public override string ToString()
            {
                return string.Format("scene_id:{0};scene_img:{1}", scene_id, scene_img);
            }
        }
        #endregion
    }
}
