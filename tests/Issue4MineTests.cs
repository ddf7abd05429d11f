/*
 * Starts the client on the Mine tab with replies for the platform store and user 7, then clicks
 * and types through sign-in, registration, password reset, the user agreement, favourites, saved
 * scenes, QR company scans, WeChat sign-in and the start counters. Checks read GlobalData,
 * PlayerPrefs, the prompt text, logged native calls and the Requests list, where Count matches a
 * request holding every given part. StartOnMine comes before any Do or Type. A test that restarts
 * calls Host.Reset then StartOnMine again, keeping its earlier replies and PlayerPrefs.
 */
using System.Linq;
using System.Reflection;
using Assets.Script;
using Assets.Script.Modules.ClientStartManager;
using Assets.Script.Modules.UserModule;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;
using ZXing;
using ZXing.QrCode;

// Issue 4: the "Mine" tab (UserModuleController), from the app's start as a user taps and types.
public class Issue4MineTests : Harness
{
    const string Mine = "2D_UI/Layer_2/TableBarView/TableBarViewBG/Toggle_Mine";
    const string SignIn = "2D_UI/Layer_4/SignInPanel";
    const string Logon = SignIn + "/LogonPanel";
    const string Profile = SignIn + "/UserInformationPanel";
    const string Retrieve = "2D_UI/Layer_4/RetrieveThePasswordPanel";
    const string Personal = "2D_UI/Layer_1/PersonalPanel";
    /// <summary>
    /// Reply for user 7, used by both login.php and login_byId.php. Its user_name is what the
    /// personal centre's UserName text shows.
    /// </summary>
    const string User7 = "[{\"user_id\":\"7\",\"user_img\":\"2\",\"user_name\":\"Tom\",\"user_phone\":\"13800000000\",\"user_sign\":\"u7\"}]";

    /// <summary>
    /// Runs host commands in the order given, so a click that opens a panel can be followed in the
    /// same call by a click inside it.
    /// </summary>
    void Do(params string[] commands) { foreach (string c in commands) Host.Execute(c); }
    /// <summary>
    /// Null while no prompt Text is bound, so waits on a prompt string stay false until one
    /// appears.
    /// </summary>
    string Prompt { get { return PromptModuleController.Instance.PromptText == null ? null : PromptModuleController.Instance.PromptText.text; } }
    // a request that holds all these parts (a request also carries fields left over from one still open)
    int Count(params string[] parts) { lock (Requests) return Requests.Count(r => parts.All(r.Contains)); }
    bool Sent(params string[] parts) { return Count(parts) > 0; }

    // the platform store's replies, the user's own, and the app started on the Mine tab
    void StartOnMine(string userId = null)
    {
        Reply("admin_panel/client/show_banner.php", "[]");
        Reply("admin_panel/client_new/show_industry.php", "[]");
        Reply("admin_panel/client_new/recommend.php", "[]");
        Reply("admin_panel/client_new/login.php", User7);
        Reply("admin_panel/client_new/login_byId.php", User7);
        Reply("admin_panel/client_new/myFavourtie.php", "[{\"pid\":\"11\",\"p_name\":\"Chair\",\"p_pic\":\"chair.jpg\"}]");
        Reply("admin_panel/client_new/myScene.php", "[{\"scene_id\":\"42\",\"scene_name\":\"Room\",\"scene_img\":\"scene/42.png\",\"scene_save_time\":\"2018-06-01\"}]");
        // Left null, whatever userid PlayerPrefs already holds is kept. The restart in
        // SigningInWithPhoneAndPasswordLastsAcrossStarts relies on this.
        if (userId != null) PlayerPrefs.SetString("userid", userId);
        SceneTable.Load("scenes", Server.Url);
        Host.Start("Client");
        // The tab toggle has to exist before the click, or the click would find no target.
        Assert.True(WaitFor(() => GameObject.Find(Mine) != null));
        Do("click " + Mine);
    }

    /// <summary>
    /// The path is quoted because several paths hold spaces, such as "InputPasswordField _2" and
    /// "Scroll View".
    /// </summary>
    void Type(string path, string text) { Do("type \"" + path + "\" " + text); }
    /// <summary>
    /// Runs the commands, then waits for the prompt to equal text. The text also serves as the
    /// assertion's message.
    /// </summary>
    void PromptAfter(string text, params string[] commands) { Do(commands); Assert.True(WaitFor(() => Prompt == text), text); }

