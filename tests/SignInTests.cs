using System.IO;
using EngineHost;
using ServerStandIn;
using TinyFrameWork;
using UnityEngine;
using Xunit;

/// <summary>
/// Signing in: the start screen and its update, registering, SMS login, one-tap login, and the
/// older password screens (password login, reset, verify).
/// </summary>
public class SignInTests
{
    /// <summary>
    /// Shared by all tests; the lock in `NewPhone` is there because `System.Random` is not
    /// thread-safe and tests may run in parallel.
    /// </summary>
    static readonly System.Random random = new System.Random();

    /// <summary>A phone the server has not seen (the server lives for every test).</summary>
    static string NewPhone()
    {
        lock (random)
        {
            // D8 pads to eight digits, so every phone is eleven digits starting 137. For example,
            // Next returning 42 gives "13700000042".
            return "137" + random.Next(0, 100000000).ToString("D8");
        }
    }

    /// <summary>A phone registered on the server, as if from another phone.</summary>
    static User RegisteredPhone()
    {
        string phone = NewPhone();
        // Registers straight on the server state, not through the UI. It passes the code that
        // `SendCode` returned for this phone, so the user exists before the app starts.
        return App.State.Register(phone, App.State.SendCode(phone));
    }

    /// <summary>A first start, the consent given and the update box declined: the start screen.</summary>
    static void ToStartScreen()
    {
        // Consent must be tapped before the update box appears. `DeclineUpdate` asserts that box
        // is present, so this helper needs the server to offer a newer version.
        App.Start();
        App.Tap("UILogin_First/OperationPan/btnOk");
        DeclineUpdate();
    }

    static void DeclineUpdate()
    {
        // Only a prefix is checked because the full text appends ",V" and the server's version
        // name, as the first test shows.
        Assert.StartsWith("有新的版本是否更新", App.MessageBox);
        App.Tap("UIMessageBox/Btns/RightBtn");
        Assert.True(App.Shows("UILogin_Start"));
    }

    static UIInput Input(string path)
    {
        return Player.Find(path).GetComponent<UIInput>();
    }

    /// <summary>Asks the code with ButtonVerify, types what the server sent and taps ButtonOK.</summary>
    static void SendCodeAndConfirm(string window, string phone)
    {
        App.Type(window + "/InputPhoneNum", phone);
        App.Tap(window + "/ButtonVerify");
        // `CodeFor` reads the code the server recorded when `ButtonVerify` was tapped, so it must
        // come after that tap. The wait lets the confirm request complete before callers assert.
        App.Type(window + "/InputVerification", App.State.CodeFor(phone));
        App.Tap(window + "/ButtonOK");
        App.Wait(0.5f);
    }

    // ---------------------------------------------------------------- 1. the start screen and update

