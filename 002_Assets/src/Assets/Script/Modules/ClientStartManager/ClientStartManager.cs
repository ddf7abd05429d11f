/*
 * Starts the client when Unity calls Start. It copies the inspector settings and the platform into
 * GlobalData, restores the saved user id, and initializes the modules. It then clears the back
 * stack and enters the business saved in PlayerPrefs, or the platform store if none is saved.
 * Update gives Android-style back navigation by destroying the newest panel in panelListAnd.
 * EnterBusiness and CheckBusiness confirm a business with the server, and HandleScanQRCodeResult
 * reuses them for scanned links.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Assets.Script.Modules.AssetStoreModule;
using Assets.Script.Modules.CommonModule;
using Assets.Script.Modules.RescourcesListModule;
using Assets.Script.Modules.ScenesModule;
using Assets.Script.Modules.UserModule;
using Assets.Script.NetWorkManagerModule;
using LitJson;
using UnityEngine;
using Debug = Assets.Script.Core.Helper.Debug;

namespace Assets.Script.Modules.ClientStartManager
{
    /// <summary>
    /// 客户端启动：设置全局数据，初始化各模块，进入商店
    /// </summary>
    public class ClientStartManager : MonoBehaviour
    {
        /// <summary>服务器地址与资源存储地址，以 "/" 结尾</summary>
        public string severAddress = "";
        public string storageAddress = "";
        /// <summary>AR 场景名</summary>
        public string slamSceneName = "ARKitScene";

        /// <summary>当前打开的面板，安卓返回键关闭最新打开的</summary>
        public static List<GameObject> panelListAnd = new List<GameObject>();
        /// <summary>本机 IP</summary>
        public static string ipAddr = "";

        /// <summary>
        /// Being static, this flag keeps its value while the process runs, so only the first Start
        /// reports IsFirstOpenApp "1".
        /// </summary>
        private static bool isFirstOpenApp = true;

        void Start()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
                GlobalData.Platform = "ios";
            else if (Application.platform == RuntimePlatform.Android)
                GlobalData.Platform = "and";
            else
                GlobalData.Platform = "pc";
            GlobalData.SeverAddress = severAddress;
            GlobalData.StorageAddress = storageAddress;
            GlobalData.UserId = PlayerPrefs.GetString("userid", "0");
            // Login state comes only from whether a user id was saved.
            GlobalData.isLogin = GlobalData.UserId != "0" ? "Success" : "None";
            GlobalData.CurrentState = "None";
            GlobalData.BusinessID = "0";
            GlobalData.SLAMSceneName = slamSceneName;
            GlobalData.IsFirstOpenApp = isFirstOpenApp ? "1" : "0";
            isFirstOpenApp = false;
            ipAddr = GetIpAddress();

            LoadedPicturesData.Instance.Init();
            ShareController.Instance.Init();
            ScenesModuleController.Instance.Init();
            NewsModuleController.Instance.InitNewsPanel();
            if (GlobalData.isLogin == "Success")
                UserModuleController.Instance.RefreshPreson();//记住的用户启动时即按id登录，取得用户名
            // 初始化时建好的（隐藏的）面板不算打开，返回栈从空开始
            panelListAnd.Clear();
            // The saved business sign defaults to empty, which enters the platform store; atStart
            // lets a refused sign fall back to the platform store.
            EnterBusiness(PlayerPrefs.GetString("BusinessID"), "0", true);
        }

        void Update()
        {
            // Count > 1 keeps the bottom panel from being popped. For example, [Store, ClassPanel]
            // becomes [Store]. A destroyed panel reads as null to its controller, which rebuilds
            // it on the next open.
            if (Input.GetKeyDown(KeyCode.Escape) && panelListAnd.Count > 1)
            {
                GameObject panel = panelListAnd[panelListAnd.Count - 1];
                panelListAnd.Remove(panel);
                Destroy(panel);
            }
        }

        /// <summary>
        /// 进入商家：没有商家识别码时进入平台商店，否则向服务器确认入口，"401" 为拒绝（启动时改为进入平台商店）
        /// </summary>
        private static void EnterBusiness(string sign, string entry, bool atStart)
        {
            // An empty sign means the platform store, with BusinessID "0".
            if (string.IsNullOrEmpty(sign))
            {
                GlobalData.BusinessID = "0";
                ScenesModuleController.Instance.GoToAssetStore();
                return;
            }
            CheckBusiness(sign, entry, () =>
            {
                // A refusal falls back to the platform store only at startup; after a scan, the
                // current store is kept.
                if (atStart)
                    EnterBusiness(string.Empty, entry, true);
            }, (BusinessId[] business) =>
            {
                // The sign is saved so the next launch re-enters this business. The business id
                // comes from the first returned entry, and the theme is set up only for a nonzero
                // id.
                PlayerPrefs.SetString("BusinessID", sign);
                GlobalData.BusinessID = business[0].user_id;
                if (GlobalData.BusinessID != "0")
                {
                    AssetStoreModuleControllerBusiness.Instance.Init(business[0].user_theme);
                }
                ResourcesListModuleController.Instance.Init();//按商家主题放置资源列表按钮，并打开链接留下的分享场景
                ScenesModuleController.Instance.GoToAssetStore();
            });
        }

        /// <summary>
        /// 向服务器确认商家入口：出错或 "401" 为拒绝，提示后调用 refused；否则把商家信息交给 entered
        /// </summary>
        public static void CheckBusiness(string sign, string entry, System.Action refused, System.Action<BusinessId[]> entered)
        {
            // All three fields are staged before WriteSend so they go with the BusinessState
            // request.
            NetWorkManagerModuleController.Instance.WriteData("company_sign", sign);
            NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
            NetWorkManagerModuleController.Instance.WriteData("entry", entry);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_BusinessState), (object obj) =>
            {
                WWW www = obj as WWW;
                Debug.Log("商家入口：" + www.text);
                // A network error or a body of "401" counts as refusal; both show the same prompt
                // before refused runs.
                if (www.error != null || www.text == "401")
                {
                    PromptModuleController.Instance.PromptMessage.Enqueue("无法进入该商家");
                    PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
                    refused();
                    return;
                }
                entered(JsonMapper.ToObject<BusinessId[]>(www.text));
            });
        }

        /// <summary>
        /// 启动时扫描商家二维码的结果：链接中 "=" 之后是商家识别码
        /// </summary>
        public static void HandleScanQRCodeResult(string text, string entry)
        {
            // The text must contain both "?" and "="; the sign is the part after the first "=".
            // For example, "...?sign=AB12" gives "AB12", and a later "=" would cut the sign short.
            if (!text.Contains("?") || !text.Contains("="))
                return;
            EnterBusiness(text.Split('=')[1], entry, false);
        }

        public static void ClearList()
        {
            panelListAnd.Clear();
        }

        /// <summary>
        /// 开启门帘效果
        /// </summary>
        public static void ShowOcclusion(GameObject go)
        {
            go.SetActive(true);
        }

        private static string GetIpAddress()
        {
            IPAddress address = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            return address != null ? address.ToString() : "127.0.0.1";
        }
    }
}