    [Fact]
    public void TheTabShowsAGuestTheSignInScreenAndAUserThePersonalCentre()
    {
        // Without a saved user the sign-in button shows and the personal centre does not.
        StartOnMine();
        Assert.NotNull(GameObject.Find(SignIn + "/Btn_SignIn"));
        Assert.Null(GameObject.Find(Personal));

        Host.Reset();
        // With userid 7 the centre fills its favourite 11, the user name from User7, and myObject2
        // from the single myScene row. The favourite's picture is requested at w=190.
        StartOnMine("7");
        Assert.True(WaitFor(() => GameObject.Find(Personal + "/MyCollection/Viewport/Content/11/Text") != null));
        Assert.Equal("Tom", GameObject.Find(Personal + "/UserName").GetComponent<Text>().text);
        Assert.True(WaitFor(() => UserModuleController.Instance.myObject2.Length == 1));
        Assert.Equal("42", UserModuleController.Instance.myObject2.Single().scene_id);
        Assert.True(WaitFor(() => Sent("GET /products/chair.jpg w=190")));
        Assert.Null(GameObject.Find(SignIn));
    }

    [Fact]
    public void SigningInWithPhoneAndPasswordLastsAcrossStarts()
    {
        StartOnMine();
        Type(SignIn + "/InputUserField", "13800000000");
        Type(SignIn + "/InputPasswordField", "abc123");
        Do("click " + SignIn + "/Btn_SignIn");
        Assert.True(WaitFor(() => GameObject.Find(Personal + "/UserName") != null));
        // The phone goes out as user_name, with company_id 0 since no company is saved.
        Assert.True(Sent("login.php", "user_name=13800000000 user_password=abc123 company_id=0"));
        Assert.Equal("Success", GlobalData.isLogin);
        Assert.Equal("Tom", GlobalData.UserName);
        // The saved PlayerPrefs file must not hold the password in plain text.
        Assert.DoesNotContain("abc123", System.IO.File.ReadAllText(System.IO.Path.Combine(Host.DataPath, "PlayerPrefs.txt")));

        Host.Reset();
        StartOnMine();
        // Nothing is set before this start, so user 7 comes from the userid saved by the first
        // sign-in.
        Assert.Equal("7", GlobalData.UserId);
        Assert.True(WaitFor(() => GameObject.Find(Personal + "/UserName") != null));
    }

    [Fact]
    public void ABadPhoneIsToldAndAWrongPasswordOrAnUnknownPhoneSignsNoOneIn()
    {
        // Three narrowed login replies: 0 for the bad password, 2 for 13900000000 and "error" for
        // 13500000000. Each leads to a different logged message below. The default reply still
        // signs in user 7 elsewhere.
        Reply("admin_panel/client_new/login.php@user_password=bad1234", "0");
        Reply("admin_panel/client_new/login.php@user_name=13900000000", "2");
        Reply("admin_panel/client_new/login.php@user_name=13500000000", "error");
        StartOnMine();
        // A seven-digit phone draws the format prompt before any login request is made.
        Type(SignIn + "/InputUserField", "1380000");
        PromptAfter("手机格式有误", "click " + SignIn + "/Btn_SignIn");
        Assert.False(Sent("login.php"));
        Type(SignIn + "/InputUserField", "13800000000");
        Type(SignIn + "/InputPasswordField", "bad1234");
        Do("click " + SignIn + "/Btn_SignIn");
        Assert.True(WaitFor(() => Logged("用户名或密码错误")));
        Type(SignIn + "/InputUserField", "13900000000");
        Do("click " + SignIn + "/Btn_SignIn");
        Assert.True(WaitFor(() => Logged("用户未注册")));
        Type(SignIn + "/InputUserField", "13500000000");
        Do("click " + SignIn + "/Btn_SignIn");
        Assert.True(WaitFor(() => Logged("登录结果返回：error")));
        // After all three failures nobody is signed in and the sign-in screen is still shown.
        Assert.NotEqual("Success", GlobalData.isLogin);
        Assert.NotNull(GameObject.Find(SignIn + "/Btn_SignIn"));
    }

