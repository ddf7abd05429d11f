/*
 * Handles the user side of the client: the sign-in, registration and password-reset panels, phone
 * and WeChat sign-in, and a personal center listing favourites and saved scenes. Panels are
 * instantiated from Resources prefabs when first needed, wired with UGUIEventListener click
 * handlers, and added to ClientStartManager.panelListAnd while shown. Each server call writes its
 * fields with NetWorkManagerModuleController.WriteData, then runs WriteSend through
 * ACoroutineManager with a callback that reads the WWW reply text. A successful sign-in sets
 * GlobalData login state and builds the personal center, whose refresh fetches the user again and
 * reloads both lists. Saved scenes are restored through the AR module and
 * ResourcesListModuleController; a scanned QR code can switch business, and two methods post
 * device statistics.
 */
using Assets.Script.Modules.AssetStoreModule;
using Assets.Script.Modules.CommonModule;
using Assets.Script.Modules.RescourcesDetailModule;
using Assets.Script.Modules.RescourcesListModule;
using Assets.Script.Modules.ScenesModule;
using Assets.Script.Modules.SLamModule;
using Assets.Script.NetWorkManagerModule;
using LitJson;
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UGUIEventModule;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = Assets.Script.Core.Helper.Debug;
namespace Assets.Script.Modules.UserModule
{
    /// <summary>
    /// 用户模块：登录界面、个人中心、收藏、我的场景、商家切换与统计
    /// </summary>
    public partial class UserModuleController
    {
        #region 界面节点
        //登录界面
        public GameObject SignInPanel;
        /// <summary>
        /// Found under SignInPanel each time that panel is built, and prefilled from PlayerPrefs;
        /// OnSignIn reads their text at click time.
        /// </summary>
        private GameObject SignInInputUserField;
        private GameObject SignInInputPasswordField;
        //注册验证码界面
        public GameObject LogonPanel;
        /// <summary>
        /// Assigned in OnShowLogon when LogonPanel is built. LogonPanel is parented to SignInPanel,
        /// so destroying the sign-in panel also destroys these nodes.
        /// </summary>
        public GameObject LogonInputUserField;
        public GameObject LogonInpuCodeField;
        public GameObject LogonVerificationCode;
        public GameObject LogonResendRoot;
        public GameObject LogonBtn_SignInNext;
        //信息填写界面
        public GameObject UserInformationPanel;
        public GameObject WriteUserHeadHeadPortrait;
        public GameObject WriteUserRawImage;
        public GameObject WriteUserBtn_Back;
        public GameObject WriteUserBtn_Change;
        public GameObject WriteUserInputUserField;
        public GameObject WriteUserInputPasswordField;
        public GameObject WriteUserInputRePasswordField;
        public GameObject WriteUserBtn_Logon;
        public GameObject WriteUserPopup1;
        public GameObject WriteUserPopup2;
        public GameObject WriteUserPopup3;
        public GameObject WriteUserPopup4;
        public GameObject WriteUserTransparentBackGround;
        public GameObject WriteUserHead1;
        public GameObject WriteUserHead2;
        public GameObject WriteUserHead3;
        public GameObject WriteUserHead4;
        //找回密码界面
        public GameObject RetrieveThePasswordPanel;
        public GameObject ForgetVerificationCode;
        public GameObject ForgetResendRoot;
        public GameObject ForgetBack;
        public GameObject ForgetNext;
        /// <summary>
        /// The phone number that ForgetThePasswordSendMsg, OnForgetNext and ResetPassword each read
        /// afresh. All three steps use whatever the field holds at that moment.
        /// </summary>
        public GameObject ForgetInputUserField;
        public GameObject ForgetInpuCodeField;
        public GameObject ForgetPopup1;
        public GameObject ForgetPopup2;
        public GameObject ForgetPopup3;
        //个人中心
        private GameObject PersonalPanel;
        /// <summary>
        /// Content node of the favourites scroll view. Loading and clearing favourites both return
        /// early while it is null.
        /// </summary>
        public GameObject MyCollectionRoot;
        public GameObject MyScenePanel;
        /// <summary>
        /// Set by OnAddBusiness for each new scanner panel; OnQRBack calls QRReader.ReInit before
        /// destroying QRCodePanel.
        /// </summary>
        private GameObject QRCodePanel;
        private QRcode QRReader;
        #endregion

        #region 数据
        /// <summary>
        /// 验证码倒计时：0 备用，1 注册，2 找回密码
        /// </summary>
        public IEnumerator[] VerificationCodeIEnumerator = new IEnumerator[3];
        /// <summary>
        /// Overwritten from the first UserInfo entry on sign-in and on every RefreshPreson reply.
        /// </summary>
        public string UserSign;
        /// <summary>
        /// Last image name passed to LoadUserImage; it is stored even when no personal panel exists
        /// to display it.
        /// </summary>
        public string userImg;
        /// <summary>
        /// 我的场景数据
        /// </summary>
        public MyClassData[] myObject2 = new MyClassData[0];
        /// <summary>
        /// 正在打开的我的场景
        /// </summary>
        private string currentSceneID;
        /// <summary>
        /// 我的场景的模型从本地加载完成时由资源列表调用
        /// </summary>
        public Action<string> WaitSCeneLoad;
        /// <summary>
        /// 要切换到的商家标识码（"qwerty" 为平台）
        /// </summary>
        public string tempbussID;
        /// <summary>
        /// 扫描二维码进入
        /// </summary>
        public static bool QREntry;
        #endregion

