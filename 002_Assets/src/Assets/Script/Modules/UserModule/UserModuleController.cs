/*
 * Drives the phone sign-up and forgot-password screens. Sign-up runs in four steps: send a code
 * request for the typed phone, check the code, fill in a profile with a chosen head, register, and
 * then log in straight away with the same phone and password. Each panel is loaded from Resources
 * and its child nodes are looked up into shared fields. Because of this, InitUserInformationPanel
 * must run before the WriteUser handlers, and OnForgetThePassword must run before the Forget
 * handlers. Open panels are tracked in ClientStartManager.panelListAnd. Countdown coroutines are
 * kept in VerificationCodeIEnumerator so a reset can stop them.
 */
using Assets.Script.Core;
using Assets.Script.Core.Common;
using Assets.Script.Core.Helper;
using Assets.Script.Modules.ClientStartManager;
using Assets.Script.NetWorkManagerModule;
using LitJson;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UGUIEventModule;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using WTFramework;
using Debug = Assets.Script.Core.Helper.Debug;
namespace Assets.Script.Modules.UserModule
{
    public partial class UserModuleController : WTMonoSingleton<UserModuleController>
    {
        #region 登录注册

        /// <summary>
        /// This is an end-edit handler for phone fields; the forgot-password phone field uses it
        /// too. It shows a prompt only when CheckPhone fails, and a valid number shows nothing.
        /// Every prompt in this file is shown the same way: queue the message, then call
        /// ShowPromptMethod with Vector3.zero and 2.
        /// </summary>
        public void LogonPhoneInputFieldCheckShow(string str)
        {
            if (!CheckPhone(str))
            {
                PromptModuleController.Instance.PromptMessage.Enqueue("手机格式有误");
                PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
            }
        }

        /// <summary>
        /// Enables the login Next button only when the code field is non-empty and the get-code
        /// button's listener is enabled. Otherwise it disables the button. Both the Button and its
        /// UGUIEventListener are toggled, because clicks arrive through the listener.
        /// </summary>
        public void LogonInpuCodeFieldCheck(string str)
        {
            // The enabled state of the get-code button's listener is used as a gate here, so
            // typing a code alone cannot unlock Next.
            if (LogonVerificationCode.GetComponent<UGUIEventListener>().enabled == true &&  str!= string.Empty )
            {
                LogonBtn_SignInNext.GetComponent<Button>().interactable = true;
                LogonBtn_SignInNext.GetComponent<UGUIEventListener>().enabled = true;
            }else
            {
                LogonBtn_SignInNext.GetComponent<Button>().interactable = false;
                LogonBtn_SignInNext.GetComponent<UGUIEventListener>().enabled = false;
            }
           
        }

        /// <summary>
        /// 检测用户手机格式
        /// </summary>
        /// <param name="phoneNumber"></param>
        /// <returns></returns>
        public bool CheckPhone(string phoneNumber)
        {
            // Both the pattern match at the start and a length of exactly 11 are needed. For
            // example, "13812345678" passes: it starts with 1, then 3, then nine digits, and has
            // length 11. "1381234567" fails on length 10.
            if (Regex.IsMatch(phoneNumber, @"^[1]+[3,4,5,7,8]+\d{9}") && phoneNumber.Length == 11)
            {
                return true;
            }
            else
            {
 
                return false;
            }
        }