    [Fact]
    public void RegisteringTakesPhoneCodeAndProfileThenSignsIn()
    {
        // Registration replies: the SMS send answers 1, code 1234 checks as 8, and register
        // answers 3. The flow below reaches the personal centre on these values.
        Reply("admin_panel/client_new/api_sengMsg/sendMsg_register.php", "1");
        Reply("admin_panel/client_new/checkCode.php@code=1234", "8");
        Reply("admin_panel/client_new/register.php", "3");
        StartOnMine();
        Do("click " + SignIn + "/Btn_Logon");
        Type(Logon + "/InputUserField", "13700000000");
        Do("click " + Logon + "/Btn_VerificationCode");
        // The resend countdown appearing shows the SMS request was accepted.
        Assert.True(WaitFor(() => GameObject.Find(Logon + "/Resend/Resend_Seconds") != null));
        Type(Logon + "/InpuCodeField", "1234");
        Do("click " + Logon + "/Btn_SignInNext");
        Assert.True(WaitFor(() => GameObject.Find(Profile) != null));
        Type(Profile + "/InputUserField", "Jerry");
        Type(Profile + "/InputPasswordField", "abc123");
        Type(Profile + "/InputPasswordField _2", "abc123");
        // Btn_Change opens the avatar chooser and Toggle_Head_2 picks avatar 2, which register.php
        // receives as user_img=2. After registering, the app logs in with the phone and the new
        // password.
        Do("click " + Profile + "/Btn_Change", "click " + Profile + "/TransparentBackGroundItem/Toggle_Head_All/Toggle_Head_2", "click " + Profile + "/Btn_Logon");
        Assert.True(WaitFor(() => GameObject.Find(Personal + "/UserName") != null));
        Assert.True(Sent("register.php", "user_name=Jerry user_password=abc123 user_img=2 user_phone=13700000000"));
        Assert.True(Sent("login.php", "user_name=13700000000 user_password=abc123"));
        Assert.Null(GameObject.Find(SignIn));
    }

    [Fact]
    public void RegisteringTellsAKnownPhoneAWrongCodeAMissingAvatarAndATakenNickname()
    {
        // Here the SMS send answers 10, any code but 1234 checks as 9, and register answers 5.
        // Each prompt below shows how the app reads one of these.
        Reply("admin_panel/client_new/api_sengMsg/sendMsg_register.php", "10");
        Reply("admin_panel/client_new/checkCode.php", "9");
        Reply("admin_panel/client_new/checkCode.php@code=1234", "8");
        Reply("admin_panel/client_new/register.php", "5");
        StartOnMine();
        Do("click " + SignIn + "/Btn_Logon");
        Type(Logon + "/InputUserField", "13800000000");
        PromptAfter("用户已存在", "click " + Logon + "/Btn_VerificationCode");
        Type(Logon + "/InpuCodeField", "1111");
        PromptAfter("验证码错误", "click " + Logon + "/Btn_SignInNext");
        Type(Logon + "/InpuCodeField", "1234");
        Do("click " + Logon + "/Btn_SignInNext");
        Assert.True(WaitFor(() => GameObject.Find(Profile) != null));
        Type(Profile + "/InputUserField", "taken");
        Type(Profile + "/InputPasswordField", "abc123");
        Type(Profile + "/InputPasswordField _2", "abc12");
        // The mismatch prompt appears on typing alone, before any click, so it is read without
        // waiting.
        Assert.Equal("两次密码不一致", Prompt);
        Type(Profile + "/InputPasswordField _2", "abc123");
        // Registering without an avatar only prompts. After avatar 4 is chosen, register.php is
        // sent, and its 5 reply gives the nickname prompt and leaves no one signed in.
        PromptAfter("没有选择头像", "click " + Profile + "/Btn_Logon");
        Do("click " + Profile + "/Btn_Change", "click " + Profile + "/TransparentBackGroundItem/Toggle_Head_All/Toggle_Head_4");
        PromptAfter("昵称已存在", "click " + Profile + "/Btn_Logon");
        Assert.True(Sent("register.php", "user_img=4"));
        Assert.NotEqual("Success", GlobalData.isLogin);
    }

