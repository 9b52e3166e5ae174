/*
 * Drives the home window of a signed-in user: the dog's state icons, binding by QR code, the
 * settings pages, unbinding, a push notification and the Back key. App.State holds the server's
 * records, and the tests edit or read its dogs directly, mostly under App.State.Sync. App.Wait
 * advances app time so UIHome's polls can pick up those changes. The WIFI_SSIDS variable lists the
 * networks the phone sees, which UIBind offers. Dispose clears that variable and unbinds the
 * signed-in user's dog.
 */
using System;
using EngineHost;
using ServerStandIn;
using UnityEngine;
using Xunit;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

/// <summary>The dog's home: its state, binding by QR code, settings, unbinding, push notification, Back.</summary>
public class HomeTests : IDisposable
{
    /// <summary>The user this test signed in, or null.</summary>
    string user;

    /// <summary>
    /// The phone's networks are set per test, and the user's dog is let go: the other tests get
    /// the phone without the networks and find no dog bound (some show windows as user 10001).
    /// </summary>
    public void Dispose()
    {
        // A null value removes the variable rather than leaving it empty, so later tests see no
        // networks at all.
        Environment.SetEnvironmentVariable("WIFI_SSIDS", null);
        if (user != null)
        {
            // The direct edits of the server's records in these tests are made under this lock.
            lock (App.State.Sync)
            {
                // A null Dog is the unbound state that a later test expects to find.
                App.State.GetUser(user).Dog = null;
            }
        }
    }

    /// <summary>
    /// A first start with the phone seeing the networks Home and Office: a phone registered on
    /// the server logs in through the app's windows and reaches UIHome. Returns the user id.
    /// </summary>
    string SignIn()
    {
        // Comma-separated, in order; UIBind preselects the first one ("Home") when the window
        // opens.
        Environment.SetEnvironmentVariable("WIFI_SSIDS", "Home,Office");
        user = App.SignIn();
        return user;
    }

    /// <summary>Signs in, the dog binds itself, and UIHome's polls have read its binding and power.</summary>
    string SignInWithDog()
    {
        string id = SignIn();
        // The same query string the app puts into its QR code, so this binds as if the dog had
        // scanned it.
        App.State.BindDog("ssid=Home&pwd=pw&userId=" + id);
        // Eleven seconds of app time; the state-change checks below wait only 5.5 seconds for a
        // later poll.
        App.Wait(11);
        return id;
    }

    static string Sprite(string path)
    {
        return Player.Find(path).GetComponent<UISprite>().spriteName;
    }

    static bool Toggle(string path)
    {
        return Player.Find(path).GetComponent<UIToggle>().value;
    }

    /// <summary>The text of the QR code the window shows, read back from its texture (row 0 is the bottom).</summary>
    static string QrText()
    {
        Texture2D tex = (Texture2D)Player.Find("UIQRCode/qrTexture").GetComponent<UITexture>().mainTexture;
        Color32[] px = tex.GetPixels32();
        byte[] grey = new byte[px.Length];
        // GetPixels32 starts at the bottom row, so image row y counted from the top is read from
        // texture row height-1-y; with height 100, row 0 reads texture row 99.
        for (int y = 0; y < tex.height; y++)
        {
            for (int x = 0; x < tex.width; x++)
            {
                // Only the red channel is kept: the code is black on white, so one channel serves
                // as the grey value.
                grey[y * tex.width + x] = px[(tex.height - 1 - y) * tex.width + x].r;
            }
        }
        LuminanceSource source = new RGBLuminanceSource(grey, tex.width, tex.height, RGBLuminanceSource.BitmapFormat.Gray8);
        // decode returns null when it finds no code, which the assertion turns into a clear
        // failure.
        Result r = new QRCodeReader().decode(new BinaryBitmap(new HybridBinarizer(source)));
        Assert.NotNull(r);
        return r.Text;
    }

    [Fact]
    public void HomeOffersBindingThenShowsTheBoundDogsStateFromItsPoll()
    {
        string id = SignIn();
        // Before binding, UIHome shows the bind button inside UnBindContainer.
        Assert.NotNull(Player.Find("UIHome/OperationPan/UnBindContainer/btnBind"));

        App.State.BindDog("ssid=Home&pwd=pw&userId=" + id);
        App.Wait(11);
        // Once the poll sees the binding, the whole UnBindContainer is gone, not just hidden.
        Assert.Null(Player.Find("OperationPan/UnBindContainer"));
        Assert.Equal("state_logo_open@2x", Sprite("UIHome/OperationPan/IconOnline"));
        Assert.Equal("state_battery_80@2x", Sprite("UIHome/OperationPan/IconPower"));

        // An offline dog turns both icons to their close sprites, whatever percentage the dog last
        // reported.
        App.State.SetDogState(id, online: 0);
        App.Wait(5.5f);
        Assert.Equal("state_logo_close@2x", Sprite("UIHome/OperationPan/IconOnline"));
        Assert.Equal("state_battery_close@2x", Sprite("UIHome/OperationPan/IconPower"));
        App.NoErrors();
    }

