/*
 * Turns incoming app-open URLs into actions and sends the app's share and third-party login calls
 * through a platform component. OpenIosApp parses a "searchar:" URL, compares the entry sign in it
 * with the BusinessID kept in PlayerPrefs, and then either shows a product or scene right away,
 * keeps the request in GlobalData.Message, or asks the server about the business through DealEntry
 * and reloads the Client scene. ResetObject and LoadScene tear down the module controller
 * singletons before that reload. Init must run before any share or login method, because it
 * fetches the ThirdPlatform component into ssdk and registers the three result handlers. The plain
 * classes at the end are JSON data shapes, and GetShareScene reads SceneImgData from the server.
 */
using UnityEngine;
using LitJson;
using System.Linq;
using System;
using Assets.Script.NetWorkManagerModule;
using UnityEngine.UI;
using BayatGames.SaveGameFree.Examples;
using Vuforia;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Runtime.InteropServices;
using Assets.Script.Modules.ClientStartManager;
using Assets.Script.Modules.UserModule;
using Assets.Script.Modules.SLamModule;
using Assets.Script.Modules.RescourcesDetailModule;
using Assets.Script.Modules.RescourcesListModule;
using Assets.Script.Modules.ScenesModule;
using Assets.Script.Modules.AssetStoreModule;
using Assets.Script.Modules.ImageTrackinModule;
using WTFramework;

namespace Assets.Script.Modules.CommonModule
{
    /// <summary>
    /// Singleton controller. Its methods share the ssdk field, the PlayerPrefs key "BusinessID" and
    /// GlobalData.Message with the rest of the client.
    /// </summary>
    public class ShareController : WTMonoSingleton<ShareController>
    {
        /// <summary>
        /// "__Internal" makes Unity bind the call to native code linked into the app itself, so the
        /// symbol must exist in the native build of the player.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void _GetURLString();