    [Fact]
    public void AForgottenPasswordIsResetWithAnSmsCode()
    {
        Reply("admin_panel/client_new/api_sengMsg/sendMsg_password.php", "1");
        // Password replies: 13900000000 answers 2 and draws the unregistered prompt; other phones
        // answer 1 and the code step goes ahead.
        Reply("admin_panel/client_new/api_sengMsg/sendMsg_password.php@user_phone=13900000000", "2");
        Reply("admin_panel/client_new/checkCode.php@code=1234", "8");
        Reply("admin_panel/client_new/reset_password.php", "6");
        StartOnMine();
        Do("click " + SignIn + "/Btn_Forget");
        Type(Retrieve + "/InputUserField", "13900000000");
        PromptAfter("用户未注册", "click " + Retrieve + "/Btn_VerificationCode");
        Type(Retrieve + "/InputUserField", "13800000000");
        Do("click " + Retrieve + "/Btn_VerificationCode");
        Type(Retrieve + "/InpuCodeField", "1234");
        Do("click " + Retrieve + "/Btn_Next");
        Assert.True(WaitFor(() => GameObject.Find(Retrieve + "/ResetPasswordPanel") != null));
        Type(Retrieve + "/ResetPasswordPanel/InputPasswordField", "abcdef");
        // The all-letter abcdef draws the format prompt, while abc123 passes.
        PromptAfter("密码格式不正确", "click " + Retrieve + "/ResetPasswordPanel/Btn_Sure");
        Type(Retrieve + "/ResetPasswordPanel/InputPasswordField", "abc123");
        Type(Retrieve + "/ResetPasswordPanel/InputPasswordField _2", "abc124");
        PromptAfter("两次密码不一致", "click " + Retrieve + "/ResetPasswordPanel/Btn_Sure");
        // Neither refusal sends a reset request. Only the matching pair below does, carrying the
        // phone from the first step.
        Assert.False(Sent("reset_password.php"));
        Type(Retrieve + "/ResetPasswordPanel/InputPasswordField _2", "abc123");
        PromptAfter("密码修改成功", "click " + Retrieve + "/ResetPasswordPanel/Btn_Sure");
        Assert.True(Sent("reset_password.php", "user_phone=13800000000 user_password=abc123"));
        // After success the whole retrieve panel closes.
        Assert.True(WaitFor(() => GameObject.Find(Retrieve) == null));
    }

    [Fact]
    public void TheUserAgreementOpensFromRegisteringAndCloses()
    {
        StartOnMine();
        Do("click " + SignIn + "/Btn_Logon", "click " + Logon + "/Btn_UserProtocol");
        // The agreement opens inside the registration panel, and its back button removes only the
        // agreement.
        Assert.NotNull(GameObject.Find(Logon + "/UserProtocolPanel"));
        Do("click " + Logon + "/UserProtocolPanel/TopBar/Btn_Back");
        Assert.Null(GameObject.Find(Logon + "/UserProtocolPanel"));
        Assert.NotNull(GameObject.Find(Logon));
    }

    [Fact]
    public void ACollectionOpensItsDetailWhereUnfavouritingDeletesAndReloadsIt()
    {
        // The toggle on the detail page's bar reflects fav_status "1" from the reply below.
        const string Favorite = "2D_UI/Layer_3/ResourcesDetailsCommentsPanel/ResourceStoreTableBar/Toggle_Favorite";
        Reply("admin_panel/client_new/product_details.php", "[{\"pid\":\"11\",\"p_name\":\"Chair\",\"p_pic\":\"chair.jpg\",\"fav_status\":\"1\",\"user_id\":\"5\",\"user_img\":\"logo1.jpg\",\"p_show_way\":\"0\",\"andAddr\":\"chair.assetbundle\",\"andSize\":\"11\"}]");
        Reply("admin_panel/client_new/delete_myFavourite.php", "1");
        StartOnMine("7");
        // the start's sign-in and the tab's each load the collection
        Assert.True(WaitFor(() => Count("myFavourtie.php") == 2));
        Assert.True(WaitFor(() => GameObject.Find(Personal + "/MyCollection/Viewport/Content/11") != null));
        Do("click " + Personal + "/MyCollection/Viewport/Content/11");
        // Opening favourite 11 shows the detail page with the favourite toggle already on.
        Assert.True(WaitFor(() => GameObject.Find(Favorite) != null && GameObject.Find(Favorite).GetComponent<Toggle>().isOn));
        // The count is taken after opening, so the check below expects exactly one reload caused
        // by the unfavouriting.
        int loads = Count("myFavourtie.php");
        Do("click " + Favorite);
        // The delete request sends pid as a bracketed list, here [11]. The toggle ends enabled
        // again once the reload is done.
        Assert.True(WaitFor(() => Sent("delete_myFavourite.php", "user_id=7 pid=[11]")));
        Assert.True(WaitFor(() => Count("myFavourtie.php") == loads + 1));
        Assert.True(GameObject.Find(Favorite).GetComponent<Toggle>().enabled);
    }