        public void OnGetVerificationCode(GameObject go)
        {
            NetWorkManagerModuleController.Instance.WriteData("user_phone",LogonInputUserField.GetComponent<InputField>().text);
            // The phone field is written first so it is in place when WriteSend builds the
            // request.
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_SendMsgRegister), (Obj) =>
            {
                WWW www = Obj as WWW;
                // A reply of "10" takes the existing-user branch. That branch shows a prompt,
                // hides the resend root and shows the clicked get-code button again.
                if (www.text == "10")
                {
                    Debug.Log("該用戶已經註冊");
                    PromptModuleController.Instance.PromptMessage.Enqueue("用户已存在");
                    PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
                    LogonResendRoot.SetActive(false);
                    go.SetActive(true);
                }else if (string.IsNullOrEmpty(www.error))
                {
                    // Only an error-free reply other than "10" starts the 60-step countdown. The
                    // coroutine is stored in slot 1 so RefreshVerificationCodePanel can stop it. A
                    // reply that carries an error does nothing.
                    base.StartCoroutine(VerificationCodeIEnumerator[1]= VerificationCodeCountdown(go,LogonResendRoot,60));
                }
            });
        }

        /// <summary>
        /// 打开用户协议
        /// </summary>
        /// <param name="go"></param>
        public void OnShowUserProtocol(GameObject go)
        {
            // Instantiates a fresh protocol panel each time it is called.
            GameObject obj = Resources.Load("UI/4_UserModule/UserProtocolPanel") as GameObject;
            obj = GameObject.Instantiate(obj);
            obj.name = "UserProtocolPanel";
            // If LogonPanel is null, the panel is not parented or stretched, and it stays at the
            // scene root.
            if (LogonPanel != null)
            {
                obj.transform.SetParent(LogonPanel.transform);
                UITools.FullParent(obj);
            }
            // OnCloseUserProtocol depends on this button sitting exactly two levels below the
            // panel root, at TopBar/Btn_Back.
            GameObject btn_Back = obj.transform.Find("TopBar/Btn_Back").gameObject;//获取返回按钮
            ClientStartManager.ClientStartManager.panelListAnd.Add(obj);
            UGUIEventListener.Get(btn_Back).onClick = OnCloseUserProtocol;

        }

        /// <summary>
        /// 关闭用户协议
        /// </summary>
        /// <param name="go"></param>
        public void OnCloseUserProtocol(GameObject go)
        {
            // go is Btn_Back, so parent.parent is the protocol panel root.
            Destroy(go.transform.parent.parent.gameObject);
            // Unity's Destroy takes effect at the end of the frame, so the reference is still
            // valid for removal from the panel list here.
            ClientStartManager.ClientStartManager.panelListAnd.Remove(go.transform.parent.parent.gameObject);

        }

        #endregion

        #region 验证码输入
        /// <summary>
        /// 验证码输入存储入本地 判断接收到的是什么数字判断验证结果 console
        /// </summary>
        /// <param name="go"></param>
        public void OnLogonBtnSignInNext(GameObject go)
        {
            // Sends the phone and code together with RPC_C2G_CheckCode and branches on the reply
            // text.
            NetWorkManagerModuleController.Instance.WriteData("user_phone",LogonInputUserField.GetComponent<InputField>().text);
            NetWorkManagerModuleController.Instance.WriteData("code", LogonInpuCodeField.GetComponent<InputField>().text);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_CheckCode), (Obj) =>
            {
                WWW www = Obj as WWW;
                // On "8", the profile panel is built first. Building it also resets the login code
                // panel and stops the countdowns. Then the login panel is hidden, not destroyed,
                // so the back button on the profile panel can return to it.
                if (www.text == "8")
                {
                    Debug.Log("验证码正确");
                    InitUserInformationPanel();
                    LogonPanel.SetActive(false);
                    ClientStartManager.ClientStartManager.panelListAnd.Remove(LogonPanel);
                }
                else if (www.text == "9")
                {
                    Debug.Log("验证码错误");
                    Debug.Log("手机号" + LogonInputUserField.GetComponent<InputField>().text + "/验证码code" + LogonInpuCodeField.GetComponent<InputField>().text);
                    PromptModuleController.Instance.PromptMessage.Enqueue("验证码错误");
                    PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
                }else
                {
                    // Any reply other than "8" or "9" is only logged, and the UI stays as it was.
                    Debug.Log("檢驗驗證碼：" + www.text);
                }
            });
            }
        #endregion

        #region 头像修改

        /// <summary>
        /// 信息填写界面初始化
        /// </summary>
        public void InitUserInformationPanel()
        {
            // Builds the profile panel under SignInPanel and overwrites the UserInformationPanel
            // field. Every WriteUser handler reads the node fields set here.
            GameObject obj = Resources.Load("UI/4_UserModule/SignIn/UserInformationPanel") as GameObject;
            obj = GameObject.Instantiate(obj);
            obj.name = "UserInformationPanel";
            obj.transform.SetParent(SignInPanel.transform);
            UITools.FullParent(obj);
            UserInformationPanel = obj;

            //====重置验证码====
            RefreshVerificationCodePanel(LogonInpuCodeField, LogonVerificationCode, LogonResendRoot);
            //==================

            //============节点查找=============
            WriteUserHeadHeadPortrait = UserInformationPanel.transform.Find("HeadPortrait").gameObject;
            // These lookups use fixed child paths in the prefab, so renaming a node in the prefab
            // breaks the panel here.
            WriteUserRawImage = WriteUserHeadHeadPortrait.transform.Find("RawImage").gameObject;
            WriteUserBtn_Back = UserInformationPanel.transform.Find("Btn_Back").gameObject;
            WriteUserBtn_Change = UserInformationPanel.transform.Find("Btn_Change").gameObject;
            WriteUserInputUserField = UserInformationPanel.transform.Find("InputUserField").gameObject;
            // Each of the three fields gets two listeners. WriteUserInputFieldCheck runs on every
            // change to update the register button, and its own check runs on end edit to show a
            // prompt.
            WriteUserInputUserField.GetComponent<InputField>().onValueChanged.AddListener(WriteUserInputFieldCheck);
            WriteUserInputUserField.GetComponent<InputField>().onEndEdit.AddListener(WriteUserInputUserFieldCheck);
            WriteUserInputPasswordField = UserInformationPanel.transform.Find("InputPasswordField").gameObject;
            WriteUserInputPasswordField.GetComponent<InputField>().onValueChanged.AddListener(WriteUserInputFieldCheck);
            WriteUserInputPasswordField.GetComponent<InputField>().onEndEdit.AddListener(WriteUserInputPasswordFieldCheck);
            WriteUserInputRePasswordField = UserInformationPanel.transform.Find("InputPasswordField _2").gameObject;
            WriteUserInputRePasswordField.GetComponent<InputField>().onValueChanged.AddListener(WriteUserInputFieldCheck);
            WriteUserInputRePasswordField.GetComponent<InputField>().onEndEdit.AddListener(WriteUserInputRePasswordFieldCheck);
            WriteUserBtn_Logon = UserInformationPanel.transform.Find("Btn_Logon").gameObject;
            WriteUserPopup1 = UserInformationPanel.transform.Find("Image_Popup").gameObject;
            WriteUserPopup2 = UserInformationPanel.transform.Find("Image_Popup_2").gameObject;
            WriteUserPopup3 = UserInformationPanel.transform.Find("Image_Popup_3").gameObject;
            WriteUserPopup4 = UserInformationPanel.transform.Find("Image_Popup_4").gameObject;
            // The panel is tracked until OnWriteUserBack or a successful DirectLogin removes it.
            ClientStartManager.ClientStartManager.panelListAnd.Add(UserInformationPanel);
            //==============================

            GameObject obj2 = Resources.Load("UI/4_UserModule/SignIn/TransparentBackGroundItem") as GameObject;
            // A full-screen overlay is placed inside the profile panel to hold the head choices.
            // It stays hidden until OnWriteUserChangeHead shows it.
            obj2 = GameObject.Instantiate(obj2);
            obj2.name = "TransparentBackGroundItem";
            obj2.transform.SetParent(UserInformationPanel.transform);
            UITools.FullParent(obj2);
            //==============节点查找================
            WriteUserTransparentBackGround = obj2;
            // The four head toggles live under Toggle_Head_All in the overlay.
            WriteUserHead1 = WriteUserTransparentBackGround.transform.Find("Toggle_Head_All/Toggle_Head_1").gameObject;
            WriteUserHead2 = WriteUserTransparentBackGround.transform.Find("Toggle_Head_All/Toggle_Head_2").gameObject;
            WriteUserHead3 = WriteUserTransparentBackGround.transform.Find("Toggle_Head_All/Toggle_Head_3").gameObject;
            WriteUserHead4 = WriteUserTransparentBackGround.transform.Find("Toggle_Head_All/Toggle_Head_4").gameObject;
            WriteUserPopup1.SetActive(false);
            WriteUserPopup2.SetActive(false);
            WriteUserPopup3.SetActive(false);
            WriteUserPopup4.SetActive(false);
            WriteUserTransparentBackGround.SetActive(false);
            UGUIEventListener.Get(WriteUserBtn_Back).onClick = OnWriteUserBack;
            UGUIEventListener.Get(WriteUserBtn_Change).onClick = OnWriteUserChangeHead;
            UGUIEventListener.Get(WriteUserBtn_Logon).onClick = OnWriteUserLogon;
            // All four toggles share OnWriteUserHead, which copies the sprite from the clicked
            // toggle's first child.
            UGUIEventListener.Get(WriteUserHead1).onClick = OnWriteUserHead;
            UGUIEventListener.Get(WriteUserHead2).onClick = OnWriteUserHead;
            UGUIEventListener.Get(WriteUserHead3).onClick = OnWriteUserHead;
            UGUIEventListener.Get(WriteUserHead4).onClick = OnWriteUserHead;
            //=========================================
            WriteUserBtn_Logon.GetComponent<Button>().interactable = false;
            WriteUserBtn_Logon.GetComponent<UGUIEventListener>().enabled = false;
        }

        /// <summary>
        /// 完成注册按钮可交互性检测
        /// </summary>
        /// <param name="str"></param>
        public void WriteUserInputFieldCheck(string str)
        {
            // The argument is ignored. All three fields are read again, because this same handler
            // serves every field.
            string nickName = WriteUserInputUserField.GetComponent<InputField>().text;//获取昵称输入框文字
            string passWord = WriteUserInputPasswordField.GetComponent<InputField>().text;//获取密码输入框文字
            string rePassWord = WriteUserInputRePasswordField.GetComponent<InputField>().text;//获取验证密码输入框文字
            // A nickname must be 1 to 15 characters and a password 6 to 20. Any failing rule
            // disables the button.
            if (nickName.Length <= 15 && nickName.Length > 0 && passWord.Length <= 20 && passWord.Length >= 6)//如果密码和昵称符合规则则
            {
                // The password must be letters and digits only, and not all of one kind. For
                // example, "abc123" passes, while "123456" and "abcdef" both fail.
                if (Regex.IsMatch(passWord, @"^(?![0-9]+$)(?![a-zA-Z]+$)[0-9a-zA-Z]+$"))//如果符合数字加大小写字母
                {
                    // The button is enabled only when the confirmation exactly equals the
                    // password.
                    if (passWord == rePassWord)
                    {
                        WriteUserBtn_Logon.GetComponent<Button>().interactable = true;//完成注册可交互
                        WriteUserBtn_Logon.GetComponent<UGUIEventListener>().enabled = true;
                    }
                    else
                    {
                        WriteUserBtn_Logon.GetComponent<Button>().interactable = false;//完成注册不可交互
                        WriteUserBtn_Logon.GetComponent<UGUIEventListener>().enabled = false;
                    }
                }
                else
                {
                    WriteUserBtn_Logon.GetComponent<Button>().interactable = false;//完成注册不可交互
                    WriteUserBtn_Logon.GetComponent<UGUIEventListener>().enabled = false;
                }
            }
            else
            {
                WriteUserBtn_Logon.GetComponent<Button>().interactable = false;//完成注册不可交互
                WriteUserBtn_Logon.GetComponent<UGUIEventListener>().enabled = false;
            }
        }

        /// <summary>
        /// 昵称输受到不符合预期提示补充提示框
        /// </summary>
        /// <param name="str"></param>
        public void WriteUserInputUserFieldCheck(string str)
        {
            // An empty nickname prompts as well, because length 0 falls in the rejected range.
            if (str.Length > 15 || str.Length <= 0)
            {
                PromptModuleController.Instance.PromptMessage.Enqueue("昵称格式不正确");
                PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
            }
        }

        /// <summary>
        /// 判别第二次密码受到不符合预期提示
        /// </summary>
        /// <param name="str"></param>
        public void WriteUserInputRePasswordFieldCheck(string str)
        {
            // This compares against the first password field's text at the moment editing ends.
            if (str != WriteUserInputPasswordField.GetComponent<InputField>().text)
            {
                PromptModuleController.Instance.PromptMessage.Enqueue("两次密码不一致");
                PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
            }
        }

        /// <summary>
        /// 判断第密码受到不符合预期提示
        /// </summary>
        /// <param name="str"></param>
        public void WriteUserInputPasswordFieldCheck(string str)
        {
            // Uses the same rules as WriteUserInputFieldCheck: the pattern, and a length from 6 to
            // 20.
            if (!Regex.IsMatch(str, @"^(?![0-9]+$)(?![a-zA-Z]+$)[0-9a-zA-Z]+$") || str.Length < 6 || str.Length > 20)
            {
                PromptModuleController.Instance.PromptMessage.Enqueue("密码格式不正确");
                PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
            }
        }

        /// <summary>
        /// 信息填写返回
        /// </summary>
        /// <param name="go"></param>
        public void OnWriteUserBack(GameObject go)
        {
            // Clears the login phone and code fields and restores the get-code button before
            // discarding the profile panel. The hidden login panel therefore comes back in its
            // starting state.
            LogonInputUserField.GetComponent<InputField>().text = string.Empty;
            LogonInpuCodeField.GetComponent<InputField>().text = string.Empty;
            LogonVerificationCode.SetActive(true);
            LogonResendRoot.SetActive(false);
            // Destroy is deferred to the end of the frame, so the removal on the next line still
            // finds the same object.
            Destroy(UserInformationPanel);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(UserInformationPanel);
        }

        /// <summary>
        /// 更换头像界面开启
        /// </summary>
        /// <param name="go"></param>
        public void OnWriteUserChangeHead(GameObject go)
        {
            // Only shows the overlay; closing it happens when a head is picked in OnWriteUserHead.
            WriteUserTransparentBackGround.SetActive(true);
      
        }

        public void OnWriteUserLogon(GameObject go)
        {
            // Gathers the profile data and the phone from the still-existing login field, checks
            // it, and sends RPC_C2G_Register.
            string passWord = WriteUserInputPasswordField.GetComponent<InputField>().text;
            string Entpw = WriteUserInputRePasswordField.GetComponent<InputField>().text;
            string nickName = WriteUserInputUserField.GetComponent<InputField>().text;
            string head = WriteUserHeadHeadPortrait.GetComponent<Image>().sprite.name;
            string phone = LogonInputUserField.GetComponent<InputField>().text;
            // Only the last character of the sprite name is kept as the head id. For example, a
            // sprite named "head_3" gives "3".
            head = head.Substring(head.Length - 1, 1);
            if (string.IsNullOrEmpty(passWord))
            {
                Debug.Log("密码为空");
                return;
            }
            // A mismatched confirmation returns silently, with no prompt.
            if (passWord != Entpw)
            {
                return;
            }
            // The RawImage stays active until OnWriteUserHead hides it, so while it is active no
            // head has been chosen.
            if (WriteUserRawImage.activeSelf)
            {
                Debug.Log("没有选择头像");
                PromptModuleController.Instance.PromptMessage.Enqueue("没有选择头像");
                PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
                return;
            }
            
            Debug.Log("输入密码" + nickName);
            

            // The server gets the nickname, the password, the one-character head id and the phone.
            NetWorkManagerModuleController.Instance.WriteData("user_name", nickName);
            NetWorkManagerModuleController.Instance.WriteData("user_password", passWord);
            NetWorkManagerModuleController.Instance.WriteData("user_img", head);
            NetWorkManagerModuleController.Instance.WriteData("user_phone", phone);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_Register), (Obj) =>
            {
                WWW www = Obj as WWW;
                Debug.Log("請求驗證碼：" + www.text);
                // Only "3", "4" and "5" are handled. Any other reply is just logged.
                if (www.text == "3")
                {
                    Debug.Log("注册成功");
                    // After a successful register, the same phone and password are used to log in
                    // at once, and the profile panel is passed in so it is closed on success.
                    DirectLogin(phone, passWord, UserInformationPanel);
                }
                else if (www.text == "4")
                {
                    Debug.Log("注册失败");
                    PromptModuleController.Instance.PromptMessage.Enqueue("注册失败");
                    PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
                }else if(www.text == "5")
                {
                    Debug.Log("用户名已存在");
                    PromptModuleController.Instance.PromptMessage.Enqueue("昵称已存在");
                    PromptModuleController.Instance.ShowPromptMethod(Vector3.zero, 2);
                }
            });



            

        }

        public void DirectLogin(string phone, string passWord,GameObject panel)
        {
            // The phone is sent under the user_name key, together with GlobalData.BusinessID as
            // company_id.
            NetWorkManagerModuleController.Instance.WriteData("user_name", phone);
            NetWorkManagerModuleController.Instance.WriteData("user_password", passWord);
            NetWorkManagerModuleController.Instance.WriteData("company_id", GlobalData.BusinessID);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_Login), (Obj) =>
            {
                WWW www = Obj as WWW;
                Debug.Log("登录结果返回：" + www.text);

                // The "0" and "2" replies are only logged, so the caller's panel stays open.
                if (www.text == "0")
                {
                    Debug.Log("用户名或密码错误");
                }
                else if (www.text == "2")
                {
                    Debug.Log("用户未注册");
                }
                else if (string.IsNullOrEmpty(www.error) && www.text.StartsWith("["))
                {
                    // Success is recognised by an error-free reply that starts with "[". The reply
                    // is then read as a JSON array.
                    Debug.Log("登录成功");
                    GlobalData.isLogin = "Success";
                    // Only the first UserInfo in the array is used. It fills the user sign, the
                    // global user name and id, and the saved userid preference.
                    UserInfo[] userInfo = JsonMapper.ToObject<UserInfo[]>(www.text);
                    UserSign = userInfo[0].user_sign;
                    Debug.Log("头像" + userImg);
                    GlobalData.UserName = userInfo[0].user_name;
                    GlobalData.UserId = userInfo[0].user_id;
                    // The user id and phone are stored in PlayerPrefs, while "pass" is written as
                    // an empty string, so no password stays on the device.
                    PlayerPrefs.SetString("userid", userInfo[0].user_id);
                    NoAuthEntryBusinessID();
                    PlayerPrefs.SetString("user", phone);
                    PlayerPrefs.SetString("pass", string.Empty);//密码不保存在本地
                    LoadUserImage(userInfo[0].user_img);
                    InitPersonalPanel();

                    // The panel is destroyed only after the personal panel has been set up.
                    Destroy(panel);
                    ClientStartManager.ClientStartManager.panelListAnd.Remove(panel);
                }

            }
            );
        }

        /// <summary>
        /// 设置头像
        /// </summary>
        /// <param name="go"></param>
        public void OnWriteUserHead(GameObject go)
        {
            // Copies the sprite of the clicked toggle's first child into the head portrait.
            // OnWriteUserLogon later reads this sprite's name.
            WriteUserHeadHeadPortrait.GetComponent<Image>().sprite = go.transform.GetChild(0).GetComponent<Image>().sprite;
            // Hiding the RawImage marks a head as chosen for the check in OnWriteUserLogon.
            WriteUserRawImage.SetActive(false);
            WriteUserTransparentBackGround.SetActive(false);
            ClientStartManager.ClientStartManager.panelListAnd.Remove(WriteUserTransparentBackGround);
        }

        /// <summary>
        /// 关闭验证码界面
        /// </summary>
        /// <param name="go"></param>
        public void OnLogonBack(GameObject go)
        {
            //重置验证码
            RefreshVerificationCodePanel(LogonInpuCodeField, LogonVerificationCode, LogonResendRoot);
            //===============
            Destroy(LogonPanel);
            // OnLogonBack resets the code panel, which stops the countdowns, before destroying the
            // login panel. The removal still works because Destroy is deferred.
            ClientStartManager.ClientStartManager.panelListAnd.Remove(LogonPanel);
        }
        #endregion

        /// <summary>
        /// 打开忘记密码界面
        /// </summary>
        /// <param name="go"></param>
        public void OnForgetThePassword(GameObject go)
        {
            // Builds a new forgot-password panel and keeps it in RetrieveThePasswordPanel. All the
            // Forget fields below are read from it.
            GameObject obj = Resources.Load("UI/4_UserModule/SignIn/RetrieveThePasswordPanel") as GameObject;
            obj = GameObject.Instantiate(obj);
            obj.name = "RetrieveThePasswordPanel";
            // If "2D_UI/Layer_4" is not found, the panel stays unparented and is not stretched.
            GameObject canvas = GameObject.Find("2D_UI/Layer_4");
            if (canvas != null)
            {
                obj.transform.SetParent(canvas.transform);
                // Sibling index 1 places the panel second among Layer_4's children.
                obj.transform.SetSiblingIndex(1);
                UITools.FullParent(obj);
            }
            RetrieveThePasswordPanel = obj;
            ClientStartManager.ClientStartManager.panelListAnd.Add(RetrieveThePasswordPanel);
            //==========节点查找=============
            ForgetVerificationCode = RetrieveThePasswordPanel.transform.Find("Btn_VerificationCode").gameObject;
            ForgetResendRoot = RetrieveThePasswordPanel.transform.Find("Resend").gameObject;
            ForgetBack = RetrieveThePasswordPanel.transform.Find("Btn_Back").gameObject;
            ForgetNext = RetrieveThePasswordPanel.transform.Find("Btn_Next").gameObject;
            ForgetInputUserField = RetrieveThePasswordPanel.transform.Find("InputUserField").gameObject;
            // The phone field updates the get-code button on each change and reuses the login
            // end-edit prompt. The code field runs the same Next check on both change and end
            // edit.
            ForgetInputUserField.GetComponent<InputField>().onValueChanged.AddListener(ForgetPhoneInputFieldCheck);
            ForgetInputUserField.GetComponent<InputField>().onEndEdit.AddListener(LogonPhoneInputFieldCheckShow);
            ForgetInpuCodeField = RetrieveThePasswordPanel.transform.Find("InpuCodeField").gameObject;
            ForgetInpuCodeField.GetComponent<InputField>().onValueChanged.AddListener(ForgetInpuCodeFieldCheck);
            ForgetInpuCodeField.GetComponent<InputField>().onEndEdit.AddListener(ForgetInpuCodeFieldCheck);
            ForgetPopup1 = RetrieveThePasswordPanel.transform.Find("Image_Popup").gameObject;
            ForgetPopup2 = RetrieveThePasswordPanel.transform.Find("Image_Popup_2").gameObject;
            ForgetPopup3 = RetrieveThePasswordPanel.transform.Find("Image_Popup_3").gameObject;
            //==========定义参数=============
            ForgetVerificationCode.transform.Find("Text").GetComponent<Text>().color = ForgetResendRoot.GetComponent<Text>().color;
            //===============================
            //=========注册事件===========
            UGUIEventListener.Get(ForgetBack).onClick = OnForgetBack;
            UGUIEventListener.Get(ForgetNext).onClick = OnForgetNext;
            UGUIEventListener.Get(ForgetVerificationCode).onClick = ForgetThePasswordSendMsg;
            //===========================
            ForgetResendRoot.SetActive(false);
            ForgetPopup1.SetActive(false);
            ForgetPopup2.SetActive(false);
            ForgetPopup3.SetActive(false);
            // Next and get-code both start disabled, and the check handlers unlock them once the
            // phone, and then the code, are valid.
            ForgetNext.GetComponent<Button>().interactable = false;
            ForgetNext.GetComponent<UGUIEventListener>().enabled = false;
            ForgetVerificationCode.GetComponent<UGUIEventListener>().enabled = false;
        }

        /// <summary>
        /// 界面重置
        /// </summary>
        /// <param name="input">输入框的名称</param>
        /// <param name="VerificationCode">获取验证码面板的名称</param>
        /// <param name="ResendRoot">重新获取验证码的名称</param>
        public void RefreshVerificationCodePanel(GameObject input, GameObject VerificationCode, GameObject ResendRoot)
        {
            // All three countdown slots are stopped. This covers slot 1, which
            // OnGetVerificationCode fills. Stopped entries are left in the array.
            for (int i = 0; i < 3; i++)
            {
                if (VerificationCodeIEnumerator[i] != null)
                {
                    StopCoroutine(VerificationCodeIEnumerator[i]);
                }
                
            }
            // Clears only the given code field, shows the get-code button and hides the resend
            // root.
            input.GetComponent<InputField>().text = string.Empty;
            VerificationCode.SetActive(true);
            ResendRoot.SetActive(false);
        }

        /// <summary>
        /// 忘记密码获取验证码电话格式检测 获取验证码按钮检测
        /// </summary>
        /// <param name="str"></param>
        public void ForgetPhoneInputFieldCheck(string str)
        {
            // Turns the get-code listener on or off to match CheckPhone. It also swaps the button
            // text colour: the Resend_Seconds colour when the number is valid, and the resend
            // root's own colour when it is not.
            Debug.Log("找回密码" + str);
            if (CheckPhone(str))
            {
                ForgetVerificationCode.GetComponent<UGUIEventListener>().enabled = true;
                ForgetVerificationCode.transform.Find("Text").GetComponent<Text>().color
                    = ForgetResendRoot.transform.Find("Resend_Seconds").GetComponent<Text>().color;
            }else
            {
                ForgetVerificationCode.GetComponent<UGUIEventListener>().enabled = false;
                ForgetVerificationCode.transform.Find("Text").GetComponent<Text>().color = ForgetResendRoot.GetComponent<Text>().color;
            }
        }

        /// <summary>
        /// 检测忘记密码的下一步按钮检测可交互
        /// </summary>
        /// <param name="str"></param>
        public void ForgetInpuCodeFieldCheck(string str)
        {
            // The phone is read again here, so editing the phone after typing a code does not
            // leave Next enabled on the old check.
            string phone = ForgetInputUserField.GetComponent<InputField>().text;
            Debug.Log("手机号码"+phone);
            // Both a valid phone and a code of at least one character are needed.
            if (CheckPhone(phone) && str.Length > 0)
            {
                ForgetNext.GetComponent<Button>().interactable = true;
                ForgetNext.GetComponent<UGUIEventListener>().enabled = true;
            }else
            {
                ForgetNext.GetComponent<Button>().interactable = false;
                ForgetNext.GetComponent<UGUIEventListener>().enabled = false;
            }
        }

        /// <summary>
        /// 忘记密码返回按钮关闭页面
        /// </summary>
        /// <param name="go"></param>
        public void OnForgetBack(GameObject go)
        {
            //======重新验证码面板=======
            RefreshVerificationCodePanel(ForgetInpuCodeField, ForgetVerificationCode, ForgetResendRoot);
            //=========================
            Destroy(RetrieveThePasswordPanel);
            // Like the login back button, this resets the code panel before destroying the panel
            // and dropping it from the list.
            ClientStartManager.ClientStartManager.panelListAnd.Remove(RetrieveThePasswordPanel);
        }
    }
}