    [Fact]
    public void BindingShowsTheQrCodeTheDogScansAndReturnsHomeBound()
    {
        string id = SignIn();
        App.Tap("UnBindContainer/btnBind");
        Assert.True(App.Shows("UIBind"));
        Assert.Equal("Home", Player.Find("UIBind/InputWifiAccEx").GetComponent<UIInput>().value);
        // Pick returns true only when the option exists in the list built from WIFI_SSIDS.
        Assert.True(Player.Pick("UIBind/InputWifiAccEx", "Office"));
        Assert.Equal("Office", Player.Find("UIBind/InputWifiAccEx").GetComponent<UIInput>().value);
        App.Type("UIBind/InputPwd", "s3cret");
        App.Tap("UIBind/ButtonOK");

        Assert.True(App.Shows("UIQRCode"));
        string qr = QrText();
        // The decoded text must be exactly the query string: network, password and the signed-in
        // user's id.
        Assert.Equal("ssid=Office&pwd=s3cret&userId=" + id, qr);

        // Passing the decoded text back to the server is the dog scanning it; 3.5 seconds lets
        // UIQRCode notice the binding and return to UIHome.
        App.State.BindDog(qr);
        App.Wait(3.5f);
        Assert.True(App.Shows("UIHome"));
        Assert.False(App.Shows("UIQRCode"));
        Assert.Null(Player.Find("OperationPan/UnBindContainer"));
        lock (App.State.Sync)
        {
            Assert.Equal("Office", App.State.DogOf(id).Ssid);
        }
        App.NoErrors();
    }

    [Fact]
    public void BindWindowWantsNetworkAndPasswordAndShowsOrHidesThePassword()
    {
        SignIn();
        App.Tap("UnBindContainer/btnBind");
        App.Tap("UIBind/ButtonOK");
        // With the password empty, the preselected network alone is not enough.
        Assert.Equal("wifi账号和密码不能为空", App.MessageBox);

        App.Type("UIBind/InputPwd", "abc");
        // Clearing the network as well still gets the same message, and no QR window opens.
        App.Type("UIBind/InputWifiAccEx", "");
        App.Tap("UIBind/ButtonOK");
        Assert.Equal("wifi账号和密码不能为空", App.MessageBox);
        Assert.False(App.Shows("UIQRCode"));

        // Showing the password turns the label from one asterisk per character ("abc" shows "***")
        // into the text and switches the eye sprite between kai and bi.
        App.Tap("UIBind/ButtonShowPwd");
        Assert.Equal("abc", App.Label("UIBind/InputPwd/Label"));
        Assert.Equal("0-4-kai@2x", Sprite("UIBind/ButtonShowPwd"));
        App.Tap("UIBind/ButtonShowPwd");
        Assert.Equal("***", App.Label("UIBind/InputPwd/Label"));
        Assert.Equal("0-4-bi@2x", Sprite("UIBind/ButtonShowPwd"));
        App.NoErrors();
    }

    [Fact]
    public void SettingsShowVolumeAndPowerAndSetTheVolume()
    {
        string id = SignIn();
        App.State.BindDog("ssid=Home&pwd=pw&userId=" + id);
        // Percentage 60 should show as 0.6 on the progress bar, and volume 3 as tog3. Both are set
        // before the wait so the app has read them.
        App.State.SetDogState(id, percentage: 60);
        lock (App.State.Sync)
        {
            App.State.DogOf(id).Volume = 3;
        }
        App.Wait(11);
        App.Tap("OperationPan/ButtonSetting");
        Assert.True(App.Shows("UISetting"));
        Assert.True(Toggle("UISetting/tog3"));
        Assert.False(Toggle("UISetting/tog1") || Toggle("UISetting/tog2"));
        Assert.Equal(0.6f, Player.Find("UISetting/OperationPan/power/pro").GetComponent<UIProgressBar>().value, 3);

        // The volume toggles form a group: turning tog2 on turns tog3 off and sends volume 2 to
        // the server.
        App.Tap("UISetting/tog2");
        Assert.True(Toggle("UISetting/tog2"));
        Assert.False(Toggle("UISetting/tog3"));
        lock (App.State.Sync)
        {
            Assert.Equal(2, App.State.DogOf(id).Volume);
        }
        App.NoErrors();
    }