        #region 模块显示
        /// <summary>
        /// 显示用户模块：未登录显示登录界面，已登录显示个人中心
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowModule(bool isShow)
        {
            // Hiding only acts on a personal panel that exists and is visible. Even then the panel
            // stays up while GlobalData.CurrentState is still "UserModule".
            if (!isShow && PersonalPanel != null && PersonalPanel.activeInHierarchy)
            {
                if (GlobalData.CurrentState != "UserModule")
                {
                    PersonalPanel.SetActive(false);
                    ClientStartManager.ClientStartManager.panelListAnd.Remove(PersonalPanel);
                }
            }
            else if (isShow)
            {
                // Showing branches on login state: the personal center when signed in, the sign-in
                // panel otherwise.
                if (LoginStateCheak())
                {
                    // The first show builds the panel through InitPersonalPanel, which refreshes
                    // on its own. Later shows reactivate the panel, re-register it and refresh it
                    // here.
                    if (PersonalPanel == null)
                    {
                        InitPersonalPanel();
                    }
                    else
                    {
                        PersonalPanel.SetActive(true);
                        ClientStartManager.ClientStartManager.panelListAnd.Add(PersonalPanel);
                        RefreshPreson();
                    }
                }
                else
                {
                    SigninInterface();
                }
            }
        }

        /// <summary>
        /// 是否已登录
        /// </summary>
        /// <returns></returns>
        public bool LoginStateCheak()
        {
            // Exact string comparison, so any other value, null included, counts as signed out.
            return GlobalData.isLogin == "Success";
        }
        #endregion

        #region 登录界面
        /// <summary>
        /// 打开登录界面
        /// </summary>
        public void SigninInterface()
        {
            // Unity objects compare equal to null once destroyed, so after OnSignInBack or
            // InitPersonalPanel destroys the panel, the next call rebuilds it and wires its
            // handlers again.
            if (SignInPanel == null)
            {
                GameObject obj = Resources.Load("UI/4_UserModule/SignIn/SignInPanel") as GameObject;
                obj = GameObject.Instantiate(obj);
                obj.name = "SignInPanel";
                // If Layer_4 is missing, the panel stays at the scene root and is not stretched by
                // FullParent.
                GameObject canvas = GameObject.Find("2D_UI/Layer_4");
                if (canvas != null)
                {
                    obj.transform.SetParent(canvas.transform);
                    // Sibling index 0 places the panel first under Layer_4, so later siblings draw
                    // above it.
                    obj.transform.SetSiblingIndex(0);
                    UITools.FullParent(obj);
                }
                SignInPanel = obj;
                //==========节点查找=============
                SignInInputUserField = SignInPanel.transform.Find("InputUserField").gameObject;
                SignInInputPasswordField = SignInPanel.transform.Find("InputPasswordField").gameObject;
                // Prefills the fields from the PlayerPrefs keys "user" and "pass"; each is empty
                // when its key is absent.
                SignInInputUserField.GetComponent<InputField>().text = PlayerPrefs.GetString("user", string.Empty);
                SignInInputPasswordField.GetComponent<InputField>().text = PlayerPrefs.GetString("pass", string.Empty);
                //=========注册事件===========
                UGUIEventListener.Get(SignInPanel.transform.Find("Btn_Back").gameObject).onClick = OnSignInBack;
                UGUIEventListener.Get(SignInPanel.transform.Find("Btn_SignIn").gameObject).onClick = OnSignIn;
                UGUIEventListener.Get(SignInPanel.transform.Find("Btn_Logon").gameObject).onClick = OnShowLogon;
                UGUIEventListener.Get(SignInPanel.transform.Find("Btn_Forget").gameObject).onClick = OnForgetThePassword;
                UGUIEventListener.Get(SignInPanel.transform.Find("Btn_WeChat").gameObject).onClick = OnWeChatSignIn;
            }
            // Runs on every call, including when an existing panel is reused.
            SignInPanel.SetActive(true);
            ClientStartManager.ClientStartManager.panelListAnd.Add(SignInPanel);
        }

        /// <summary>
        /// 关闭登录界面
        /// </summary>
        /// <param name="go"></param>
        private void OnSignInBack(GameObject go)
        {
            // Destroy takes effect at the end of the frame, so the Remove that follows still
            // matches the same reference.
            Destroy(SignInPanel);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(SignInPanel);
        }

        /// <summary>
        /// 手机号密码登录
        /// </summary>
        /// <param name="go"></param>
        private void OnSignIn(GameObject go)
        {
            string phone = SignInInputUserField.GetComponent<InputField>().text;
            string passWord = SignInInputPasswordField.GetComponent<InputField>().text;
            // Only the phone format is checked here before DirectLogin receives both values and
            // the sign-in panel.
            if (!CheckPhone(phone))
            {
                PromptModuleController.Instance.PromptMessage.Enqueue("手机格式有误");
                PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
                return;
            }
            DirectLogin(phone, passWord, SignInPanel);
        }