        /// <summary>
        /// Public wrapper over the native call. Callers outside this class use this and never touch
        /// the extern declaration.
        /// </summary>
        public static void GetURLString()
        {
            _GetURLString();
        }
        /// <summary>
        /// Stays null until Init runs. Every share and login method dereferences it.
        /// </summary>
        private ThirdPlatform ssdk;
        /// <summary>
        /// 打开app
        /// </summary>
        /// <param name="parmaters"></param>
        public void OpenIosApp(string parmaters)
        {
            Debug.Log("openUrl传过来的字符串为： " + parmaters);
            // Only URLs whose text before the first ':' is exactly "searchar" and that contain a
            // query mark are handled. Anything else leaves this method without effect.
            if (parmaters.Split(':')[0] == "searchar" && parmaters.Contains("?"))
            {
                Debug.Log("parmaters.Split('?')[1].Split('=')[0]： " + parmaters.Split('?')[1].Split('=')[0]);
                string str_id = parmaters.Split('?')[1];
                // The business sign stored by the last successful entry. It is compared below to
                // decide whether a reload is needed.
                string businessID = PlayerPrefs.GetString("BusinessID");
                Debug.Log(str_id.Split('=').Length);
                // With no '&' the query is a single key=value pair. For "company_sign=abc",
                // Split('=')[1] is the sign "abc".
                if (!str_id.Contains("&"))
                {
                    //这里部分的入口逻辑是： 入口为0或1，记录历史的商家入口id，如果进入的是同一个商家，就不用刷新页面，如果是不同的商家，就重新加载页面
                    if (str_id.Split('=')[1] == businessID)
                    {
                        Debug.Log("正在该商家下");
                    }
                    else
                    {
                        // The business state is requested first, and the stored sign is switched
                        // only after that reply arrives.
                        DealEntry(str_id.Split('=')[1], (object obj) =>
                        {
                            WWW www = obj as WWW;
                            // A reply text of "401" leaves the stored sign and the current scene
                            // untouched.
                            if (www.text == "401")
                            {

                            }
                            else
                            {
                                // The new sign is stored before the delayed reload, so the rebuilt
                                // scene reads the new value.
                                PlayerPrefs.SetString("BusinessID", str_id.Split('=')[1]);
                                // Invoke looks up LoadScene by its name string and calls it half a
                                // second later on this component. Renaming LoadScene without
                                // updating this string stops the call from happening.
                                Invoke("LoadScene", 0.5f);
                            }
                        });
                    }
                }
                else
                {
                    // In the two-pair form, Split('=') cuts "SceneID=42&company_sign=abc" into
                    // "SceneID", "42&company_sign" and "abc", so index 2 is the sign after the
                    // second '='.
                    if(str_id.Split('=')[2] == businessID)
                    {
                        // The key of the first pair picks the kind of share. For
                        // "ResourcesID=7&company_sign=abc" the key is "ResourcesID" and the id is
                        // "7".
                        if(str_id.Split('&')[0].Split('=')[0] == "ResourcesID")
                        {
                            //这里处理情境页的分享，ResourcesID,就是存一个全局变量，到资源列表的时候判断就可以了
                            Debug.Log("ResourcesID:" + str_id.Split('&')[0].Split('=')[1]);
                            // A sign equal to this literal selects the RPC_C2G_ProductDetailsNew
                            // request and RescourcesDetailModuleController. Any other sign selects
                            // the Business variants further down.
                            if(str_id.Split('=')[2] == "qwerty")
                            {
                                // The product detail can be shown now only if the store module
                                // object exists in the scene. Otherwise the "ResourcesID=..." pair
                                // is kept for later.
                                if (GameObject.Find("AssetStoreModuleController") != null)
                                {
                                    // The three fields are written before WriteSend is called,
                                    // which is the same order every request in this file uses.
                                    NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
                                    NetWorkManagerModuleController.Instance.WriteData("pid", str_id.Split('&')[0].Split('=')[1]);
                                    NetWorkManagerModuleController.Instance.WriteData("platform", GlobalData.Platform);
                                    ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_ProductDetailsNew), (Obj) => {
                                        WWW productDetails = Obj as WWW;
                                        Debug.Log("RPC_C2G_ProductDetails:" + productDetails.text);
                                        // A reply text of "error" ends the callback before any
                                        // detail panel is opened.
                                        if (productDetails.text == "error")
                                        {
                                            return;
                                        }
                                        //ResourcesID存在
                                        RescourcesDetailModuleController.Instance.Show(true, productDetails.text, null, false);
                                        // pid is set after Show has been called with the reply
                                        // text.
                                        RescourcesDetailModuleController.Instance.pid = str_id.Split('&')[0].Split('=')[1];
                                        Debug.Log("RescourcesDetailModuleController.Instance.ResourcesID:" + str_id.Split('&')[0].Split('=')[1]);

                                    });
                                }
                                else
                                {
                                    //资源列表如果没有这个资源点，就存这个
                                    GlobalData.Message = str_id.Split('&')[0];
                                }

                            }
                            else
                            {
                                // Same decision as the branch above with the test inverted: no
                                // store module means the pair is kept in GlobalData.Message.
                                if (GameObject.Find("AssetStoreModuleController") == null)
                                {
                                    GlobalData.Message = str_id.Split('&')[0];
                                }
                                else
                                {
                                    NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
                                    NetWorkManagerModuleController.Instance.WriteData("pid", str_id.Split('&')[0].Split('=')[1]);
                                    NetWorkManagerModuleController.Instance.WriteData("platform", GlobalData.Platform);
                                    ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_ProductDetailsBusiness), (Obj) =>
                                    {
                                        WWW productDetails = Obj as WWW;
                                        Debug.Log("RPC_C2G_ProductDetails:" + productDetails.text);
                                        // In this path the reply text that stops the callback is
                                        // "20", not "error".
                                        if (productDetails.text == "20")
                                        {
                                            return;
                                        }
                                        //ResourcesID存在
                                        ResourcesDetailModuleControllerBusiness.Instance.Show(true, productDetails.text, null, false);
                                        // The Business detail controller gets the pid, separate
                                        // from RescourcesDetailModuleController.
                                        ResourcesDetailModuleControllerBusiness.Instance.pid = str_id.Split('&')[0].Split('=')[1];
                                        Debug.Log("RescourcesDetailModuleController.Instance.ResourcesID:" + str_id.Split('&')[0].Split('=')[1]);

                                    });
                                }
                            }
                                
                        }
                        else if (str_id.Split('&')[0].Split('=')[0] == "SceneID")
                        {
                            // Both the named scene object and the singleton instance must exist
                            // before the receive panel is built. A missing list keeps
                            // "SceneID=..." in GlobalData.Message.
                            if (GameObject.Find("ResourcesListModuleController") != null&& ResourcesListModuleController.Instance !=null)
                            {
                                //信息 SceneID=42&company_sign=qwerty
                                Debug.Log("信息++++++"+ str_id);
                                // The second piece of the first pair is the scene id, for example
                                // "42" from "SceneID=42".
                                GetShareScene(str_id.Split('&')[0].Split('=')[1]);
                            }
                            else
                            {
                                GlobalData.Message = str_id.Split('&')[0];
                            }
                        }
                    }
                    else
                    {
                        //点击情景这部分，点击情景过的同时，判断下
                        DealEntry(str_id.Split('=')[2], (object obj) =>
                        {
                            // This branch runs when the URL's sign differs from the stored one, so
                            // the app switches business before it handles the shared item.
                            WWW www = obj as WWW;
                            if (www.text == "401")
                            {

                            }
                            else
                            {
                                // Only a reply other than "401" switches business.
                                Debug.Log("识别码不一致++++++++++++++");
                                // The new sign is stored, and the pending "SceneID=..." or
                                // "ResourcesID=..." pair is put in GlobalData.Message before the
                                // scene is reloaded.
                                PlayerPrefs.SetString("BusinessID", str_id.Split('=')[2]);
                                GlobalData.Message = str_id.Split('&')[0];
                                Destroy(GameObject.Find("Client"));
                                ResetObject();
                                // Unlike the single-pair path, this reload happens at once rather
                                // than through Invoke.
                                SceneManager.LoadScene("Client"); 
                            }
                        });
                    }
                    }

            }

        }
        
        //处理入口逻辑
        public void DealEntry(string sign,Action<object> callback)
        {
            // The sign, the current user and entry "0" are written as request fields, then
            // RPC_C2G_BusinessState is sent. The caller's callback receives the raw WWW reply
            // object.
            NetWorkManagerModuleController.Instance.WriteData("company_sign", sign);
            NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
            NetWorkManagerModuleController.Instance.WriteData("entry", "0");
            // The callback runs when the coroutine task finishes. DealEntry itself returns before
            // any reply arrives.
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_BusinessState), callback);
           
        }
        //重启资源，删除当前商家的所有数据，重启加载资源列表
        public void LoadScene()
        {
            // The same teardown and reload as the sign-mismatch path, but called through Invoke
            // from the single-pair entry.
            Destroy(GameObject.Find("Client"));
            ResetObject();
            SceneManager.LoadScene("Client");
        }
        //清除场景与模型的本地化数据
        public void ResetObject()
        {
                // Running coroutine tasks are stopped first, before any module controller is
                // disposed.
                ACoroutineManager.StopAllCoroutineTask();
            // Each module is found by the exact name of its GameObject. Dispose is called on the
            // singleton before its object is destroyed. A module that is not in the scene is
            // skipped.
            if (GameObject.Find("ScenesModuleController") != null)
            {
                ScenesModuleController.Instance.Dispose();
                // DestroyImmediate removes the object within this call rather than at the end of
                // the frame, so later Find calls in this method no longer see it.
                DestroyImmediate(GameObject.Find("ScenesModuleController"));
            }
            if (GameObject.Find("AssetStoreModuleController") != null)
            {
                AssetStoreModuleController.Instance.Dispose();
                DestroyImmediate(GameObject.Find("AssetStoreModuleController"));
            }
            if (GameObject.Find("AssetStoreModuleControllerBusiness") != null)
            {
                AssetStoreModuleControllerBusiness.Instance.Dispose();
                DestroyImmediate(GameObject.Find("AssetStoreModuleControllerBusiness"));
            }
            if (GameObject.Find("ARKitSLamModuleController") != null)
            {
                ARKitSLamModuleController.Instance.Dispose();
                DestroyImmediate(GameObject.Find("ARKitSLamModuleController"));
            }
            if (GameObject.Find("ImageTrackingModuleController") != null)
            {
                ImageTrackingModuleController.Instance.Dispose();
                DestroyImmediate(GameObject.Find("ImageTrackingModuleController"));
            }
            if (GameObject.Find("RescourcesDetailModuleController") != null)
            {
                RescourcesDetailModuleController.Instance.Dispose();
                DestroyImmediate(GameObject.Find("RescourcesDetailModuleController"));
            }
            if (GameObject.Find("ResourcesDetailModuleControllerBusiness") != null)
            {
                ResourcesDetailModuleControllerBusiness.Instance.Dispose();
                DestroyImmediate(GameObject.Find("ResourcesDetailModuleControllerBusiness"));
            }
            if (GameObject.Find("ResourcesListModuleController") != null)
            {
                ResourcesListModuleController.Instance.Dispose();
                DestroyImmediate(GameObject.Find("ResourcesListModuleController"));
            }
            if (GameObject.Find("PromptModuleController") != null)
            {
                PromptModuleController.Instance.Dispose();
                DestroyImmediate(GameObject.Find("PromptModuleController"));
            }
            if (GameObject.Find("UserModuleController") != null)
            {
                UserModuleController.Instance.Dispose();
                DestroyImmediate(GameObject.Find("UserModuleController"));
            }
            // The list ends with this controller's own object. The code of the calling method
            // still runs after ResetObject returns.
            if (GameObject.Find("ShareController") != null)
            {
                ShareController.Instance.Dispose();
                DestroyImmediate(GameObject.Find("ShareController"));
            }

        }
        /// <summary>
        /// Builds a confirmation panel for a shared scene, then fills in its name and icon from two
        /// chained server requests.
        /// </summary>
        public void GetShareScene(string id)
        {
            Debug.Log("SceneID:" + id);
            // The prefab is loaded from a Resources path and instantiated. The copy is renamed so
            // that it can be found under a fixed name.
            GameObject ReceivePanel = Resources.Load("UI/2_SLamModule/Main/ReceivePanelItem") as GameObject;
            ReceivePanel = GameObject.Instantiate(ReceivePanel);
            ReceivePanel.name = "MainReceivePanelItem";
            // The panel is attached to the UI layer and stretched over it only if that layer
            // exists. Otherwise it stays at the scene root.
            GameObject temp = GameObject.Find("2D_UI/Layer_4");
            if (temp != null)
            {
                ReceivePanel.transform.SetParent(temp.transform);
                UITools.FullParent(ReceivePanel);
            }
            // The panel is also registered in the start manager's shared panel list.
            ClientStartManager.ClientStartManager.panelListAnd.Add(ReceivePanel);
            // The Btn_Share button is wired to close the panel without accepting the scene.
            ReceivePanel.transform.Find("BottomReceivePanel/Btn_Share").GetComponent<Button>().onClick.AddListener(() =>
            {
                CancelSceneAccept(ReceivePanel);
            });
            // The Btn_Save button accepts the scene with the id captured here.
            ReceivePanel.transform.Find("BottomReceivePanel/Btn_Save").GetComponent<Button>().onClick.AddListener(() =>
            {
                AcceptScene(ReceivePanel, id);
            });
            //获取场景信息

            NetWorkManagerModuleController.Instance.WriteData("scene_id", id);
            // The reply is parsed as a JSON array of SceneImgData, and only its first element is
            // used for the title and the icon path.
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_Get_Scene_Img), (object Obj2) =>
            {
                WWW handle2 = Obj2 as WWW;
                Debug.Log("獲取場景圖標" + handle2.text);
                SceneImgData[] value2 = JsonMapper.ToObject<SceneImgData[]>(handle2.text);
                ReceivePanel.transform.Find("TextRemake").GetComponent<Text>().text = value2[0].scene_name;
                //获取场景图标
                ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.get_imageSever("/" + "admin_panel" + "/" + value2[0].scene_img), (object textureobj) =>
                {
                    Debug.Log("下載圖標：" + "/" + "admin_panel" + "/" + value2[0].scene_img);
                    WWW textureHandle = textureobj as WWW;
                    // The downloaded texture is put on the panel's RawImage once the second
                    // request finishes.
                    ReceivePanel.transform.Find("BtnMode/RawImage").GetComponent<RawImage>().texture = textureHandle.texture;
                });
            });
        }
        /// <summary>
        /// Closing without accepting only destroys the panel object.
        /// </summary>
        public void CancelSceneAccept(GameObject go)
        {
            Destroy(go);
        }
        /// <summary>
        /// Accepting loads the scene at once when the resource list module is present. Otherwise
        /// only the id is recorded. The panel is destroyed in both cases.
        /// </summary>
        public void AcceptScene(GameObject go, string id)
        {

            Debug.Log("得到的场景id：" + id + "资源列表单利状态" + ResourcesListModuleController.Instance);
            // Same presence test as in OpenIosApp: the scene object and the singleton must both be
            // non-null.
            if (GameObject.Find("ResourcesListModuleController") != null&& ResourcesListModuleController.Instance != null)
            {
                Debug.Log("资源列表不为null");
                NetWorkManagerModuleController.Instance.WriteData("scene_id", id);
                // The scene data arrives as text and is handed to the list's LoadJson coroutine
                // with the "share" marker. The coroutine runs on this controller, not on the list.
                ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_Get_scene), (Obj) =>
                {
                    WWW productDetails = Obj as WWW;
                    Debug.Log("Protocol.RPC_C2G_Get_scene得到分享场景" + productDetails.text);
                    StartCoroutine(ResourcesListModuleController.Instance.LoadJson(productDetails.text, id, "share"));
                });
            }
            else
            {
                //如果没有场景列表，就记录id，共享场景
                Debug.Log("资源列表为null:SceneID = "+ id);
                // Stored in the same "SceneID=<id>" form that OpenIosApp writes, for example
                // "SceneID=42".
                GlobalData.Message = "SceneID="+ id;
            }

            // The panel is destroyed right away, before the scene request replies. The callback
            // does not use the panel.
            Destroy(go);
        }
        // Use this for initialization
        public void Init()
        {
            // Takes the ThirdPlatform component from a scene object found by name, then routes
            // share, authorization and user-info results to this controller's three handlers.
            ssdk = GameObject.Find("ShareSDK").GetComponent<ThirdPlatform>();
            ssdk.shareHandler = new ThirdEvent(this.OnShareResultHandler);
            ssdk.authHandler = new ThirdEvent(this.OnAuthResultHandler);
            ssdk.userInfoHandler = new ThirdEvent(this.GetUserInfoResultHandle);
        }

        // Update is called once per frame
        void Update()
        {


        }
        /// <summary>
        /// 分享网页资源
        /// </summary>
        /// <param name="scene">ios为分享类型-》-1复制到剪切板，0新浪微博，1微信好友，2微信朋友圈，3qq空间，4QQ好友</param>
        /// <param name="ResourcesID">网页的ID</param>
        public void ShareContentURL(string ResourcesID, string ResourcesName, string icon,int scene)
        {
            // The title is the resource name. The text is a fixed phrase around
            // GlobalData.UserName.
            string title = ResourcesName;
            string text = "来自" + GlobalData.UserName + "的分享";
            // Icon address is StorageAddress, then the products path, then the icon name. Link
            // address is SeverAddress, then the share path, then the resource id.
            string imageURL = GlobalData.StorageAddress + Protocol.RPC_C2G_Products + icon;
            string url = GlobalData.SeverAddress + Protocol.RPC_C2G_ShareProduct + ResourcesID;
            ssdk.IOSShareWeb(title, text, imageURL, url, scene);
        }
        /// <summary>
        /// 分享网页
        /// </summary>
        /// <param name="scene">ios为分享类型-》-1复制到剪切板，0新浪微博，1微信好友，2微信朋友圈，3qq空间，4QQ好友</param>
        /// <param name="id">网页的ID</param>
        public void ShareInformation(string title,string description,string icon,string id,int scene)
        {
            // Same pattern as ShareContentURL, but with the news-picture path for the image, the
            // information share path for the link, and caller-supplied title and description.
            string imageURL = GlobalData.StorageAddress + Protocol.RPC_C2G_NewsPics + icon;
            string url = GlobalData.SeverAddress + Protocol.RPC_C2G_ShareInformation + id;
            ssdk.IOSShareWeb(title, description, imageURL, url, scene);
        }
        /// <summary>
        /// 分享场景
        /// </summary>
        /// <param name="scene">ios为分享类型-》-1复制到剪切板，0新浪微博，1微信好友，2微信朋友圈，3qq空间，4QQ好友</param>
        /// <param name="SceneID">场景的ID</param>
        public void ShareSceneURL(string SceneID, string SceneName,int scene)
        {
            string title = SceneName;
            string text = "来自" + GlobalData.UserName + "的分享";
            // The image comes from ARKitSLamModuleController.Instance.shareImg, so that singleton
            // must exist when a scene is shared.
            string imageURL = GlobalData.SeverAddress + "admin_panel/" + ARKitSLamModuleController.Instance.shareImg;
            string url;
            // The choice reads GlobalData.BusinessID, while the non-"0" link appends the sign
            // stored in PlayerPrefs under "BusinessID".
            if (GlobalData.BusinessID == "0")
            {
                // Adds a timestamp in year-month-day-hour-minute-second form to the link as
                // "nowtime", so links shared at different seconds differ.
                string time = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
                url = GlobalData.SeverAddress + Protocol.RPC_C2G_ShareScene + SceneID + "&nowtime=" + time;
            }
            else
            {
                url = GlobalData.SeverAddress + Protocol.RPC_C2G_ShareBusinessScene + SceneID + "&company_sign=" + PlayerPrefs.GetString("BusinessID");
            }
            ssdk.IOSShareWeb(title, text, imageURL, url, scene);
        }
        /// <summary>
        /// 分享图片
        /// </summary>
        /// <param name="type">ios为分享类型-》-1复制到剪切板，0新浪微博，1微信好友，2微信朋友圈，3qq空间，4QQ好友</param>
        /// <param name="imageUrl">图片地址</param>
        public void ShareImage(string imageUrl, int type)
        {
            // Passes the image address and the share type straight to the platform component.
            ssdk.IOSShareImage(imageUrl, type);
        }
        public void ShareCompanyInformation(string companyID, string companyName, string icon,int scene)
        {
            string title = companyName;
            string text = "来自" + GlobalData.UserName + "的分享";
            string imageURL = GlobalData.StorageAddress + Protocol.RPC_C2G_Image + icon;
            // The link ends with the business sign from PlayerPrefs, not with a value passed in by
            // the caller.
            string url = GlobalData.SeverAddress + Protocol.RPC_C2G_ShareUserWebsite + PlayerPrefs.GetString("BusinessID");

            ssdk.IOSShareWeb(title, text, imageURL, url, scene);
        }

        /// <summary>
        /// 携带类型登录在app控制
        /// </summary>
        /// <param name="type">携带第三方id的类型</param>
        public void ThirdToLogin(int type)
        {
            // Only starts authorization. The result comes back through OnAuthResultHandler, which
            // Init registers.
            ssdk.GetAuth();
        }
        private void OnShareResultHandler(string state)
        {
            // Share results are only logged.
            Debug.Log(state);

        }

        private void OnAuthResultHandler(string state)
        {
            // The result string is parsed as JSON into WXAuthInfo by LitJson, which matches JSON
            // member names to the field names openid and access_token.
            WXAuthInfo authorizationInfo = JsonMapper.ToObject<WXAuthInfo>(state);
            // The openid is stored in PlayerPrefs before the login call, so it is kept even if
            // that call does not finish.
            PlayerPrefs.SetString("WeChat", authorizationInfo.openid);
            // Logs in through UserModuleController with the openid, the access token and the fixed
            // type value 22.
            UserModuleController.Instance.ThirdAuthorizedToLogin(authorizationInfo.openid, 22, authorizationInfo.access_token);
        }

        private void GetUserInfoResultHandle(string openid)
        {
            // Called with an openid that was already known. It logs in through the unauthorized
            // path with the same type value 22.
            Debug.Log("记录的微信id" + openid);
            UserModuleController.Instance.ThirdUnauthorizedToLogin(openid, 22);
        }
        /// <summary>
        /// 取消授权
        /// </summary>
        public void CancelAuthorized()
        {
            // Sets the stored "userid" to "0" and changes no other stored value.
            PlayerPrefs.SetString("userid", "0");
        }

    }
}
//推荐数据
public class RecommendData
{
    /// <summary>
    /// JSON data shape. LitJson's JsonMapper fills these public properties by matching JSON member
    /// names, so renaming a property stops that field from being filled.
    /// </summary>
    public string pid { get; set; }      //资源ID（cpc_pid） 
    public string p_name { get; set; }  //资源名称（p_name）    
    public string p_pic { get; set; }   //资源图片 （p_pic） 
    public string p_rating { get; set; }   //资源评星 
    public string winAddr { get; set; }   //win地址（cpc_win_addr）     
    public string winSize { get; set; }   //win大小 （cpc_win_size）    
    public string type1 { get; set; }   //销售类型
    public string type2 { get; set; }   //销售类型
    public string type3 { get; set; }   //销售类型
    public string type4 { get; set; }   //销售类型
    public override string ToString()
    {
        // ToString prints all ten fields in declaration order, for logging.
        return string.Format("pid:{0};p_name:{1};p_pic:{2};p_rating:{3};winAddr:{4};winSize:{5};type1:{6};type2:{7};type3:{8};type4:{9}", pid, p_name, p_pic, p_rating, winAddr, winSize, type1, type2, type3, type4);
    }
}
//热门标签
public class HotTagsData
{
    /// <summary>
    /// Single-field shape for a hot tag, filled by name like the other data classes.
    /// </summary>
    public string tg_subname { get; set; }   //标签名称 
    public override string ToString()
    {
        return string.Format("tg_subname:{0}", tg_subname);
    }
}
//大图推荐
public class bannerData
{
    /// <summary>
    /// Banner entry. product_id links the banner to a resource, and ban_gid is kept as text.
    /// </summary>
    public string ban_id { get; set; }          //大图推荐ID（ban_id） 
    public string ban_thumbnail { get; set; }  //图片（ban_thumbnail）          
    public string product_id { get; set; }   //关联素材 （product_id） 
    public string ban_gid { get; set; }   //重定向方式 （ban_gid）   
    public override string ToString()
    {
        return string.Format("ban_id:{0};ban_thumbnail:{1};product_id:{2};ban_gid:{3}", ban_id, ban_thumbnail, product_id, ban_gid);
    }
}