    [Fact]
    public void SettingsPagesOpenAndGoBack()
    {
        SignInWithDog();
        App.Tap("OperationPan/ButtonSetting");
        // Each page opens over UISetting, hiding it, and its back button must bring UISetting
        // back.
        foreach (string page in new[] { "Problem", "Service", "AboutUs" })
        {
            App.Tap("UISetting/OperationPan/BottomBtns/btn" + page);
            Assert.True(App.Shows("UISetting_" + page));
            Assert.False(App.Shows("UISetting"));
            if (page == "AboutUs")
            {
                Assert.Equal("版本号：V" + Application.version, App.Label("UISetting_AboutUs/OperationPan/ScrollView/LabelVersion"));
                // AboutUs links to the same agreement and privacy pages as the consent window, and
                // their back returns to AboutUs.
                foreach (string link in new[] { "UserGreement", "PrivacyPolicy" })
                {
                    App.Tap("UISetting_AboutUs/OperationPan/btn" + link);
                    Assert.True(App.Shows("UISetting_" + link));
                    App.Tap("UISetting_" + link + "/OperationPan/btnBack");
                    Assert.True(App.Shows("UISetting_AboutUs"));
                }
            }
            App.Tap("UISetting_" + page + "/OperationPan/btnBack");
            Assert.False(App.Shows("UISetting_" + page));
            Assert.True(App.Shows("UISetting"));
        }
        App.NoErrors();
    }

    [Fact]
    public void FeedbackWantsTextAndContactAndReachesTheServer()
    {
        string id = SignInWithDog();
        App.Tap("OperationPan/ButtonSetting");
        App.Tap("BottomBtns/btnFeedback");
        App.Tap("UISetting_Feedback/OperationPan/btnSend");
        // The fields are checked in order: the text first, then the contact.
        Assert.Equal("内容不能为空", App.MessageBox);
        App.Type("UISetting_Feedback/OperationPan/inputFeedback", "狗不叫了");
        App.Tap("UISetting_Feedback/OperationPan/btnSend");
        Assert.Equal("联系方式不能为空", App.MessageBox);
        App.Type("UISetting_Feedback/OperationPan/inputPhone", "13900000000");
        App.Tap("UISetting_Feedback/OperationPan/btnSend");
        Assert.Equal("提交成功", App.MessageBox);
        lock (App.State.Sync)
        {
            // The feedback list is shared by all users, so the latest entry of this user is the
            // one just sent.
            Feedback f = App.State.Feedbacks.FindLast(x => x.UserId == id);
            Assert.Equal("狗不叫了", f.Text);
            Assert.Equal("13900000000", f.Contact);
        }
        App.NoErrors();
    }

    [Fact]
    public void DevicePageUnbindsAfterConfirmingAndChangesNetwork()
    {
        string id = SignInWithDog();
        App.Tap("OperationPan/ButtonSetting");
        App.Tap("UISetting/OperationPan/btnDev");
        Assert.True(App.Shows("UISetting_Dev"));
        App.Tap("UISetting_Dev/OperationPan/btnChange");
        Assert.True(App.Shows("UIBind"));
        App.Tap("UIBind/ButtonBack");
        Assert.True(App.Shows("UISetting_Dev"));

        App.Tap("UISetting_Dev/OperationPan/btnUnbind");
        Assert.Equal("确定解除绑定吗", App.MessageBox);
        // In this confirm box RightBtn cancels, so the dog is still bound; LeftBtn below confirms.
        App.Tap("UIMessageBox/Btns/RightBtn");
        Assert.Null(App.MessageBox);
        Assert.NotNull(App.State.GetUser(id).Dog);

        App.Tap("UISetting_Dev/OperationPan/btnUnbind");
        App.Tap("UIMessageBox/Btns/LeftBtn");
        Assert.Null(App.State.GetUser(id).Dog);
        // Unbinding closes the device page and returns to UISetting.
        Assert.False(App.Shows("UISetting_Dev"));
        Assert.True(App.Shows("UISetting"));
        App.Tap("UISetting/OperationPan/btnBack");
        Assert.True(App.Shows("UIHome"));
        Assert.NotNull(Player.Find("UIHome/OperationPan/UnBindContainer/btnBind"));
        App.Wait(6);
        // After the next poll both icons show the sprite named "unbound".
        Assert.Equal("unbound unbound", Sprite("UIHome/OperationPan/IconOnline") + " " + Sprite("UIHome/OperationPan/IconPower"));
        App.NoErrors();
    }