        /// <summary>
        /// 登录成功：记录用户信息并进入个人中心
        /// </summary>
        /// <param name="json">UserInfo数组</param>
        private void SignInSuccess(string json)
        {
            Debug.Log("登录成功");
            // The reply is parsed as a UserInfo array, and only its first element is read.
            UserInfo[] userInfo = JsonMapper.ToObject<UserInfo[]>(json);
            // Set before the remaining fields, so LoginStateCheak returns true from this point on.
            GlobalData.isLogin = "Success";
            UserSign = userInfo[0].user_sign;
            GlobalData.UserName = userInfo[0].user_name;
            GlobalData.UserId = userInfo[0].user_id;
            // Keeps the user id in PlayerPrefs under "userid" as well as in GlobalData.
            PlayerPrefs.SetString("userid", userInfo[0].user_id);
            // The entry record goes out first. Then the image is stored, and InitPersonalPanel
            // destroys the sign-in panel and builds or refreshes the personal center.
            NoAuthEntryBusinessID();
            LoadUserImage(userInfo[0].user_img);
            InitPersonalPanel();
        }

        /// <summary>
        /// 打开注册（手机验证码）界面
        /// </summary>
        /// <param name="go"></param>
        private void OnShowLogon(GameObject go)
        {
            // Built once and parented to SignInPanel. It goes away with the sign-in panel, so the
            // null check rebuilds it the next time registration is opened.
            if (LogonPanel == null)
            {
                GameObject obj = Resources.Load("UI/4_UserModule/SignIn/LogonPanel") as GameObject;
                obj = GameObject.Instantiate(obj);
                obj.name = "LogonPanel";
                obj.transform.SetParent(SignInPanel.transform);
                UITools.FullParent(obj);
                LogonPanel = obj;
                //==========节点查找=============
                LogonInputUserField = LogonPanel.transform.Find("InputUserField").gameObject;
                LogonInpuCodeField = LogonPanel.transform.Find("InpuCodeField").gameObject;
                LogonVerificationCode = LogonPanel.transform.Find("Btn_VerificationCode").gameObject;
                LogonResendRoot = LogonPanel.transform.Find("Resend").gameObject;
                LogonBtn_SignInNext = LogonPanel.transform.Find("Btn_SignInNext").gameObject;
                //=========注册事件===========
                LogonInputUserField.GetComponent<InputField>().onValueChanged.AddListener(delegate (string str)
                {
                    //手机号正确才能获取验证码
                    LogonVerificationCode.GetComponent<UGUIEventListener>().enabled = CheckPhone(str);
                });
                // The phone field reports to LogonPhoneInputFieldCheckShow when editing ends, and
                // the code field reports to LogonInpuCodeFieldCheck on every change.
                LogonInputUserField.GetComponent<InputField>().onEndEdit.AddListener(LogonPhoneInputFieldCheckShow);
                LogonInpuCodeField.GetComponent<InputField>().onValueChanged.AddListener(LogonInpuCodeFieldCheck);
                UGUIEventListener.Get(LogonPanel.transform.Find("Btn_Back").gameObject).onClick = OnLogonBack;
                UGUIEventListener.Get(LogonPanel.transform.Find("Btn_UserProtocol").gameObject).onClick = OnShowUserProtocol;
                UGUIEventListener.Get(LogonVerificationCode).onClick = OnGetVerificationCode;
                UGUIEventListener.Get(LogonBtn_SignInNext).onClick = OnLogonBtnSignInNext;
                //===========================
                LogonResendRoot.SetActive(false);
                LogonVerificationCode.GetComponent<UGUIEventListener>().enabled = false;
                LogonBtn_SignInNext.GetComponent<Button>().interactable = false;
                LogonBtn_SignInNext.GetComponent<UGUIEventListener>().enabled = false;
            }
            LogonPanel.SetActive(true);
            ClientStartManager.ClientStartManager.panelListAnd.Add(LogonPanel);
        }

        /// <summary>
        /// 获取验证码倒计时
        /// </summary>
        /// <param name="btn">获取验证码按钮</param>
        /// <param name="resendRoot">重新获取验证码</param>
        /// <param name="seconds">秒数</param>
        /// <returns></returns>
        public IEnumerator VerificationCodeCountdown(GameObject btn, GameObject resendRoot, int seconds)
        {
            // Hides the button and shows the resend row for the length of the countdown. With
            // seconds = 60 the label reads "60s" down to "1s", one step per second, before the
            // button returns. With seconds of zero or less the loop is skipped and the button is
            // restored at once.
            btn.SetActive(false);
            resendRoot.SetActive(true);
            // The resend row must contain a "Resend_Seconds" child with a Text component.
            Text secondsText = resendRoot.transform.Find("Resend_Seconds").GetComponent<Text>();
            for (int i = seconds; i > 0; i--)
            {
                secondsText.text = i + "s";
                yield return new WaitForSeconds(1);
            }
            btn.SetActive(true);
            resendRoot.SetActive(false);
        }
        #endregion