    [Fact]
    public void StartScreenOffersTheServersNewerVersionAndDownloadsIt()
    {
        App.Start();
        App.Tap("UILogin_First/OperationPan/btnOk");
        Assert.True(App.Shows("UILogin_Start/OperationPan/btnLogin"));
        Assert.True(App.Shows("UILogin_Start/OperationPan/btnRegister"));
        // The prompt text carries the version name taken from the server settings, so changing
        // `VersionName` changes the expected message.
        Assert.Equal("有新的版本是否更新，V" + App.Server.Settings.VersionName, App.MessageBox);
        Assert.Equal("确定", App.Label("UIMessageBox/Btns/LeftBtn/Label"));
        Assert.Equal("取消", App.Label("UIMessageBox/Btns/RightBtn/Label"));

        // The left button accepts the update; the box closes and the download window opens with
        // the server's update text.
        App.Tap("UIMessageBox/Btns/LeftBtn");
        App.Wait(0.5f);
        Assert.Null(App.MessageBox);
        Assert.True(App.Shows("UIDownload"));
        Assert.Equal(App.Server.Settings.UpdateContent, App.Label("UIDownload/Message"));
        // A progress value of 1 means the whole package was received, and the kept file must equal
        // the server's package byte for byte.
        Assert.Equal(1f, Player.Find("UIDownload/Center/pro").GetComponent<UIProgressBar>().value);
        byte[] kept = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "fungo.apk"));
        Assert.Equal(Images.Package(App.Server.Settings), kept);
        App.Tap("UIDownload/Btns/Close");
        // Closing is checked after a one-second wait rather than at once.
        App.Wait(1);
        Assert.False(App.Shows("UIDownload"));
        App.NoErrors();
    }

    [Fact]
    public void DecliningTheUpdateClosesTheBox()
    {
        ToStartScreen();
        Assert.Null(App.MessageBox);
        Assert.False(App.Shows("UIDownload"));
        App.NoErrors();
    }

    [Fact]
    public void NoBoxWhenTheServerHasNoNewerVersion()
    {
        // The server offers an update only when its version is newer. Setting it equal to the
        // client's `Config.versionCode` should suppress the box.
        int offered = App.Server.Settings.VersionCode;
        App.Server.Settings.VersionCode = Config.versionCode;
        try
        {
            App.Start();
            App.Tap("UILogin_First/OperationPan/btnOk");
            App.Wait(0.5f);
            Assert.True(App.Shows("UILogin_Start"));
            Assert.Null(App.MessageBox);
        }
        finally
        {
            // Restored in `finally` because the settings outlive this test, and other tests depend
            // on the update box appearing.
            App.Server.Settings.VersionCode = offered;
        }
        App.NoErrors();
    }

    [Fact]
    public void APackageWithAnotherMd5IsNotKept()
    {
        App.Start();
        // The same URL shape the server serves its package at, built from its update host and
        // version name.
        string url = "http://" + ServerHost.UpdateHost + "/download/app-" + App.Server.Settings.VersionName + ".apk";
        // The download window is opened directly with a hand-made context instead of through the
        // update box. The checksum given is expected not to match the downloaded package.
        ContextDownload context = new ContextDownload { downloadUrl = url, md5 = "00000000000000000000000000000000", size = "1", updateContent = "新版本" };
        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Download, new ShowWindowData { contextData = context });
        App.Wait(0.5f);
        // Downloaded in full, then refused.
        Assert.Equal(1f, Player.Find("UIDownload/Center/pro").GetComponent<UIProgressBar>().value);
        // The package arrives in full, yet no file is written because its checksum disagrees.
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "fungo.apk")));
        App.NoErrors();
    }

    // ---------------------------------------------------------------- 2. register

    [Fact]
    public void RegisteringAPhoneLogsInAndOpensHome()
    {
        ToStartScreen();
        App.Tap("UILogin_Start/OperationPan/btnRegister");
        Assert.True(App.Shows("UILogin_NewAccount"));
        string phone = NewPhone();
        App.Type("UILogin_NewAccount/InputPhoneNum", phone);
        App.Tap("UILogin_NewAccount/ButtonVerify");
        // Tapping `ButtonVerify` makes the server record a code for this phone.
        Assert.NotNull(App.State.CodeFor(phone));
        // The button gives way to its grey copy counting down.
        Assert.False(App.Shows("UILogin_NewAccount/ButtonVerify"));
        // The countdown label reads "59" immediately after the tap, with no wait.
        Assert.Equal("59", App.Label("UILogin_NewAccount/ButtonGray/Label"));

        App.Type("UILogin_NewAccount/InputVerification", App.State.CodeFor(phone));
        App.Tap("UILogin_NewAccount/ButtonOK");
        App.Wait(0.5f);
        User user = App.State.FindByPhone(phone);
        Assert.NotNull(user);
        // A successful login leaves the user's server Id in `GameData.machineCode`.
        Assert.Equal(user.Id, GameData.machineCode);
        // The phone is stored in `PlayerPrefs` under "phoneNum", which a later start reads back.
        Assert.Equal(phone, PlayerPrefs.GetString("phoneNum"));
        Assert.True(App.Shows("UIHome"));
        Assert.False(App.Shows("UILogin_NewAccount"));
        App.NoErrors();
    }

    [Fact]
    public void RegisterChecksItsFieldsBeforeAskingTheServer()
    {
        ToStartScreen();
        App.Tap("UILogin_Start/OperationPan/btnRegister");
        // Every request the server receives is written to this log. Capturing it proves that none
        // of the checks below reach the server.
        StringWriter served = new StringWriter();
        App.State.Log = served;
        try
        {
            // With both fields empty the box reports empty fields, and `ButtonVerify` stays
            // visible because no countdown starts.
            App.Tap("UILogin_NewAccount/ButtonVerify");
            Assert.Equal("手机号或密码不能为空", App.MessageBox);
            Assert.True(App.Shows("UILogin_NewAccount/ButtonVerify"));

            string phone = NewPhone();
            // Dropping the leading 1 leaves ten digits, for example "3700000042", which fails the
            // format check on both `ButtonVerify` and `ButtonOK`.
            App.Type("UILogin_NewAccount/InputPhoneNum", phone.Substring(1));
            App.Tap("UILogin_NewAccount/ButtonVerify");
            Assert.Equal("手机号格式不正确", App.MessageBox);
            App.Tap("UILogin_NewAccount/ButtonOK");
            Assert.Equal("手机号格式不正确", App.MessageBox);

            // Emptying the phone again makes `ButtonOK` report an empty field before any format
            // check.
            App.Type("UILogin_NewAccount/InputPhoneNum", "");
            App.Tap("UILogin_NewAccount/ButtonOK");
            Assert.Equal("手机号或密码不能为空", App.MessageBox);

            App.Type("UILogin_NewAccount/InputPhoneNum", phone);
            App.Tap("UILogin_NewAccount/ButtonOK");
            // With a valid phone but no code, the code check fires last.
            Assert.Equal("验证码不能为空", App.MessageBox);
            App.Wait(0.5f);
        }
        finally
        {
            // Reset in `finally` so later tests do not write into this writer.
            App.State.Log = TextWriter.Null;
        }
        // An empty log means every rejection above happened in the client.
        Assert.Equal("", served.ToString());
        Assert.True(App.Shows("UILogin_NewAccount"));
        App.NoErrors();
    }

    [Fact]
    public void AWrongCodeOrARegisteredPhoneComesBackAsABox()
    {
        ToStartScreen();
        App.Tap("UILogin_Start/OperationPan/btnRegister");
        string phone = NewPhone();
        App.Type("UILogin_NewAccount/InputPhoneNum", phone);
        App.Tap("UILogin_NewAccount/ButtonVerify");
        string code = App.State.CodeFor(phone);
        // Types whichever of two codes differs from the one issued: if the real code is "000000"
        // it types "111111", otherwise "000000". The typed code therefore never matches.
        App.Type("UILogin_NewAccount/InputVerification", code == "000000" ? "111111" : "000000");
        App.Tap("UILogin_NewAccount/ButtonOK");
        Assert.Equal("验证码错误", App.MessageBox);
        // A wrong code creates no user.
        Assert.Null(App.State.FindByPhone(phone));

        User taken = RegisteredPhone();
        App.Type("UILogin_NewAccount/InputPhoneNum", taken.Phone);
        // The code here is arbitrary; the test expects the registered-phone message, not a code
        // error.
        App.Type("UILogin_NewAccount/InputVerification", "123456");
        App.Tap("UILogin_NewAccount/ButtonOK");
        Assert.Equal("该手机号已注册，请直接登录", App.MessageBox);
        Assert.True(App.Shows("UILogin_NewAccount"));
        // Neither attempt logged in, so `machineCode` is still empty.
        Assert.Equal("", GameData.machineCode);
        App.NoErrors();
    }

    // ---------------------------------------------------------------- 3. SMS login

    [Fact]
    public void SmsLoginOpensHomeAndRemembersThePhone()
    {
        User user = RegisteredPhone();
        ToStartScreen();
        App.Tap("UILogin_Start/OperationPan/btnLogin");
        Assert.True(App.Shows("UILogin_Other"));
        SendCodeAndConfirm("UILogin_Other", user.Phone);
        Assert.Equal(user.Id, GameData.machineCode);
        Assert.True(App.Shows("UIHome"));
        Assert.Equal(user.Phone, PlayerPrefs.GetString("phoneNum"));

        // After a restart, `GameData.phoneNum` is filled from the "phoneNum" value saved at login.
        App.Restart();
        Assert.Equal(user.Phone, GameData.phoneNum);
        App.NoErrors();
    }

    [Fact]
    public void AnUnregisteredPhoneIsOfferedRegistering()
    {
        ToStartScreen();
        App.Tap("UILogin_Start/OperationPan/btnLogin");
        string phone = NewPhone();
        SendCodeAndConfirm("UILogin_Other", phone);
        Assert.Equal("该手机号还没有注册，现在注册吗？", App.MessageBox);
        Assert.Equal("确定", App.Label("UIMessageBox/Btns/LeftBtn/Label"));
        // Accepting the offer swaps the SMS login window for the register window. Nothing has been
        // saved to "phoneNum" yet.
        App.Tap("UIMessageBox/Btns/LeftBtn");
        Assert.Null(App.MessageBox);
        Assert.True(App.Shows("UILogin_NewAccount"));
        Assert.False(App.Shows("UILogin_Other"));
        Assert.Equal("", PlayerPrefs.GetString("phoneNum"));
        App.NoErrors();
    }

    [Fact]
    public void SmsLoginWithAWrongCodeStays()
    {
        User user = RegisteredPhone();
        ToStartScreen();
        App.Tap("UILogin_Start/OperationPan/btnLogin");
        App.Type("UILogin_Other/InputPhoneNum", user.Phone);
        App.Tap("UILogin_Other/ButtonVerify");
        string code = App.State.CodeFor(user.Phone);
        // Uses the same choice of a surely-wrong code as the register test.
        App.Type("UILogin_Other/InputVerification", code == "000000" ? "111111" : "000000");
        App.Tap("UILogin_Other/ButtonOK");
        Assert.Equal("验证码错误", App.MessageBox);
        Assert.True(App.Shows("UILogin_Other"));
        // The window stays open and no user is signed in.
        Assert.Equal("", GameData.machineCode);
        App.NoErrors();
    }

    /// <summary>Asks a code, leaves the window by ButtonBack while the button waits and opens it again.</summary>
    static void LeaveDuringCountdownAndReturn(string opener, string window, string phone)
    {
        App.Tap(opener);
        App.Type(window + "/InputPhoneNum", phone);
        App.Tap(window + "/ButtonVerify");
        // Leaves while the grey countdown button is showing.
        App.Tap(window + "/ButtonBack");
        App.Tap(opener);
        // After reopening, `ButtonVerify` is back, so the countdown does not survive leaving the
        // window and a new code can be asked at once.
        Assert.True(App.Shows(window + "/ButtonVerify"));
        App.Tap(window + "/ButtonVerify");
    }

    [Fact]
    public void ACodeCanBeAskedAgainAfterLeavingDuringTheCountdown()
    {
        ToStartScreen();
        LeaveDuringCountdownAndReturn("UILogin_Start/OperationPan/btnRegister", "UILogin_NewAccount", NewPhone());
        // The fresh request restarts the countdown from "59".
        Assert.Equal("59", App.Label("UILogin_NewAccount/ButtonGray/Label"));
        // Goes back to the start screen so the login opener can be tapped next.
        App.Tap("UILogin_NewAccount/ButtonBack");
        LeaveDuringCountdownAndReturn("UILogin_Start/OperationPan/btnLogin", "UILogin_Other", RegisteredPhone().Phone);
        Assert.Equal("59", App.Label("UILogin_Other/ButtonGray/Label"));

        // The password login window is opened through the manager; the helper then reaches
        // password reset from its link.
        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login);
        LeaveDuringCountdownAndReturn("UILogin/LabelGetBackPassword", "UILogin_GetBackPassword", RegisteredPhone().Phone);
        App.NoErrors();
    }

    // ---------------------------------------------------------------- 4. one-tap login

    /// <summary>The phone logged in by SMS once; the app starts again and Login is tapped.</summary>
    static void LoginWithRememberedPhone(User user)
    {
        ToStartScreen();
        App.Tap("UILogin_Start/OperationPan/btnLogin");
        SendCodeAndConfirm("UILogin_Other", user.Phone);
        // `Restart` keeps the saved phone. Only the update box needs dismissing again, with no
        // consent tap.
        App.Restart();
        DeclineUpdate();
        // With a remembered phone, Login opens the one-tap window instead of SMS login.
        App.Tap("UILogin_Start/OperationPan/btnLogin");
    }

    [Fact]
    public void OneTapLoginUsesTheRememberedPhone()
    {
        User user = RegisteredPhone();
        LoginWithRememberedPhone(user);
        Assert.True(App.Shows("UILogin_Default"));
        // The one-tap window shows the remembered phone, and confirming logs in as that user.
        Assert.Equal(user.Phone, App.Label("UILogin_Default/lblDefault"));
        App.Tap("UILogin_Default/ButtonOK");
        App.Wait(0.5f);
        Assert.Equal(user.Id, GameData.machineCode);
        Assert.True(App.Shows("UIHome"));
        App.NoErrors();
    }

    [Fact]
    public void AnotherAccountLeadsToSmsLogin()
    {
        LoginWithRememberedPhone(RegisteredPhone());
        // "lblOther" skips the remembered phone and goes to SMS login.
        App.Tap("UILogin_Default/lblOther");
        Assert.True(App.Shows("UILogin_Other"));
        Assert.False(App.Shows("UILogin_Default"));
        App.NoErrors();
    }

    // ---------------------------------------------------------------- 5. password login and reset

    [Fact]
    public void PasswordLoginStopsAtABlankField()
    {
        User user = RegisteredPhone();
        App.Start();
        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login);
        App.Type("UILogin/InputPhoneNum", user.Phone);
        // Only the phone is typed, so the blank password stops the login and no one is signed in.
        App.Tap("UILogin/ButtonLogin");
        App.Wait(0.5f);
        Assert.Equal("手机号或密码不能为空", App.MessageBox);
        Assert.Equal("", GameData.machineCode);
        Assert.True(App.Shows("UILogin"));

        // With a password filled in, the login succeeds and sets `machineCode` to the user's Id.
        App.Type("UILogin/InputPassword", "secret1");
        App.Tap("UILogin/ButtonLogin");
        App.Wait(0.5f);
        Assert.Equal(user.Id, GameData.machineCode);
        Assert.Equal("登录成功", App.MessageBox);
        // It passes on to the money box's main window (WindowID_Main), whose showing is not signing in.
        Assert.False(App.Shows("UILogin"));
    }

    [Fact]
    public void APasswordIsResetWithAnSmsCode()
    {
        User user = RegisteredPhone();
        App.Start();
        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login);
        App.Tap("UILogin/LabelGetBackPassword");
        Assert.True(App.Shows("UILogin_GetBackPassword"));
        // A correct code for a registered phone leads to the password-change window.
        SendCodeAndConfirm("UILogin_GetBackPassword", user.Phone);
        Assert.True(App.Shows("UILogin_ModifyPassword"));

        App.Type("UILogin_ModifyPassword/InputPassword", "newpass1");
        App.Type("UILogin_ModifyPassword/InputConfirmPassword", "newpass1");
        App.Tap("UILogin_ModifyPassword/ButtonOK");
        App.Wait(0.2f);
        // The server stores the password as `AES.Encrypt` of the text typed, so equality proves
        // the change reached the server.
        Assert.Equal(AES.Encrypt("newpass1"), user.Password);
        Assert.Equal("修改成功", App.MessageBox);
        // After the success box, the app returns to password login within 1.5 seconds, with the
        // phone placed as the input's default text.
        App.Wait(1.5f);
        Assert.True(App.Shows("UILogin"));
        Assert.False(App.Shows("UILogin_ModifyPassword"));
        Assert.Equal(user.Phone, Input("UILogin/InputPhoneNum").defaultText);
        App.NoErrors();
    }

    [Fact]
    public void GetBackPasswordChecksItsFields()
    {
        User user = RegisteredPhone();
        App.Start();
        // Opened directly through the manager, so the checks run without the password login
        // window.
        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login_GetBackPassword);
        App.Tap("UILogin_GetBackPassword/ButtonOK");
        Assert.Equal("手机号或密码不能为空", App.MessageBox);
        // `ButtonOK` runs the same order of checks as registering: empty fields first, then phone
        // format, then missing code.
        App.Type("UILogin_GetBackPassword/InputPhoneNum", user.Phone.Substring(1));
        App.Tap("UILogin_GetBackPassword/ButtonOK");
        Assert.Equal("手机号格式不正确", App.MessageBox);
        App.Type("UILogin_GetBackPassword/InputPhoneNum", user.Phone);
        App.Tap("UILogin_GetBackPassword/ButtonOK");
        Assert.Equal("验证码不能为空", App.MessageBox);
        Assert.False(App.Shows("UILogin_ModifyPassword"));

        // Asking a code for a phone that is not registered is refused.
        string stranger = NewPhone();
        App.Type("UILogin_GetBackPassword/InputPhoneNum", stranger);
        App.Tap("UILogin_GetBackPassword/ButtonVerify");
        // Asking a code for an unregistered phone returns an error box, and the server records no
        // code for it.
        Assert.Equal("服务器异常", App.MessageBox);
        Assert.Null(App.State.CodeFor(stranger));
        App.NoErrors();
    }

    [Fact]
    public void ModifyPasswordChecksThePasswordsAndTheCode()
    {
        User user = RegisteredPhone();
        // A real code is pending for the phone, but the window is given "wrong" as its code, so
        // only the server's check can refuse it.
        App.State.SendCode(user.Phone);
        App.Start();
        ContextDataModifyPassword context = new ContextDataModifyPassword { phoneNumber = user.Phone, verifyCode = "wrong" };
        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login_ModifyPassword, new ShowWindowData { contextData = context });
        // Blank passwords are refused first, with the same empty-field message as the other
        // screens.
        App.Tap("UILogin_ModifyPassword/ButtonOK");
        Assert.Equal("手机号或密码不能为空", App.MessageBox);

        App.Type("UILogin_ModifyPassword/InputPassword", "newpass1");
        App.Type("UILogin_ModifyPassword/InputConfirmPassword", "newpass2");
        App.Tap("UILogin_ModifyPassword/ButtonOK");
        Assert.Equal("两次输入的密码不一致", App.MessageBox);
        // Closing the mismatch box clears both password fields, so each retry below types them
        // again.
        App.Tap("UIMessageBox/Btns/CenterBtn");
        Assert.Null(App.MessageBox);
        Assert.Equal("", Input("UILogin_ModifyPassword/InputPassword").value);
        Assert.Equal("", Input("UILogin_ModifyPassword/InputConfirmPassword").value);

        // Five characters, one short of the minimum six.
        App.Type("UILogin_ModifyPassword/InputPassword", "short");
        App.Type("UILogin_ModifyPassword/InputConfirmPassword", "short");
        App.Tap("UILogin_ModifyPassword/ButtonOK");
        Assert.Equal("密码至少需要6位", App.MessageBox);
        App.Tap("UIMessageBox/Btns/CenterBtn");

        // Good passwords with the wrong code: the server refuses and nothing changes.
        App.Type("UILogin_ModifyPassword/InputPassword", "newpass1");
        App.Type("UILogin_ModifyPassword/InputConfirmPassword", "newpass1");
        App.Tap("UILogin_ModifyPassword/ButtonOK");
        // Passwords pass the client checks, but the server rejects the code and the stored
        // password stays the empty one that registration left.
        Assert.Equal("服务器异常", App.MessageBox);
        Assert.Equal("", user.Password);
        // Even after two seconds the window stays open, unlike the success path that moves to
        // password login.
        App.Wait(2f);
        Assert.True(App.Shows("UILogin_ModifyPassword"));
        App.NoErrors();
    }

    [Fact]
    public void VerifyWindowSendsItsCodeAndPassesOn()
    {
        User user = RegisteredPhone();
        App.Start();
        // The verify window asks the server for a code as it opens. After a correct code it opens
        // `nextWindow`, passing the phone and code on.
        ContextDataLoginVerify context = new ContextDataLoginVerify { phoneNumber = user.Phone, nextWindow = WindowID.WindowID_Login_ModifyPassword };
        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login_Verify, new ShowWindowData { contextData = context });
        App.Wait(0.2f);
        string code = App.State.CodeFor(user.Phone);
        Assert.NotNull(code);
        // The resend label shows a seconds countdown once the code has been sent.
        Assert.EndsWith("秒后重新发送", App.Label("UILogin_Verify/LabelResend"));

        App.Type("UILogin_Verify/InputVerification", code);
        App.Tap("UILogin_Verify/ButtonOK");
        Assert.True(App.Shows("UILogin_ModifyPassword"));
        App.Type("UILogin_ModifyPassword/InputPassword", "another1");
        App.Type("UILogin_ModifyPassword/InputConfirmPassword", "another1");
        App.Tap("UILogin_ModifyPassword/ButtonOK");
        App.Wait(0.2f);
        // The code typed here carries through to the password window, so the change succeeds
        // there.
        Assert.Equal(AES.Encrypt("another1"), user.Password);
        App.NoErrors();
    }
}