    [Fact]
    public void OpenedNotificationShowsTheGuardScreenOnlyToASignedInUser()
    {
        App.Start();
        // Native delivers a message to the named object's method as a native callback would, and
        // returns true when it was delivered.
        Assert.True(Player.Native("JPushManager", "OnOpenNotification", "{}"));
        App.Wait(0.5f);
        // Before sign-in, and with an empty payload, the notification opens no guard screen.
        Assert.False(App.Shows("UIWatchDogNew"));

        SignInWithDog();
        Assert.True(Player.Native("JPushManager", "OnOpenNotification", "{\"n_title\":\"有人闯入\"}"));
        App.Wait(0.5f);
        Assert.True(App.Shows("UIWatchDogNew"));
        App.NoErrors();
    }

    [Fact]
    public void BackKeyAndHomeBackAskBeforeQuitting()
    {
        SignIn();
        // The Escape key asks the same question as UIHome's back button; RightBtn cancels and
        // LeftBtn quits.
        Assert.True(Player.Key("Escape"));
        App.Wait(0.2f);
        Assert.Equal("是否退出应用", App.MessageBox);
        App.Tap("UIMessageBox/Btns/RightBtn");
        Assert.Null(App.MessageBox);
        Assert.False(Player.QuitRequested);

        App.Tap("UIHome/OperationPan/btnBack");
        Assert.Equal("是否退出应用", App.MessageBox);
        App.Tap("UIMessageBox/Btns/LeftBtn");
        Assert.True(Player.QuitRequested);
    }

    [Fact]
    public void BatteryIconTakesTheChargingRowAndTwentyPercentBars()
    {
        string id = SignInWithDog();
        // Even steps report not charging and odd steps charging. The bar is the percentage rounded
        // down to a multiple of 20: step 1 (99, charging) expects state_racharge_80@2x and step 5
        // (19) expects state_racharge_0@2x.
        int[] percent = { 100, 99, 80, 79, 20, 19 };
        string[] bar = { "100", "80", "80", "60", "20", "0" };
        for (int i = 0; i < percent.Length; i++)
        {
            int charge = i % 2;
            App.State.SetDogState(id, charge: charge, percentage: percent[i]);
            App.Wait(5.5f);
            Assert.Equal((charge == 1 ? "state_racharge_" : "state_battery_") + bar[i] + "@2x", Sprite("UIHome/OperationPan/IconPower"));
        }
        App.NoErrors();
    }

    [Fact]
    public void BindWindowRemembersTheLastNetworkWhileTheScanHasIt()
    {
        SignIn();
        App.Tap("UnBindContainer/btnBind");
        Player.Pick("UIBind/InputWifiAccEx", "Office");
        App.Type("UIBind/InputPwd", "pw");
        // Confirming opens UIQRCode; backing out of it and of UIBind leaves the dog unbound.
        App.Tap("UIBind/ButtonOK");
        App.Tap("UIQRCode/ButtonBack");
        App.Tap("UIBind/ButtonBack");
        Assert.True(App.Shows("UIHome"));

        App.Tap("UnBindContainer/btnBind");
        // Office is still in the scan, so the network confirmed last is preselected again.
        Assert.Equal("Office", Player.Find("UIBind/InputWifiAccEx").GetComponent<UIInput>().value);
        App.Tap("UIBind/ButtonBack");

        Environment.SetEnvironmentVariable("WIFI_SSIDS", "Cafe,Home");
        App.Tap("UnBindContainer/btnBind");
        // Office is no longer seen, so the first scanned network, Cafe, is preselected.
        Assert.Equal("Cafe", Player.Find("UIBind/InputWifiAccEx").GetComponent<UIInput>().value);
        App.Tap("UIBind/ButtonBack");

        // A scan that finds nothing offers the networks confirmed before.
        Environment.SetEnvironmentVariable("WIFI_SSIDS", "");
        App.Tap("UnBindContainer/btnBind");
        Assert.Equal("Office", Player.Find("UIBind/InputWifiAccEx").GetComponent<UIInput>().value);
        App.NoErrors();
    }

    [Fact]
    public void SettingsWithoutADogOfferBindingAndSayWhyThereIsNoVolume()
    {
        SignIn();
        App.Tap("OperationPan/ButtonSetting");
        // With no dog, the settings open with this message, offer btnBind instead of btnDev, and
        // show no volume selected.
        Assert.Equal("还没有绑定机器狗", App.MessageBox);
        Assert.NotNull(Player.Find("UISetting/OperationPan/btnBind"));
        Assert.Null(Player.Find("UISetting/OperationPan/btnDev"));
        Assert.False(Toggle("UISetting/tog1") || Toggle("UISetting/tog2") || Toggle("UISetting/tog3"));
        App.Tap("UISetting/OperationPan/btnBind");
        Assert.True(App.Shows("UIBind"));
        App.NoErrors();
    }
}