        #region 找回密码
        /// <summary>
        /// 找回密码获取验证码
        /// </summary>
        /// <param name="go"></param>
        public void ForgetThePasswordSendMsg(GameObject go)
        {
            // As with every request here, the fields are written with WriteData immediately before
            // WriteSend is called.
            NetWorkManagerModuleController.Instance.WriteData("user_phone", ForgetInputUserField.GetComponent<InputField>().text);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_SendMsgPassword), (Obj) =>
            {
                WWW www = Obj as WWW;
                Debug.Log("找回密码验证码：" + www.text);
                // A reply of "2" shows the not-registered prompt. Any other reply without a WWW
                // error starts the countdown, and an errored reply does nothing.
                if (www.text == "2")
                {
                    PromptModuleController.Instance.PromptMessage.Enqueue("用户未注册");
                    PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
                }
                else if (string.IsNullOrEmpty(www.error))
                {
                    // The countdown runs on the clicked button itself, hiding it for 60 seconds,
                    // and is stored in slot 2.
                    base.StartCoroutine(VerificationCodeIEnumerator[2] = VerificationCodeCountdown(go, ForgetResendRoot, 60));
                }
            });
        }

        /// <summary>
        /// 找回密码下一步：检验验证码，正确则填写新密码
        /// </summary>
        /// <param name="go"></param>
        public void OnForgetNext(GameObject go)
        {
            NetWorkManagerModuleController.Instance.WriteData("user_phone", ForgetInputUserField.GetComponent<InputField>().text);
            NetWorkManagerModuleController.Instance.WriteData("code", ForgetInpuCodeField.GetComponent<InputField>().text);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_CheckCode), (Obj) =>
            {
                WWW www = Obj as WWW;
                // A reply of "8" builds a reset-password panel under RetrieveThePasswordPanel, and
                // "9" shows the wrong-code prompt; any other reply is ignored. Each "8" reply
                // instantiates a new panel.
                if (www.text == "8")
                {
                    GameObject obj = Resources.Load("UI/4_UserModule/SignIn/ResetPasswordPanel") as GameObject;
                    obj = GameObject.Instantiate(obj);
                    obj.name = "ResetPasswordPanel";
                    obj.transform.SetParent(RetrieveThePasswordPanel.transform);
                    UITools.FullParent(obj);
                    InputField passWordField = obj.transform.Find("InputPasswordField").GetComponent<InputField>();
                    InputField rePassWordField = obj.transform.Find("InputPasswordField _2").GetComponent<InputField>();
                    // Back destroys only this reset panel and leaves the password-recovery panel
                    // open.
                    UGUIEventListener.Get(obj.transform.Find("Btn_Back").gameObject).onClick = delegate (GameObject back) { Destroy(obj); };
                    UGUIEventListener.Get(obj.transform.Find("Btn_Sure").gameObject).onClick = delegate (GameObject sure)
                    {
                        // The two password fields are read when Sure is clicked, not when the
                        // panel is built.
                        ResetPassword(passWordField.text, rePassWordField.text);
                    };
                }
                else if (www.text == "9")
                {
                    PromptModuleController.Instance.PromptMessage.Enqueue("验证码错误");
                    PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
                }
            });
        }

        /// <summary>
        /// 提交新密码
        /// </summary>
        /// <param name="passWord">新密码</param>
        /// <param name="rePassWord">再次输入的新密码</param>
        private void ResetPassword(string passWord, string rePassWord)
        {
            // The password must use only letters and digits, must not be all digits or all
            // letters, and must be 6–20 characters long. For example, "abc123" passes; "123456",
            // "abcdef", "ab12" and "abc_12" are all rejected.
            if (!Regex.IsMatch(passWord, @"^(?![0-9]+$)(?![a-zA-Z]+$)[0-9a-zA-Z]+$") || passWord.Length < 6 || passWord.Length > 20)
            {
                PromptModuleController.Instance.PromptMessage.Enqueue("密码格式不正确");
                PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
                return;
            }
            // Matching is checked only after the format passes, so a badly formed password always
            // gets the format prompt first.
            if (passWord != rePassWord)
            {
                PromptModuleController.Instance.PromptMessage.Enqueue("两次密码不一致");
                PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
                return;
            }
            // The phone number is read from the recovery field again at submit time.
            NetWorkManagerModuleController.Instance.WriteData("user_phone", ForgetInputUserField.GetComponent<InputField>().text);
            NetWorkManagerModuleController.Instance.WriteData("user_password", passWord);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_ResetPassword), (Obj) =>
            {
                WWW www = Obj as WWW;
                Debug.Log("重设密码：" + www.text);
                // Only "6" counts as success and closes the recovery flow through OnForgetBack;
                // every other reply shows the failure prompt.
                if (www.text == "6")
                {
                    PromptModuleController.Instance.PromptMessage.Enqueue("密码修改成功");
                    PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
                    OnForgetBack(null);
                }
                else
                {
                    PromptModuleController.Instance.PromptMessage.Enqueue("密码修改失败");
                    PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
                }
            });
        }
        #endregion

        #region 微信登录
        /// <summary>
        /// 微信登录：已授权用记录的openid登录，否则拉起微信授权
        /// </summary>
        /// <param name="go"></param>
        private void OnWeChatSignIn(GameObject go)
        {
            // Finds the ShareSDK scene object by name. If WeChat is already authorized, its user
            // info is requested; otherwise ShareController starts third-party login.
            ThirdPlatform ssdk = GameObject.Find("ShareSDK").GetComponent<ThirdPlatform>();
            if (ssdk.IsAuthorized("WeChat"))
            {
                ssdk.GetUserInfo("WeChat");
            }
            else
            {
                ShareController.Instance.ThirdToLogin(22);
            }
        }

        /// <summary>
        /// 微信授权后登录
        /// </summary>
        public void ThirdAuthorizedToLogin(string openid, int type, string access_token)
        {
            // Sends the openid, type, access token and current business id to the binding
            // endpoint. Both WeChat paths hand the reply to ThirdLoginBack.
            NetWorkManagerModuleController.Instance.WriteData("openid", openid);
            NetWorkManagerModuleController.Instance.WriteData("third_type", type.ToString());
            NetWorkManagerModuleController.Instance.WriteData("access_token", access_token);
            NetWorkManagerModuleController.Instance.WriteData("company_id", GlobalData.BusinessID);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_BindingThird), ThirdLoginBack);
        }

        /// <summary>
        /// 用已记录的微信openid直接登录
        /// </summary>
        public void ThirdUnauthorizedToLogin(string openid, int type)
        {
            // Same as the authorized path without the access token, and sent to the direct-binding
            // endpoint.
            NetWorkManagerModuleController.Instance.WriteData("openid", openid);
            NetWorkManagerModuleController.Instance.WriteData("third_type", type.ToString());
            NetWorkManagerModuleController.Instance.WriteData("company_id", GlobalData.BusinessID);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_Binding_Direct), ThirdLoginBack);
        }

        /// <summary>
        /// A reply starting with "[" is taken as the UserInfo JSON array and passed to
        /// SignInSuccess. Any other text, such as "2", shows the WeChat failure prompt.
        /// </summary>
        private void ThirdLoginBack(object Obj)
        {
            WWW www = Obj as WWW;
            Debug.Log("微信登录返回：" + www.text);
            if (www.text.StartsWith("["))
            {
                SignInSuccess(www.text);
            }
            else
            {
                PromptModuleController.Instance.PromptMessage.Enqueue("微信登录失败");
                PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
            }
        }
        #endregion

        #region 个人中心
        /// <summary>
        /// 初始化个人中心（登录后）
        /// </summary>
        public void InitPersonalPanel()
        {
            //关闭登录界面
            if (SignInPanel != null)
            {
                // Signing in replaces the sign-in panel, so it is destroyed and unregistered
                // before the personal center is shown.
                Destroy(SignInPanel);
                ClientStartManager.ClientStartManager.panelListAnd.Remove(SignInPanel);
            }
            if (PersonalPanel == null)
            {
                GameObject obj = Resources.Load("UI/4_UserModule/PersonalPanel") as GameObject;
                obj = GameObject.Instantiate(obj);
                obj.name = "PersonalPanel";
                // The personal center sits on Layer_1, while the sign-in and QR panels go on
                // Layer_4.
                GameObject canvas = GameObject.Find("2D_UI/Layer_1");
                if (canvas != null)
                {
                    obj.transform.SetParent(canvas.transform);
                    UITools.FullParent(obj);
                }
                PersonalPanel = obj;
                // Wired only when the panel is built; later calls reuse these handlers.
                MyCollectionRoot = PersonalPanel.transform.Find("MyCollection/Viewport/Content").gameObject;
                UGUIEventListener.Get(PersonalPanel.transform.Find("Btn_MyScene").gameObject).onClick = OnMyScene;
                UGUIEventListener.Get(PersonalPanel.transform.Find("Btn_AddBusiness").gameObject).onClick = OnAddBusiness;
            }
            PersonalPanel.transform.Find("UserName").GetComponent<Text>().text = GlobalData.UserName;
            // The panel is visible only while the user module is the current state. A sign-in
            // finishing elsewhere builds it hidden and leaves it out of panelListAnd.
            PersonalPanel.SetActive(GlobalData.CurrentState == "UserModule");
            if (PersonalPanel.activeSelf)
            {
                ClientStartManager.ClientStartManager.panelListAnd.Add(PersonalPanel);
            }
            // The refresh runs even when the panel is hidden, so the user data and lists are kept
            // current.
            RefreshPreson();
        }

        /// <summary>
        /// 刷新个人中心：按用户id重新获取用户信息，再加载收藏与场景
        /// </summary>
        public void RefreshPreson()
        {
            // Fetches the user again by id and business. "2" stops here; any other reply is
            // parsed, and its first entry updates the name and image. The favourites are then
            // cleared and reloaded, and the scene data is reloaded.
            NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
            NetWorkManagerModuleController.Instance.WriteData("company_id", GlobalData.BusinessID);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_DirectLogin), (Obj) =>
            {
                WWW www = Obj as WWW;
                Debug.Log("用户信息：" + www.text);
                if (www.text == "2")
                {
                    Debug.Log("用户未注册");
                    return;
                }
                UserInfo[] userInfo = JsonMapper.ToObject<UserInfo[]>(www.text);
                UserSign = userInfo[0].user_sign;
                GlobalData.UserName = userInfo[0].user_name;
                if (PersonalPanel != null)
                {
                    PersonalPanel.transform.Find("UserName").GetComponent<Text>().text = GlobalData.UserName;
                }
                LoadUserImage(userInfo[0].user_img);
                // Clearing before reloading keeps the list from holding the old items twice.
                DestroyAllPresonCollection();
                LoadPresonCollectionData();
                OnlyLoadSceneData();
            });
        }

        /// <summary>
        /// 加载头像到个人中心，规则同商店里的用户头像
        /// </summary>
        /// <param name="img"></param>
        public void LoadUserImage(string img)
        {
            // The name is stored first, so it is kept even if the panel does not exist yet.
            userImg = img;
            if (PersonalPanel != null)
            {
                // Delegates to the store's logo loader at width 150.
                AssetStoreModuleController.Instance.GetUserLogo(PersonalPanel.transform.Find("HeadPortrait/RawImage").GetComponent<RawImage>(), img, 150);
            }
        }

        /// <summary>
        /// 压缩图片名：服务器按参数返回指定宽度的图片，完整地址（微信头像）不处理
        /// </summary>
        /// <param name="name">图片名</param>
        /// <param name="size">宽度</param>
        /// <returns></returns>
        public string GetCompressedPicture(string name, int size)
        {
            // Any name containing "http" is returned unchanged. Otherwise the width is appended:
            // ("a.jpg", 190) gives "a.jpg?w=190".
            if (name.Contains("http"))
            {
                return name;
            }
            return name + "?w=" + size;
        }
        #endregion

        #region 收藏
        /// <summary>
        /// 加载个人收藏
        /// </summary>
        public void LoadPresonCollectionData()
        {
            // The favourites request carries only the user id.
            NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_MyFavourtie), (Obj) =>
            {
                WWW www = Obj as WWW;
                Debug.Log("收藏数据：" + www.text);
                // If the favourites list was never built, or has been destroyed, the reply is
                // dropped.
                if (MyCollectionRoot == null)
                {
                    return;
                }
                // Each item is named after its pid; OnCollectionItem later sends that name back as
                // the product id.
                categoryData[] collections = JsonMapper.ToObject<categoryData[]>(www.text);
                foreach (categoryData data in collections)
                {
                    GameObject item = Resources.Load("UI/4_UserModule/MyCollectionItem") as GameObject;
                    item = GameObject.Instantiate(item);
                    item.name = data.pid;
                    item.transform.SetParent(MyCollectionRoot.transform);
                    UITools.StretchBottom(item);
                    item.transform.Find("Text").GetComponent<Text>().text = data.p_name;
                    RawImage rawImage = item.transform.Find("RawImage").GetComponent<RawImage>();
                    // The image URL is the products prefix plus the name compressed to width 190.
                    // The callback checks rawImage because the item may be destroyed before the
                    // download finishes.
                    ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.get_image(Protocol.RPC_C2G_Products + GetCompressedPicture(data.p_pic, 190)), (textureobj) =>
                    {
                        if (rawImage != null)
                        {
                            rawImage.texture = (textureobj as WWW).texture;
                        }
                    });
                    UGUIEventListener.Get(item).onClick = OnCollectionItem;
                }
            });
        }

        /// <summary>
        /// 清空个人收藏列表
        /// </summary>
        public void DestroyAllPresonCollection()
        {
            if (MyCollectionRoot == null)
            {
                return;
            }
            // Walks the children from last to first, destroying each item.
            for (int i = MyCollectionRoot.transform.childCount - 1; i >= 0; i--)
            {
                Destroy(MyCollectionRoot.transform.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// 打开收藏的资源详情
        /// </summary>
        /// <param name="go"></param>
        private void OnCollectionItem(GameObject go)
        {
            // Requests product details for the clicked item's pid and the current platform. A
            // reply of "error" does nothing.
            NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
            NetWorkManagerModuleController.Instance.WriteData("pid", go.name);
            NetWorkManagerModuleController.Instance.WriteData("platform", GlobalData.Platform);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_ProductDetailsNew), (Obj) =>
            {
                WWW productDetails = Obj as WWW;
                if (productDetails.text == "error")
                {
                    return;
                }
                // Opens the detail view with the reply text and the texture already loaded on the
                // item, so the image is not fetched again; pid is set after Show.
                RescourcesDetailModuleController.Instance.Show(true, productDetails.text, go.transform.Find("RawImage").GetComponent<RawImage>().texture, false);
                RescourcesDetailModuleController.Instance.pid = go.name;
            });
        }

        /// <summary>
        /// 取消收藏
        /// </summary>
        /// <param name="jsonIntArray">资源id的json数组</param>
        public void DeleteCollectionToServer(string jsonIntArray)
        {
            // The JSON array text is sent as the pid field as given.
            NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
            NetWorkManagerModuleController.Instance.WriteData("pid", jsonIntArray);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_DeletFavourite), (Obj) =>
            {
                WWW www = Obj as WWW;
                Debug.Log("取消收藏：" + www.text);
                //详情页的收藏按钮恢复可点击
                if (GameObject.Find("RescourcesDetailModuleController") != null && RescourcesDetailModuleController.Instance.Toggle_Favorite != null)
                {
                    RescourcesDetailModuleController.Instance.isclick = false;
                    RescourcesDetailModuleController.Instance.Toggle_Favorite.GetComponent<Toggle>().enabled = true;
                    RescourcesDetailModuleController.Instance.Toggle_Favorite.GetComponent<UGUIEventListener>().enabled = true;
                }
                if (GameObject.Find("ResourcesDetailModuleControllerBusiness") != null && ResourcesDetailModuleControllerBusiness.Instance.Toggle_Favorite != null)
                {
                    ResourcesDetailModuleControllerBusiness.Instance.isclick = false;
                    ResourcesDetailModuleControllerBusiness.Instance.Toggle_Favorite.GetComponent<Toggle>().enabled = true;
                    ResourcesDetailModuleControllerBusiness.Instance.Toggle_Favorite.GetComponent<UGUIEventListener>().enabled = true;
                }
                // The favourites list is then rebuilt from the server.
                DestroyAllPresonCollection();
                LoadPresonCollectionData();
            });
        }
        #endregion

        #region 我的场景
        /// <summary>
        /// 打开我的场景
        /// </summary>
        /// <param name="go"></param>
        private void OnMyScene(GameObject go)
        {
            // Built under PersonalPanel. Back destroys it rather than hiding it, so the next open
            // builds and wires it again.
            if (MyScenePanel == null)
            {
                GameObject obj = Resources.Load("UI/4_UserModule/MyScenePanel") as GameObject;
                obj = GameObject.Instantiate(obj);
                obj.name = "MyScenePanel";
                obj.transform.SetParent(PersonalPanel.transform);
                UITools.FullParent(obj);
                MyScenePanel = obj;
                UGUIEventListener.Get(MyScenePanel.transform.Find("TopBar/Btn_Back").gameObject).onClick = delegate (GameObject back)
                {
                    Destroy(MyScenePanel);
                    ClientStartManager.ClientStartManager.panelListAnd.Remove(MyScenePanel);
                };
            }
            MyScenePanel.SetActive(true);
            ClientStartManager.ClientStartManager.panelListAnd.Add(MyScenePanel);
            // Reloading on every open makes the list reflect the server each time the panel is
            // shown.
            OnlyLoadSceneData();
        }

        /// <summary>
        /// 加载我的场景数据；我的场景界面打开时同时刷新列表
        /// </summary>
        public void OnlyLoadSceneData()
        {
            NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_MyScene), (Obj) =>
            {
                WWW www = Obj as WWW;
                Debug.Log("场景数据：" + www.text);
                // myObject2 is replaced even when the scene panel is closed, so RefreshPreson
                // keeps it current.
                myObject2 = JsonMapper.ToObject<MyClassData[]>(www.text);
                if (MyScenePanel == null)
                {
                    return;
                }
                // Old items are destroyed before the new list is built.
                Transform content = MyScenePanel.transform.Find("Scroll View/Viewport/Content");
                for (int i = content.childCount - 1; i >= 0; i--)
                {
                    Destroy(content.GetChild(i).gameObject);
                }
                foreach (MyClassData data in myObject2)
                {
                    GameObject item = Resources.Load("UI/4_UserModule/MySceneItem") as GameObject;
                    item = GameObject.Instantiate(item);
                    item.name = data.scene_id;
                    item.transform.SetParent(content);
                    UITools.StretchBottom(item);
                    item.transform.Find("Text").GetComponent<Text>().text = data.scene_name;
                    RawImage rawImage = item.transform.Find("RawImage").GetComponent<RawImage>();
                    // Scene thumbnails come through get_imageSever under "admin_panel/" at width
                    // 150, unlike the favourites, which use the products prefix.
                    ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.get_imageSever("admin_panel/" + GetCompressedPicture(data.scene_img, 150)), (textureobj) =>
                    {
                        if (rawImage != null)
                        {
                            rawImage.texture = (textureobj as WWW).texture;
                        }
                    });
                    UGUIEventListener.Get(item).onClick = OnMySceneItem;
                }
            });
        }

        /// <summary>
        /// 打开我的场景：切到AR模块，下载并还原场景
        /// </summary>
        /// <param name="go"></param>
        private void OnMySceneItem(GameObject go)
        {
            // Records which scene is opening, hides the list, switches the scenes module to AR and
            // shows the loading view.
            currentSceneID = go.name;
            MyScenePanel.SetActive(false);
            ScenesModuleController.Instance.ToggleARisOn = true;
            ScenesModuleController.Instance.OnSlamClick(null);
            ARKitSLamModuleController.Instance.ScenesLoading.SetActive(true);
            // If the scene's models are already in the downloaded pool, placement starts at once
            // and no request is made.
            if (ResourcesListModuleController.Instance.ResourcesDownLoadedObjPool.ContainsKey(currentSceneID))
            {
                StartCoroutine(WaitSceneLoad());
                return;
            }
            // The callback is set before the request, so it is in place when the resource list
            // reports loaded models. The reply JSON goes to LoadJson tagged "myscene".
            WaitSCeneLoad = OnMySceneModelLoaded;
            NetWorkManagerModuleController.Instance.WriteData("scene_id", currentSceneID);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_Get_scene), (Obj) =>
            {
                WWW www = Obj as WWW;
                Debug.Log("我的场景：" + www.text);
                StartCoroutine(ResourcesListModuleController.Instance.LoadJson(www.text, currentSceneID, "myscene"));
            });
        }

        /// <summary>
        /// 场景中的模型从本地加载完成，全部完成后还原场景
        /// </summary>
        /// <param name="sceneID"></param>
        private void OnMySceneModelLoaded(string sceneID)
        {
            ResourcesListModuleController list = ResourcesListModuleController.Instance;
            // Placement starts only for the scene being opened and only once the pool object's
            // child count equals the expected count. With 3 expected models, the calls at 1 and 2
            // children do nothing and the third starts placement. Both dictionaries must hold the
            // scene id.
            if (sceneID == currentSceneID && list.ResourcesDownLoadedObjPool[sceneID].transform.childCount == list.ResourcesDownLoadScene[sceneID])
            {
                StartCoroutine(WaitSceneLoad());
            }
        }

        /// <summary>
        /// 等待AR场景加载后把我的场景放入场景中
        /// </summary>
        /// <returns></returns>
        public IEnumerator WaitSceneLoad()
        {
            // The callback is cleared first, before waiting for the scene.
            WaitSCeneLoad = null;
            // Polls once per frame until the SLAM scene named in GlobalData reports loaded.
            while (!SceneManager.GetSceneByName(GlobalData.SLAMSceneName).isLoaded)
            {
                yield return null;
            }
            ARKitSLamModuleController.Instance.ScenesLoading.SetActive(false);
            // Hides the loading view, then hands the pooled scene object to CreatScene.
            FocusSquareTest.Instance.CreatScene(ResourcesListModuleController.Instance.ResourcesDownLoadedObjPool[currentSceneID]);
        }
        #endregion

        #region 商家
        /// <summary>
        /// 打开二维码扫描添加商家
        /// </summary>
        /// <param name="go"></param>
        public void OnAddBusiness(GameObject go)
        {
            // A new scanner panel is built on every call; OnQRBack destroys it.
            GameObject obj = Resources.Load("UI/4_UserModule/QRCodePanel") as GameObject;
            obj = GameObject.Instantiate(obj);
            obj.name = "QRCodePanel";
            GameObject canvas = GameObject.Find("2D_UI/Layer_4");
            if (canvas != null)
            {
                obj.transform.SetParent(canvas.transform);
                UITools.FullParent(obj);
            }
            QRCodePanel = obj;
            ClientStartManager.ClientStartManager.panelListAnd.Add(QRCodePanel);
            // The not-found message starts hidden.
            QRCodePanel.transform.Find("Notfound").gameObject.SetActive(false);
            QRReader = QRCodePanel.transform.Find("RawImage").GetComponent<QRcode>();
            UGUIEventListener.Get(QRCodePanel.transform.Find("Btn_Back").gameObject).onClick = OnQRBack;
        }

        /// <summary>
        /// 关闭二维码扫描
        /// </summary>
        /// <param name="go"></param>
        private void OnQRBack(GameObject go)
        {
            // The reader is reinitialized before its panel is destroyed.
            QRReader.ReInit();
            Destroy(QRCodePanel);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(QRCodePanel);
        }

        /// <summary>
        /// 扫描到二维码：检验商家后切换
        /// </summary>
        /// <param name="text">二维码内容，商家标识码为最后一个参数</param>
        /// <param name="entry">入口类型</param>
        public void QRSwitch(string text, string entry)
        {
            // The text must contain both "?" and "=". The business code is everything after the
            // last "=": "…?id=7&code=AB12" gives "AB12".
            if (!text.Contains("?") || !text.Contains("="))
            {
                return;
            }
            string sign = text.Substring(text.LastIndexOf('=') + 1);
            // Scanning the business already saved in PlayerPrefs only shows a prompt and closes
            // the scanner.
            if (sign == PlayerPrefs.GetString("BusinessID"))
            {
                PromptModuleController.Instance.PromptMessage.Enqueue("正在该商家下");
                PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
                OnQRBack(null);
                return;
            }
            // The first callback closes the scanner. The second, given the BusinessId array,
            // stores the code and confirms the switch.
            ClientStartManager.ClientStartManager.CheckBusiness(sign, entry, () => OnQRBack(null), (BusinessId[] business) =>
            {
                tempbussID = sign;
                OnSwitchBusinessComfirm(QRCodePanel);
            });
        }

        /// <summary>
        /// 确认切换到商家tempbussID：保存标识码后重新加载客户端
        /// </summary>
        /// <param name="go"></param>
        public void OnSwitchBusinessComfirm(GameObject go)
        {
            Debug.Log("切换商家：" + tempbussID);
            // The new business code is saved before LoadScene, so the reload picks it up.
            PlayerPrefs.SetString("BusinessID", tempbussID);
            ShareController.Instance.LoadScene();
        }

        /// <summary>
        /// 登录后记录用户进入当前商家
        /// </summary>
        public void NoAuthEntryBusinessID()
        {
            // Reports entry into the saved business; the reply is only logged.
            ShareController.Instance.DealEntry(PlayerPrefs.GetString("BusinessID"), (Obj) =>
            {
                Debug.Log("商家入口：" + (Obj as WWW).text);
            });
        }
        #endregion

        #region 统计
        /// <summary>
        /// 统计第一次打开应用
        /// </summary>
        /// <returns></returns>
        public IEnumerator OpenAppCount()
        {
            // The data is written with first-start "1" and the flag is set to "0" before the send.
            // The caller's coroutine then waits on WriteSend.
            WriteUserAppData("1");
            GlobalData.IsFirstOpenApp = "0";
            yield return NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_OPenApp);
        }

        /// <summary>
        /// 统计切换商家后的打开
        /// </summary>
        public void ChangeBusinessCount()
        {
            // Same statistics with first-start "0", sent without waiting for the result.
            WriteUserAppData("0");
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_OPenApp));
        }

        private void WriteUserAppData(string firstAppStart)
        {
            UserAppData data = new UserAppData();
            // Collects the device id, model, platform, OS and reachability together with the user
            // id, business id and client IP. They are serialized as one JSON string under the
            // "data" field.
            data.device_code = SystemInfo.deviceUniqueIdentifier;
            data.device_name = SystemInfo.deviceModel;
            data.device_type = GlobalData.Platform;
            data.device_system = SystemInfo.operatingSystem;
            data.network_type = Application.internetReachability.ToString();
            data.first_app_start = firstAppStart;
            data.user_id = GlobalData.UserId;
            data.comp_id = GlobalData.BusinessID;
            data.ip = ClientStartManager.ClientStartManager.ipAddr;
            NetWorkManagerModuleController.Instance.WriteData("data", JsonMapper.ToJson(data));
        }
        #endregion
    }
}