    [Fact]
    public void AMySceneOpensInTheArTabAndIsPlacedWhenItsModelsAreIn()
    {
        // The saved scene places product 11 at (0,0,1) rotated 90 about y. The scene product reply
        // points at the chair bundle, which is served as text.
        Reply("admin_panel/client_new/get_scene.php", "{\"GameObjects\":[{\"scenes\":[{\"gameObject\":[{\"name\":\"11\",\"position\":{\"x\":\"0\",\"y\":\"0\",\"z\":\"1\"},\"rotation\":{\"x\":\"0\",\"y\":\"90\",\"z\":\"0\"},\"scale\":{\"x\":\"1\",\"y\":\"1\",\"z\":\"1\"}}]}]}]}");
        Reply("admin_panel/client_new/get_scene_product.php", "[{\"pid\":\"11\",\"andAddr\":\"chair.assetbundle\",\"andSize\":\"11\"}]");
        Reply("admin_panel/client_new/get_product_material.php", "[]");
        Reply("products/chair.assetbundle", "chair model");
        StartOnMine("7");
        // Sets up the ARKitScene with the objects its commands name, ScenesRoot among them, which
        // the placement checks below find.
        Scene("ARKitScene", "new ScenesRoot", "new FocusSquareTest FocusSquareTest");
        Assert.True(WaitFor(() => GameObject.Find(Personal + "/UserName") != null));
        Do("click " + Personal + "/Btn_MyScene");
        Assert.True(WaitFor(() => GameObject.Find(Personal + "/MyScenePanel/Scroll View/Viewport/Content/42/Text") != null));
        Do("click " + Personal + "/MyScenePanel/Scroll View/Viewport/Content/42");
        // Opening a saved scene switches the state to Slam at once, before its products are
        // fetched with the user id.
        Assert.Equal("Slam", GlobalData.CurrentState);
        Assert.True(WaitFor(() => Sent("get_scene_product.php", "pid=11 user_id=7")));
        // The scene is placed only after Camerawaiting's Btn_Open. Its first child sits at the
        // saved (0,0,1) and is active.
        Do("click 2D_UI/Layer_1/MainPanel/Camerawaiting/Btn_Open");
        Assert.True(WaitFor(() => GameObject.Find("ScenesRoot/42") != null));
        Assert.Equal(new Vector3(0, 0, 1), GameObject.Find("ScenesRoot/42").transform.GetChild(0).localPosition);
        Assert.True(GameObject.Find("ScenesRoot/42").transform.GetChild(0).gameObject.activeSelf);
    }

    // a camera frame showing a QR code with that text
    static Texture2D QrFrame(string text)
    {
        var writer = new BarcodeWriter { Format = BarcodeFormat.QR_CODE, Options = new QrCodeEncodingOptions { Width = 200, Height = 200 } };
        var frame = new Texture2D(200, 200);
        frame.SetPixels32(writer.Write(text));
        return frame;
    }

    [Fact]
    public void AScannedCompanyQrCodeSwitchesTheStoreUnlessRefusedOrAlreadyShown()
    {
        // abc answers company user 5 with theme 1; closed answers 401, the refused case in the
        // test's name.
        Reply("admin_panel/client_new/count_user_enter.php@company_sign=abc", "[{\"user_id\":\"5\",\"user_theme\":\"1\"}]");
        Reply("admin_panel/client_new/count_user_enter.php@company_sign=closed", "401");
        StartOnMine("7");
        Assert.True(WaitFor(() => GameObject.Find(Personal + "/Btn_AddBusiness") != null));
        Do("click " + Personal + "/Btn_AddBusiness");
        // A code that is not a company link shows the Notfound panel.
        Host.CameraFrame = QrFrame("hello world");
        Assert.True(WaitFor(() => GameObject.Find("2D_UI/Layer_4/QRCodePanel/Notfound") != null));
        // The frame changes before Btn_Sure is clicked, so the next scan reads the closed
        // company's link. Its 401 gives the refusal prompt and closes the scanner.
        Host.CameraFrame = QrFrame("https://x/admin_panel/share/share_tob.html?company_sign=closed");
        Do("click 2D_UI/Layer_4/QRCodePanel/Notfound/BottomSavePanel/Btn_Sure");
        Assert.True(WaitFor(() => Prompt == "无法进入该商家"));
        Assert.Null(GameObject.Find("2D_UI/Layer_4/QRCodePanel"));

        Do("click " + Personal + "/Btn_AddBusiness");
        Host.CameraFrame = QrFrame("https://x/admin_panel/share/share_tob.html?company_sign=abc");
        // A valid sign switches to company 5 and saves abc. The entry request carries the
        // signed-in user 7 and entry=1.
        Assert.True(WaitFor(() => GlobalData.BusinessID == "5" && GameObject.Find("2D_UI/Layer_1/BusinessStorePanel") != null));
        Assert.True(Sent("count_user_enter.php", "company_sign=abc", "user_id=7", "entry=1"));
        Assert.Equal("abc", PlayerPrefs.GetString("BusinessID"));

        // the scan page's QR button opens the same scanner
        Do("click 2D_UI/Layer_2/TableBarView/TableBarViewBG/Toggle_AR", "click 2D_UI/Layer_1/ScanPhotoPanel/ScanPanel/Btn_QR");
        // The camera still shows abc's code, so this scan hits the already-shown case and only
        // prompts. The entry=1 count must still be two after it.
        Assert.True(WaitFor(() => Prompt == "正在该商家下"));
        Assert.Equal(2, Count("count_user_enter.php", "entry=1"));
    }