//资源的通用信息
public class categoryData
{
    /// <summary>
    /// All values are kept as strings, including sizes, ratings, scale and rotation, so callers
    /// convert them themselves.
    /// </summary>
    public string pid { get; set; }   //资源id （pid）
    public string p_name { get; set; }   //资源名称 （p_name）
    public string p_pic { get; set; }   //资源图片（p_pic） 
    //数据库存在
    public string iosAddr { get; set; }   //ios地址 （cpc_ios_addr）
    public string andAddr { get; set; }   //android地址 （cpc_and_addr）
    public string winAddr { get; set; }   //win地址 （cpc_win_addr）
    public string iosSize { get; set; }   //ios大小 （cpc_ios_size）
    public string andSize { get; set; }   //android大小 （cpc_and_size）
    public string winSize { get; set; }   //win大小 （cpc_win_size）
    //销售方式的销售类型
    public string type1 { get; set; }   //销售类型
    public string type2 { get; set; }   //销售类型
    public string type3 { get; set; }   //销售类型
    public string type4 { get; set; }   //销售类型
    //数据库存在
    public string p_comp_category { get; set; }   //资源所属类型（p_comp_category）
    public string p_comments_rating { get; set; }   //资源评星（p_comments_rating）
    public string p_scale { get; set; }   //资源原始大小（p_scale）
    public string p_rotation { get; set; }   //资源原始角度（p_rotation）
    public override string ToString()
    {
        // The formatted text lists fields up to p_comments_rating. p_scale and p_rotation do not
        // appear in it.
        return string.Format("[categoryData: pid={0}, p_name={1}, p_pic={2}, iosAddr={3}, andAddr={4}, winAddr={5}, iosSize={6}, andSize={7}, winSize={8}, type1={9}, type2={10}, type3={11}, type4={12}, p_comp_category={13}, p_comments_rating={14}]", pid, p_name, p_pic, iosAddr, andAddr, winAddr, iosSize, andSize, winSize, type1, type2, type3, type4, p_comp_category, p_comments_rating);
    }
}
//专辑数据推荐
public class CompilationsData
{
    /// <summary>
    /// Album summary made of an id and a thumbnail name.
    /// </summary>
    public string col_id { get; set; }      //专辑id 
    public string col_thumbnail { get; set; }  //略缩图（col_thumbnail） 
    public override string ToString()
    {
        return string.Format("col_id:{0};col_thumbnail:{1}", col_id, col_thumbnail);
    }
}
//专辑详情
public class CompilationsDetailData
{
    /// <summary>
    /// Album detail shape. Its pid, p_name and p_pic names match those in the resource classes.
    /// </summary>
    public string col_show_img { get; set; }      //展示图（col_show_img）
    public string col_online_time { get; set; }
    public string author_name { get; set; }
    public string author_portrait { get; set; }
    public string pid { get; set; }
    public string p_name { get; set; }
    public string p_pic { get; set; }
    public string col_detail { get; set; }   //（col_detail）
    public string comp_sign { get; set; }
    public override string ToString()
    {
        return string.Format("col_show_img:{0};col_online_time:{1};author_name:{2};author_portrait:{3};pid:{4};p_name:{5};p_pic:{6};col_detail:{7};comp_sign:{8}", col_show_img, col_online_time, author_name, author_portrait, pid, p_name, p_pic, col_detail, comp_sign);
    }
}
//商家
public class BussinessData
{
    /// <summary>
    /// Business summary. ToString prints the name, logo, nickname and theme but not comp_industry.
    /// </summary>
    public string comp_name { get; set; }
    public string comp_logo { get; set; }
    public string comp_nickname { get; set; }
    public string comp_theme { get; set; }
    public string comp_industry { get; set; }
    public override string ToString()
    {
        return string.Format("comp_name:{0};comp_logo:{1};comp_nickname:{2};comp_theme:{3}", comp_name, comp_logo, comp_nickname, comp_theme);
    }
}
//企业商家信息
public class CompanyInformationData
{
    /// <summary>
    /// Company profile fields, filled by name. ToString stops at comp_contacts_person.
    /// </summary>
    public string comp_name { get; set; }                      //企业名称
    public string comp_logo { get; set; }                  //企业图标
    public string comp_url { get; set; }                      //企业网址
    public string comp_industry { get; set; }               //企业行业
    public string comp_intro { get; set; }                     //企业简介
    public string comp_address { get; set; }                //企业地址
    public string comp_contact { get; set; }                   //企业联系方式
    public string comp_city { get; set; }                         //企业城市
    public string comp_contacts_person { get; set; } //企业联系人
    public string comp_vr { get; set; }      //vr
    public string p_material { get; set; }      //p_material
    public override string ToString()
    {
        return string.Format("comp_name:{0};comp_logo:{1};comp_url:{2};comp_industry:{3};comp_intro:{4};comp_address:{5};comp_contact:{6};comp_city:{7};comp_contacts_person:{8}", comp_name, comp_logo, comp_url, comp_industry, comp_intro, comp_address, comp_contact, comp_city, comp_contacts_person);
    }
}
//商家分类名字
public class ShowCategoryData
{
    /// <summary>
    /// Category name only.
    /// </summary>
    public string cpc_name { get; set; }   //分类名称 
    public override string ToString()
    {
        return string.Format("cpc_name:{0}", cpc_name);
    }
}
//商家认证信息
public class ViewBusinessData
{
    /// <summary>
    /// Business verification record with no ToString override, so logging it prints the type name.
    /// </summary>
    public string user_sign { get; set; }   //商家标识码
    public string user_name { get; set; }   //商家名称
    public string user_img { get; set; }   //商家头像
    public string user_id { get; set; }   //商家ID
}
//足迹资料记录
public class ViewHistoryProducts
{
    /// <summary>
    /// History entry for a viewed resource. It carries both pid and cpv_pid as separate fields.
    /// </summary>
    public string pid { get; set; }      //资源id 
    public string p_name { get; set; }  //名称（p_name） 
    public string p_pic { get; set; }   //封面路径（p_pic） 
    public string p_create_date { get; set; }   //时间（p_create_date）   
    public string p_views { get; set; }   //浏览量（p_views）   
    public string industry_name { get; set; }   //行业分类（industry_name） 
    public string user_name { get; set; }   //用户（user_name）   
    public string user_img { get; set; }   //用户头像（user_img）   
    public string cpv_pid { get; set; }    //资源id（cpv_pid）    
    public string cpv_date { get; set; }   //时间（cpv_date） 
    public string user_sign { get; set; }   //入口标识码 
}
//我的足迹文章
public class ViewHistoryNews
{
    /// <summary>
    /// History entry for a viewed article. All counters, such as views, likes and comments, are
    /// strings.
    /// </summary>
    public string nid { get; set; }      //文章id 
    public string n_title { get; set; }  //名称（n_title） 
    public string n_cover { get; set; }   //封面路径（n_cover）
    public string n_content { get; set; }   //n_content        
    public string n_video { get; set; }   //n_video 
    public string n_vid_cover { get; set; }   //n_vid_cover   
    public string n_industry { get; set; }   //n_industry   
    public string uid { get; set; }   // uid  
    public string n_introduce_time { get; set; }   //n_introduce_time 
    public string n_admin { get; set; }   //n_admin   
    public string n_views { get; set; }   //浏览量（n_views）   
    public string n_likes { get; set; }   //赞（n_likes）   
    public string n_comments { get; set; }   //posts数（n_comments）  
    public string n_auditing { get; set; }   //n_auditing  
    public string nl_id { get; set; }   //nl_id  
    public string nl_origin { get; set; }   //nl_origin   
    public string industry_name { get; set; }   //行业分类（industry_name） 
    public string n_author { get; set; }   //作者（n_author）   
    public string user_sign { get; set; }   //企业标识码   
    public string n_logo { get; set; }   //n_logo   
    public string cnv_nid { get; set; }    //文章id（cnv_nid）    
    /// <summary>
    /// The property name is cpv_date while its comment names cnv_date, and mapping goes by the
    /// property name.
    /// </summary>
    public string cpv_date { get; set; }   //时间（cnv_date） 
}
//本地化场景
public class MyClassData
{
    /// <summary>
    /// Saved scene entry: id, name, image name and save time.
    /// </summary>
    public string scene_id { get; set; }   //情境类id 
    public string scene_name { get; set; }  //情境类名称 
    public string scene_img { get; set; }  //情境类图片名称（scene_img）    
    public string scene_save_time { get; set; }   //情境保存时间 
    public override string ToString()
    {
        return string.Format("scene_id:{0};scene_name:{1};scene_img:{2};scene_save_time:{3}", scene_id, scene_name, scene_img, scene_save_time);
    }
}
/// <summary>
/// Account record for the current user, used as a JSON shape like the others.
/// </summary>
public class UserInfo
{
    /// <summary>
    /// All five fields are strings. ToString prints user_sign without a colon after the label.
    /// </summary>
    public string user_id { get; set; }   //用户ID 
    public string user_img { get; set; }  //用户头像（user_img） 
    public string user_name { get; set; }   //用户昵称（user_name）    
    public string user_phone { get; set; }   //用户绑定手机号（user_phone） 
    public string user_sign { get; set; }   //用户标识码（user_sign） 
    public override string ToString()
    {
        return string.Format("user_id:{0};user_name:{1};user_img:{2};user_phone:{3};user_sign{4}", user_id, user_name, user_img, user_phone, user_sign);
    }
}
/// <summary>
/// Profile fields from a third-party account, named as they arrive in JSON.
/// </summary>
public class UserThirdInfo
{
    /// <summary>
    /// Only nickname and avatar address are kept.
    /// </summary>
    public string nickname { get; set; }   //用户昵称 （nickname）
    public string headimgurl { get; set; }  //用户头像 （headimgurl）
    public override string ToString()
    {
        return string.Format("nickname:{0};headimgurl:{1}", nickname, headimgurl);
    }
}
/// <summary>
/// GetShareScene parses the scene image reply into an array of this type and reads the first
/// element.
/// </summary>
public class SceneImgData
{
    /// <summary>
    /// Both names must match the server's JSON keys for JsonMapper to fill them.
    /// </summary>
    public string scene_name { get; set; }   //场景名称 （scene_name）
    public string scene_img { get; set; }   //场景图片 （scene_img）
    public override string ToString()
    {
        return string.Format("scene_img:{0};scene_name{1}", scene_img, scene_name);
    }
}