    [Fact]
    public void WeChatSignsInThroughTheNativeAnswerOrTheSavedOpenid()
    {
        // The WeChat user's user_img is a full URL on the server, and the avatar download below
        // fetches that path.
        string wx = "[{\"user_id\":\"8\",\"user_img\":\"" + Server.Url + "picture/wx.png\",\"user_name\":\"Wx\",\"user_phone\":\"\",\"user_sign\":\"u8\"}]";
        Reply("admin_panel/client_new/binding_third.php", wx);
        Reply("admin_panel/client_new/binding_third.php@openid=bad", "error");
        Reply("admin_panel/client_new/binding_third_direct.php", wx);
        Reply("admin_panel/client_new/login_byId.php@user_id=8", wx);
        StartOnMine();
        Do("click " + SignIn + "/Btn_WeChat");
        // The WeChat button calls the native WeChatLogin method, which shows up in the log.
        Assert.True(Logged("[android] com.CynoVik.Search.AndroidWXSDK.WeChatLogin()"));
        // The first answer with openid bad gets "error" from binding_third and a failure prompt.
        // The second binds ox1 with third_type 22 and its token, and saves userid 8.
        PromptAfter("微信登录失败", "send ShareSDK AuthBack {\"openid\":\"bad\",\"access_token\":\"t\",\"expires_in\":7200}");
        Do("send ShareSDK AuthBack {\"openid\":\"ox1\",\"access_token\":\"t\",\"expires_in\":7200}");
        Assert.True(WaitFor(() => GameObject.Find(Personal + "/UserName") != null));
        Assert.True(Sent("binding_third.php", "openid=ox1 third_type=22 access_token=t"));
        Assert.Equal("8", PlayerPrefs.GetString("userid"));
        Assert.True(WaitFor(() => Sent("GET /picture/wx.png -> ")));

        Host.Reset();
        // With userid reset to 0, the button goes straight to binding_third_direct with the kept
        // openid ox1, without a native answer, and signs in user 8.
        PlayerPrefs.SetString("userid", "0");
        StartOnMine();
        Do("click " + SignIn + "/Btn_WeChat");
        Assert.True(WaitFor(() => Sent("binding_third_direct.php", "openid=ox1 third_type=22")));
        Assert.True(WaitFor(() => GlobalData.UserId == "8"));
    }

    [Fact]
    public void TheStoresCountTheFirstOpeningAndEachCompanySwitch()
    {
        Reply("admin_panel/client_new/count_user_enter.php@company_sign=abc", "[{\"user_id\":\"5\",\"user_theme\":\"1\"}]");
        Reply("admin_panel/client_new/count_start.php", "1");
        // isFirstOpenApp is a private static on ClientStartManager, set by reflection so this run
        // counts as a first opening.
        typeof(ClientStartManager).GetField("isFirstOpenApp", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        PlayerPrefs.SetString("BusinessID", "abc");
        StartOnMine("7");
        // The count carries first_app_start 1, user 7 and company 5 from abc's reply. Afterwards
        // GlobalData.IsFirstOpenApp drops to "0".
        Assert.True(WaitFor(() => Sent("\"first_app_start\":\"1\",\"user_id\":\"7\",\"comp_id\":\"5\"")));
        Assert.Equal("0", GlobalData.IsFirstOpenApp);

        Host.Reset();
        StartOnMine("7");
        // The static stays false across the reset, so the second start reports first_app_start 0.
        Assert.True(WaitFor(() => Sent("\"first_app_start\":\"0\"")));
    }
}
