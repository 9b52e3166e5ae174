/*
 * Drives the money-box screens with the server's records for one signed-in account held in
 * App.State. OnServer and Read change or read that account's MoneyBox under App.State.Sync, and
 * OpenMain shows the main window again through UICenterMasterManager so it reloads. Requests added
 * on the server side become rows in the main window's grid, and answering them changes the
 * balance, bills and messages. Other tests cover the tag list kept in the "tag" PlayerPrefs array,
 * the box's Wi-Fi setup driven by native messages, and the bill, deposit, goal, promise and
 * gesture-password windows.
 */
using System;
using System.Collections.Generic;
using EngineHost;
using ServerStandIn;
using TinyFrameWork;
using UnityEngine;
using Xunit;

/// <summary>
/// The money-box screens, after a sign-in through the app's own windows; nothing in the
/// start flow opens them, so the main window is opened through the framework.
/// </summary>
public class MoneyBoxTests
{
    /// <summary>Registers a new phone on the server, signs it in with an SMS code; returns the account id.</summary>
    static string SignIn()
    {
        return App.SignIn();
    }

    static void OpenMain()
    {
        // Showing the main window again also reloads it, which is how the tests pick up requests
        // added on the server after the first OpenMain.
        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Main);
        App.Wait(0.5f);
    }

    /// <summary>Changes the account on the server's side, as its own records.</summary>
    static void OnServer(string accid, Action<MoneyBox> change)
    {
        lock (App.State.Sync)
        {
            // The change runs while holding Sync, the lock the other direct edits of the server's
            // records take.
            change(App.State.BoxOf(accid));
        }
    }

    static T Read<T>(string accid, Func<MoneyBox, T> read)
    {
        lock (App.State.Sync)
        {
            return read(App.State.BoxOf(accid));
        }
    }

    /// <summary>A finger drawn over the gesture pad's points, e.g. "1235".</summary>
    static void Draw(string pattern)
    {
        // Each character names one pad point, so "1235" swipes GestureContainer/1, /2, /3 and /5
        // in that order.
        Assert.True(Player.Swipe(Array.ConvertAll(pattern.ToCharArray(), c => "GestureContainer/" + c)));
        App.Wait(0.3f);
    }

    static string Centered(string wheel)
    {
        // The wheel's centred child is named by its digit, so the name is the digit shown.
        return Player.Find("UIMessagePayItem/MoneySV/" + wheel + "/wrap").GetComponent<UICenterOnChild>().centeredObject.name;
    }

    /// <summary>The label at the path under each message row of the main window.</summary>
    static List<string> RowLabels(string path)
    {
        List<string> list = new List<string>();
        foreach (Transform row in Player.Find("UIMain/OperationPan/ScrollView/Grid").transform)
        {
            list.Add(GameUtility.FindDeepChild<UILabel>(row.gameObject, path).text);
        }
        return list;
    }

    /// <summary>The tag in slot n of the tag panel.</summary>
    static string SlotTag(int n)
    {
        // Slots are child objects named by their number under TagTable.
        return Player.Find("InputTagContainer/TagTable/" + n + "/MessageTag").GetComponentInChildren<UILabel>().text;
    }

    /// <summary>Seconds of a countdown label "D天:H:M:S".</summary>
    static int Seconds(string label)
    {
        // "1天:02:03:04" becomes "1:02:03:04" and gives ((1·24+2)·60+3)·60+4 = 93784 seconds.
        string[] p = label.Replace("天", "").Split(':');
        return ((int.Parse(p[0]) * 24 + int.Parse(p[1])) * 60 + int.Parse(p[2])) * 60 + int.Parse(p[3]);
    }

    [Fact]
    public void MainShowsBalanceBoxAndOneRowPerPendingMessage()
    {
        string id = SignIn();
        long noticeTime = new DateTimeOffset(new DateTime(2026, 1, 2, 10, 30, 0, DateTimeKind.Local)).ToUnixTimeSeconds();
        OnServer(id, b => b.Balance = 500);
        // Puts the box on line under this id, which the main window shows in LabelPiggyId.
        App.State.PiggybankOnline(id, "PB000042");
        // A pay request of 45 shows on the three wheels as 0 4 5 (hundreds, tens, units); the get
        // request of 20 shows as "20元".
        App.State.RequestMoney(id, "pay", 45);
        App.State.RequestMoney(id, "get", 20);
        OnServer(id, b =>
        {
            // A promise worth 7 that fell due five seconds ago, so it is listed; a later test
            // shows that a future one is not.
            App.State.AddMessage(b, BoxMessage.Appoint, 7, "", ServerState.Now - 5, "读书");
            // The notice's CreateTime is set to a known local time so its label, formatted to the
            // hour, can be compared.
            App.State.AddMessage(b, BoxMessage.Gesturepass, 0, "", 0, "").CreateTime = noticeTime;
        });
        OpenMain();

        Assert.Equal("余额:500元", App.Label("BoundContainer/LabelBalance"));
        Assert.Equal("PB000042", App.Label("BoundContainer/LabelPiggyId"));
        Assert.Equal("0 4 5", Centered("handredsSV") + " " + Centered("tensSV") + " " + Centered("unitsSV"));
        // With no tags stored, the pay row offers the three default tags in this order.
        Assert.Equal("做饭 洗碗 扫地", App.Label("UIMessagePayItem/TagTable/tag1/Label") + " "
            + App.Label("UIMessagePayItem/TagTable/tag2/Label") + " " + App.Label("UIMessagePayItem/TagTable/tag3/Label"));
        Assert.Equal("20元", App.Label("UIMessageGetItem/LabelValue"));
        Assert.Equal("完成约定可获得[ffcc00]7元[-]", App.Label("UIMessagePromiseItem/LabelValue"));
        Assert.Equal("手势密码已于[ffcc00]2026/01/02/10[-]重置", App.Label("UIMessageGestureItem/LabelDesc"));
        // Four rows: pay, get, promise and gesture notice, and no "empty" row beside them.
        Assert.Equal(4, Player.Find("UIMain/OperationPan/ScrollView/Grid").transform.childCount);
        Assert.Null(Player.Find("Grid/UIMessageEmptyItem"));
        // None of the setup containers is open on a fresh main window, so the joined names are
        // empty.
        Assert.Equal("", string.Join(" ", Array.FindAll(new[] { "WifiContainer", "WifiSettingContainer", "InputTagContainer" }, p => App.Screen.Contains(p))));
        App.NoErrors();
    }

    [Fact]
    public void AnsweringRequestsMovesTheMoneyAndTheRowsFollow()
    {
        string id = SignIn();
        OnServer(id, b => b.Balance = 100);
        App.State.RequestMoney(id, "pay", 45);
        App.State.RequestMoney(id, "get", 30);
        OnServer(id, b => App.State.AddMessage(b, BoxMessage.Appoint, 7, "", ServerState.Now - 5, "读书"));
        OpenMain();

        // The parent turns the units wheel to 3 and picks the second tag.
        Assert.True(Player.Center("UIMessagePayItem/MoneySV/unitsSV/wrap/3"));
        App.Tap("UIMessagePayItem/TagTable/tag2");
        App.Tap("UIMessagePayItem/ButtonAgree");
        Assert.Equal("已同意存钱", App.MessageBox);
        Assert.Equal(143, Read(id, b => b.Balance));
        Assert.Equal("1 43 洗碗", Read(id, b => b.Bills[b.Bills.Count - 1].Type + " " + b.Bills[b.Bills.Count - 1].Value + " " + b.Bills[b.Bills.Count - 1].Tag));

        App.Tap("UIMessageGetItem/ButtonRefuse");
        Assert.Equal("已拒绝", App.MessageBox);
        // The refused get request moves nothing; the promise adds its 7, so 143 + 7 = 150.
        App.Tap("UIMessagePromiseItem/ButtonAgree");
        Assert.Equal("约定已完成", App.MessageBox);
        Assert.Equal(150, Read(id, b => b.Balance));
        Assert.Equal("余额:150元", App.Label("BoundContainer/LabelBalance"));
        Assert.NotNull(Player.Find("Grid/UIMessageEmptyItem"));
        // With every message answered, only the empty row is left in the grid.
        Assert.Equal(1, Player.Find("UIMain/OperationPan/ScrollView/Grid").transform.childCount);

        // Refusing a Pay request asks first; cancelling keeps it.
        App.State.RequestMoney(id, "pay", 10);
        OpenMain();
        App.Tap("UIMessagePayItem/ButtonRefuse");
        Assert.Equal("确定拒绝小孩本次的收钱请求？", App.MessageBox);
        // In this confirm box LeftBtn cancels and keeps the request; RightBtn confirms the
        // refusal.
        App.Tap("UIMessageBox/Btns/LeftBtn");
        Assert.Equal(1, Read(id, b => b.Messages.Count));
        App.Tap("UIMessagePayItem/ButtonRefuse");
        App.Tap("UIMessageBox/Btns/RightBtn");
        Assert.Equal("已拒绝", App.MessageBox);
        Assert.Equal(0, Read(id, b => b.Messages.Count));
        Assert.Equal(150, Read(id, b => b.Balance));
        App.NoErrors();
    }

    [Fact]
    public void ANewOrPickedTagComesFirstOnEveryPayRow()
    {
        string id = SignIn();
        App.State.RequestMoney(id, "pay", 5);
        App.State.RequestMoney(id, "pay", 6);
        OpenMain();

        // Readd opens the tag panel, listing the stored tags in order; slot 3 holds the third
        // default.
        App.Tap("UIMessagePayItem/TagTable/Readd");
        Assert.Equal("扫地", SlotTag(3));
        App.Type("InputTagContainer/InputTag", "浇花");
        App.Tap("InputTagContainer/LabelOK");
        // A new tag goes to the front of the list and into tag1 of every pay row, pushing the
        // earlier first tag into tag2.
        Assert.Equal(new[] { "浇花", "浇花" }, RowLabels("TagTable/tag1/Label"));
        Assert.Equal(new[] { "做饭", "做饭" }, RowLabels("TagTable/tag2/Label"));

        App.Tap("UIMessagePayItem/TagTable/Readd");
        // Picking a listed tag moves it to the front too. 洗碗 was third, so the list becomes 洗碗,
        // 浇花, 做饭, 扫地, and the panel closes.
        App.Tap("InputTagContainer/TagTable/3/MessageTag");
        Assert.Null(Player.Find("UIMain/OperationPan/InputTagContainer"));
        Assert.Equal(new[] { "洗碗", "洗碗" }, RowLabels("TagTable/tag1/Label"));
        Assert.Equal(new[] { "浇花", "浇花" }, RowLabels("TagTable/tag2/Label"));
        Assert.Equal(new[] { "洗碗", "浇花", "做饭", "扫地" }, PlayerPrefsX.GetStringArray("tag", '|'));

        // A tag picked on the first row leaves the second row's own pick, which its approval sends.
        Player.Find("UIMain/OperationPan/ScrollView/Grid").transform.GetChild(0).name = "FirstPayItem";
        App.Tap("FirstPayItem/TagTable/tag3");
        // UIMessagePayItem now finds the second row, the request of 6; its bill carries its own
        // tag1, 洗碗, not the 做饭 tapped on the first row.
        App.Tap("UIMessagePayItem/ButtonAgree");
        Assert.Equal("6 洗碗", Read(id, b => b.Bills[b.Bills.Count - 1].Value + " " + b.Bills[b.Bills.Count - 1].Tag));
        App.NoErrors();
    }

    [Fact]
    public void TheTagListKeepsTheNineNewestAcrossARestart()
    {
        string id = SignIn();
        App.State.RequestMoney(id, "pay", 5);
        OpenMain();
        // Seven new tags go in front of 做饭, 洗碗, 扫地, making ten; only nine are kept, so 扫地 drops
        // off the end.
        for (int i = 1; i <= 7; i++)
        {
            App.Tap("UIMessagePayItem/TagTable/Readd");
            App.Type("InputTagContainer/InputTag", "t" + i);
            App.Tap("InputTagContainer/LabelOK");
        }
        // An empty tag adds nothing.
        App.Tap("UIMessagePayItem/TagTable/Readd");
        App.Type("InputTagContainer/InputTag", "");
        App.Tap("InputTagContainer/LabelOK");

        string[] expected = { "t7", "t6", "t5", "t4", "t3", "t2", "t1", "做饭", "洗碗" };
        Assert.Equal(expected, PlayerPrefsX.GetStringArray("tag", '|'));
        App.Tap("UIMessagePayItem/TagTable/Readd");
        // Slot 9 holds the last kept tag.
        Assert.Equal("洗碗", SlotTag(9));
        App.Restart();
        // The list comes back unchanged after a restart.
        Assert.Equal(expected, PlayerPrefsX.GetStringArray("tag", '|'));
        App.NoErrors();
    }

    [Fact]
    public void WifiSetupPutsTheBoxOnLine()
    {
        string id = SignIn();
        OpenMain();
        App.Tap("UnboundContainer/ButtonBound");
        Assert.StartsWith("[6ae5ff]正在搜索存钱罐", App.Label("WifiContainer/LabelState"));
        // The native message that reports the box found closes the search container and moves on
        // to the Wi-Fi settings.
        Player.Native("InternalMsgManager", "GetInternalMsg", "connectPiggy");
        App.Wait(0.2f);
        Assert.Null(Player.Find("OperationPan/WifiContainer"));
        App.Type("WifiSettingContainer/InputAccount", "家里的网");
        App.Type("WifiSettingContainer/InputPassword", "secret12");
        App.Tap("WifiSettingContainer/ButtonComplete");
        App.Wait(1);
        // Completing the settings registers the box on the server with WifiState 1, and the app
        // stores the same id in GameData.PiggyID.
        Assert.Equal("PB000001 1", Read(id, b => b.PiggybankId + " " + b.WifiState));
        Assert.Equal("PB000001", GameData.PiggyID);

        // The screen holds the account data it had (off line) and does not ask again.
        App.Wait(20);
        Assert.Equal("Wi-Fi连接失败，请检查网络名称和密码", App.Label("WifiSettingContainer/LabelFail"));
        Assert.NotNull(Player.Find("WifiSettingContainer/ButtonReset"));

        // Reopening the main window shows the box id; ButtonConnect opens the settings again, and
        // this time completing them gets the connected message and closes the container.
        OpenMain();
        Assert.Equal("PB000001", App.Label("BoundContainer/LabelPiggyId"));
        App.Tap("BoundContainer/ButtonConnect");
        App.Tap("WifiSettingContainer/ButtonComplete");
        App.Wait(1);
        Assert.Equal("存钱罐已连上网络", App.MessageBox);
        Assert.Null(Player.Find("OperationPan/WifiSettingContainer"));
        App.NoErrors();
    }

    [Fact]
    public void AFailedSendAndALostBoxEndTheSetupWithTheirTips()
    {
        SignIn();
        OpenMain();
        App.Tap("UnboundContainer/ButtonBound");
        Player.Native("InternalMsgManager", "GetInternalMsg", "connectPiggy");
        App.Wait(0.2f);
        // A send error ends the setup with its message and closes the settings container.
        Player.Native("InternalMsgManager", "GetInternalMsg", "sendUdpError");
        App.Wait(0.2f);
        Assert.Equal("存钱罐网络设置失败", App.MessageBox);
        Assert.Null(Player.Find("OperationPan/WifiSettingContainer"));

        App.Tap("BoundContainer/ButtonConnect");
        Assert.NotNull(Player.Find("OperationPan/WifiSettingContainer"));
        // A lost connection ends the setup in the same way, with its own message.
        Player.Native("InternalMsgManager", "GetInternalMsg", "wifiDisconnect");
        App.Wait(0.2f);
        Assert.Equal("与存钱罐的连接已断开", App.MessageBox);
        Assert.Null(Player.Find("OperationPan/WifiSettingContainer"));
        App.NoErrors();
    }

    [Fact]
    public void BillsShowTheMonthTotalsLimitAndInterest()
    {
        string id = SignIn();
        long now = ServerState.Now;
        // A bill two months back only shows once its month is picked in the expenditure list.
        long earlier = DateTimeOffset.Now.AddMonths(-2).ToUnixTimeSeconds();
        OnServer(id, b =>
        {
            b.Balance = 200;
            b.AddBill(Bill.Income, 45, "做饭", true, now);
            b.AddBill(Bill.Withdrawal, 9, "", false, now);
            b.AddBill(Bill.Withdrawal, 12, "", false, earlier);
        });
        OpenMain();
        // Tapping the balance opens the bill window. The current month totals +45 income and -9
        // expenditure.
        App.Tap("BoundContainer/LabelBalance");
        Assert.Equal("+45", App.Label("Income/LabelTotal"));
        Assert.Equal("-9", App.Label("Expend/LabelTotal"));
        Assert.True(Player.Pick("Expend/PopupList", DateTime.Now.AddMonths(-2).ToString("yyyy/MM")));
        App.Wait(0.3f);
        Assert.Equal("-12", App.Label("Expend/LabelTotal"));
        // Detail rows stay hidden until LabelDetail is tapped.
        Assert.Null(Player.Find("Expend/Tween/ScrollView/Table/BillItem/LabelMoney"));
        App.Tap("Expend/LabelDetail");
        Assert.Equal("-12", App.Label("Expend/Tween/ScrollView/Table/BillItem/LabelMoney"));

        App.Tap("OperationPan/ButtonResetLimit");
        App.Tap("LimitSetting/ButtonOK");
        // Confirming an empty value gets this message.
        Assert.Equal("请输入大于0的最低取款额", App.MessageBox);
        App.Type("LimitSetting/InputValue", "0");
        App.Tap("LimitSetting/ButtonOK");
        Assert.Equal(0, Read(id, b => b.LimitValue));
        App.Type("LimitSetting/InputValue", "30");
        App.Tap("LimitSetting/ButtonOK");
        Assert.Equal("修改成功", App.MessageBox);
        Assert.Equal(30, Read(id, b => b.LimitValue));
        Assert.Equal("最低取款额:30", App.Label("OperationPan/LabelLimitValue"));

        App.Tap("OperationPan/ButtonResetTime");
        // Rate 5 with the half-month period is stored as type 2, rate 5, turned on. The expected
        // interest is 200 × 5% = 10.
        App.Type("InterestSetting/InputRate", "5");
        Assert.True(Player.Pick("InterestSetting/PopupListPeriod", "半月"));
        App.Tap("InterestSetting/ButtonOK");
        Assert.Equal("2 5 1", Read(id, b => b.InterestType + " " + b.InterestRate + " " + b.InterestOpen));
        Assert.Equal("预计利息:[fff600] 10 [-]元", App.Label("OperationPan/LabelInterest"));
        DateTime first = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        // The half-month payout is on the 16th of next month: the 1st plus 15 days, plus one
        // month. "20:00" follows the date with no space.
        Assert.Equal("派息时间：" + first.AddDays(15).AddMonths(1).ToString("yyyy/MM/dd") + "20:00", App.Label("OperationPan/LabelTime"));

        // Checking the box greys the period and rate and turns the interest off.
        App.Tap("InterestSetting/CheckboxInterest");
        // Checking the box disables the period list's collider, so it can no longer be opened.
        Assert.False(Player.Find("InterestSetting/PopupListPeriod").GetComponent<BoxCollider>().enabled);
        App.Tap("InterestSetting/ButtonOK");
        Assert.Equal(0, Read(id, b => b.InterestOpen));
        App.NoErrors();
    }

    [Fact]
    public void InterestIsTurnedOffBeforeAnyRateWasSet()
    {
        string id = SignIn();
        // Interest is on, but no type or rate was ever set; turning it off must still succeed.
        OnServer(id, b => b.InterestOpen = 1);
        OpenMain();
        App.Tap("BoundContainer/LabelBalance");
        App.Tap("OperationPan/ButtonResetTime");
        App.Tap("InterestSetting/CheckboxInterest");
        App.Tap("InterestSetting/ButtonOK");
        Assert.Equal("修改成功", App.MessageBox);
        Assert.Equal(0, Read(id, b => b.InterestOpen));
        App.NoErrors();
    }

    [Fact]
    public void TheNextPayoutDateOfAWeeklyAndAMonthlyTerm()
    {
        string id = SignIn();
        OnServer(id, b => { b.InterestType = 1; b.InterestRate = 3; });
        OpenMain();
        App.Tap("BoundContainer/LabelBalance");
        // DayOfWeek counts Sunday as 0, so on a Wednesday (3) this is 4 days ahead, and on a
        // Sunday 0, today.
        int toSunday = (7 - (int)DateTime.Now.DayOfWeek) % 7;
        Assert.Equal("派息时间：" + DateTime.Now.AddDays(toSunday).ToString("yyyy/MM/dd") + "20:00", App.Label("OperationPan/LabelTime"));

        OnServer(id, b => b.InterestType = 3);
        // Leaving and reopening the bill window reloads the changed term from the server.
        App.Tap("OperationPan/ButtonBack");
        App.Tap("BoundContainer/LabelBalance");
        DateTime first = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        // The monthly payout is the 1st of next month, and the interest window preselects the
        // monthly period.
        Assert.Equal("派息时间：" + first.AddMonths(1).ToString("yyyy/MM/dd") + "20:00", App.Label("OperationPan/LabelTime"));
        App.Tap("OperationPan/ButtonResetTime");
        Assert.Equal("月", Player.Find("InterestSetting/PopupListPeriod").GetComponent<UIPopupListEx>().value);
        App.NoErrors();
    }

    [Fact]
    public void DepositShowsCountdownTermRateHistoryAndTakesChanges()
    {
        string id = SignIn();
        // Balance 200, half-month term at rate 5, interest on, with the deadline ten seconds past.
        OnServer(id, b => { b.Balance = 200; b.InterestType = 2; b.InterestRate = 5; b.InterestOpen = 1; b.Deadline = ServerState.Now - 10; });
        OpenMain();
        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Deposit);
        App.Wait(0.3f);
        long left = Read(id, b => b.Deadline) - ServerState.Now;
        // The range is taken from the deadline the server holds after the window opened, allowing
        // 3 seconds already counted down and 1 of rounding.
        Assert.InRange(Seconds(App.Label("Top/LabelTime")), left - 3, left + 1);
        Assert.Equal("半个月", App.Label("Mid/Detail/LabelDepositTime"));
        Assert.Equal("5", App.Label("Mid/Detail/LabelInterestRate"));
        // Interest shown is 200 × 5% = 10.
        Assert.Equal("10", App.Label("Top/LabelInterest"));
        Assert.Null(Player.Find("Mid/Modify/ButtonConfirm"));

        App.Tap("Bottom/ButtonHistory");
        Assert.Equal("200", App.Label("StoreRecordItem/LabelPrincipal"));
        Assert.Equal("10", App.Label("StoreRecordItem/LabelInterest"));
        App.Tap("HistoryContainer/ButtonClose");

        App.Tap("Mid/Detail/ButtonModify");
        // TimeBox3 is the monthly term, stored as type 3; rate 8 gives 200 × 8% = 16 interest.
        App.Tap("Mid/Modify/TimeBox3");
        App.Type("Mid/Modify/InputRate", "8");
        App.Tap("Mid/Modify/ButtonConfirm");
        Assert.Equal("3 8", Read(id, b => b.InterestType + " " + b.InterestRate));
        // The term ends on the day UIBill names for the payout, the 1st of next month at 20:00.
        DateTime first = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        // The new deadline is the 1st of next month at 20:00 local time, in Unix seconds.
        Assert.Equal(new DateTimeOffset(first.AddMonths(1).AddHours(20)).ToUnixTimeSeconds(), Read(id, b => b.Deadline));
        left = Read(id, b => b.Deadline) - ServerState.Now;
        Assert.InRange(Seconds(App.Label("Top/LabelTime")), left - 3, left + 1);
        Assert.Equal("16", App.Label("Top/LabelInterest"));
        Assert.Equal("一个月 8", App.Label("Mid/Detail/LabelDepositTime") + " " + App.Label("Mid/Detail/LabelInterestRate"));
        // After confirming, the edit panel closes and the detail shows the new term and rate.
        Assert.Null(Player.Find("Mid/Modify/ButtonConfirm"));
        App.NoErrors();
    }

    [Fact]
    public void TheAppClockRunsBetweenTheServersReplies()
    {
        string id = SignIn();
        OnServer(id, b => { b.InterestType = 1; b.InterestOpen = 1; b.Deadline = ServerState.Now + 86400; });
        OpenMain();
        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Deposit);
        // Read straight after ShowWindow, with no wait.
        int before = Seconds(App.Label("Top/LabelTime"));
        App.Wait(0.3f);
        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Main);
        App.Wait(60);
        // Shown again a minute later, before the server's reply comes, the countdown is a minute shorter.
        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Deposit);
        // 60 seconds of app time pass while the main window is shown, and the countdown is read
        // again without a wait; 58 to 63 allows for the frames around the reads.
        Assert.InRange(before - Seconds(App.Label("Top/LabelTime")), 58, 63);
        App.NoErrors();
    }

    [Fact]
    public void AGoalIsSetShownCancelledAndFinished()
    {
        string id = SignIn();
        OnServer(id, b => b.Balance = 40);
        OpenMain();
        App.Tap("OperationPan/MidButton/ButtonGoal");
        App.Tap("UIGoal_Setting/ButtonConfirm");
        // The goal fields are checked in order: content first, then amount.
        Assert.Equal("目标内容不能为空", App.MessageBox);
        App.Type("UIGoal_Setting/ContentBg", "自行车");
        App.Tap("UIGoal_Setting/ButtonConfirm");
        Assert.Equal("目标金额不能为空", App.MessageBox);
        App.Type("UIGoal_Setting/MoneyBg", "50");
        App.Tap("UIGoal_Setting/ButtonConfirm");
        Assert.Equal("目标设置成功", App.MessageBox);
        App.Tap("UIMessageBox/Btns/CenterBtn");
        Assert.Equal("自行车 50 40", App.Label("UIGoal_Detail/ContentBg/Label") + " "
            + App.Label("UIGoal_Detail/GoalMoneyBg/Label") + " " + App.Label("UIGoal_Detail/MoneyBg/Label"));
        Assert.NotNull(Player.Find("UIGoal_Detail/ButtonCancel"));
        Assert.Null(Player.Find("CompleteContainer/LabelDesc"));
        App.Tap("UIGoal_Detail/ButtonCancel");
        // Cancelling clears the goal on the server and returns to an empty setting window.
        Assert.Equal(0, Read(id, b => b.GoalValue));
        Assert.True(App.Shows("UIGoal_Setting"));
        Assert.Equal("", Player.Find("UIGoal_Setting/ContentBg").GetComponent<UIInput>().value);

        // A goal the balance has reached shows its overlay, whose OK finishes it.
        OnServer(id, b => { b.GoalValue = 30; b.GoalContent = "滑板"; });
        OpenMain();
        App.Tap("OperationPan/MidButton/ButtonGoal");
        Assert.Null(Player.Find("UIGoal_Detail/ButtonCancel"));
        Assert.Equal("滑板", App.Label("CompleteContainer/LabelDesc"));
        App.Tap("CompleteContainer/ButtonOK");
        Assert.Equal(0, Read(id, b => b.GoalValue));
        Assert.True(App.Shows("UIGoal_Setting"));
        App.NoErrors();
    }

    [Fact]
    public void APromiseCountsDownAndIsKeptOrBroken()
    {
        string id = SignIn();
        OpenMain();
        App.Tap("OperationPan/MidButton/ButtonPromise");
        App.Tap("UIPromise_Setting/ButtonConfirm");
        // The promise fields are checked in order: content, days, reward.
        Assert.Equal("约定内容不能为空", App.MessageBox);
        App.Type("UIPromise_Setting/ContentBg", "读书");
        App.Tap("UIPromise_Setting/ButtonConfirm");
        Assert.Equal("约定天数不能为空", App.MessageBox);
        App.Type("UIPromise_Setting/TimeBg", "2");
        App.Tap("UIPromise_Setting/ButtonConfirm");
        Assert.Equal("奖励金额不能为空", App.MessageBox);
        App.Type("UIPromise_Setting/MoneyBg", "7");
        App.Tap("UIPromise_Setting/ButtonConfirm");
        Assert.Equal("约定设置成功", App.MessageBox);
        App.Tap("UIMessageBox/Btns/CenterBtn");
        Assert.Equal("读书 7", App.Label("UIPromise_Detail/ContentBg/Label") + " " + App.Label("UIPromise_Detail/MoneyBg/Label"));
        int left = Seconds(App.Label("UIPromise_Detail/TimeBg/Label"));
        // Two days is 172800 seconds, less at most 3 seconds already counted down.
        Assert.InRange(left, 2 * 86400 - 3, 2 * 86400);
        App.Wait(3);
        // The countdown label runs with app time: three seconds later it is exactly three less.
        Assert.Equal(left - 3, Seconds(App.Label("UIPromise_Detail/TimeBg/Label")));

        App.Tap("UIPromise_Detail/ButtonComplete");
        Assert.Equal("确认已完成约定“[6ae5ff]读书[-]”并奖励[6ae5ff]7元[-]吗？", App.Label("UIPromiseMessageBox/Message"));
        App.Tap("UIPromiseMessageBox/Btns/CenterBtn");
        Assert.Equal("约定已完成", App.MessageBox);
        Assert.True(App.Shows("UIPromise_Setting"));
        // Keeping the promise pays its 7 into an empty balance and leaves no message.
        Assert.Equal("7 0", Read(id, b => b.Balance + " " + b.Messages.Count));

        App.Type("UIPromise_Setting/ContentBg", "早睡");
        App.Type("UIPromise_Setting/TimeBg", "1");
        App.Type("UIPromise_Setting/MoneyBg", "5");
        App.Tap("UIPromise_Setting/ButtonConfirm");
        App.Tap("UIMessageBox/Btns/CenterBtn");
        App.Tap("UIPromise_Detail/ButtonUnComplete");
        App.Tap("UIPromiseMessageBox/Btns/CenterBtn");
        Assert.Equal("约定未完成", App.MessageBox);
        // A broken promise pays nothing: the balance stays 7, and the latest bill is of type 6.
        Assert.Equal("7 0 6", Read(id, b => b.Balance + " " + b.Messages.Count + " " + b.Bills[b.Bills.Count - 1].Type));
        App.NoErrors();
    }

    [Fact]
    public void APromiseRowWaitsUntilItIsDueAndAnEmptyListSaysSo()
    {
        string id = SignIn();
        OpenMain();
        Assert.Equal("未绑定存钱罐", App.Label("BoundContainer/LabelPiggyId"));
        Assert.NotNull(Player.Find("Grid/UIMessageEmptyItem"));

        // A promise due one day ahead is not listed, so the empty row stays.
        OnServer(id, b => App.State.AddMessage(b, BoxMessage.Appoint, 7, "", ServerState.Now + 86400, "读书"));
        OpenMain();
        Assert.NotNull(Player.Find("Grid/UIMessageEmptyItem"));
        Assert.Null(Player.Find("Grid/UIMessagePromiseItem"));

        // Once the promise falls due on the server, reopening the main window lists it.
        App.State.PromiseDue(id);
        OpenMain();
        Assert.Null(Player.Find("Grid/UIMessageEmptyItem"));
        Assert.NotNull(Player.Find("Grid/UIMessagePromiseItem"));
        App.NoErrors();
    }

    [Fact]
    public void AWithdrawalBeyondTheBalanceIsRefusedByTheServerAndStays()
    {
        string id = SignIn();
        OnServer(id, b => b.Balance = 50);
        App.State.RequestMoney(id, "get", 30);
        App.State.RequestMoney(id, "get", 40);
        OpenMain();
        // The first get row is the request of 40: 50 − 40 = 10, leaving the request of 30.
        App.Tap("Grid/UIMessageGetItem/ButtonAgree");
        Assert.Equal("已同意取钱", App.MessageBox);
        Assert.Equal("10 1", Read(id, b => b.Balance + " " + b.Messages.Count));
        App.Tap("Grid/UIMessageGetItem/ButtonAgree");
        // The 30 is more than the balance of 10; the server refuses it, and nothing on the server
        // changes.
        Assert.Equal("服务器异常", App.MessageBox);
        Assert.Equal("10 1", Read(id, b => b.Balance + " " + b.Messages.Count));
        App.Wait(1.5f);
        // After the refusal, the row stays in the grid to be answered later.
        Assert.NotNull(Player.Find("Grid/UIMessageGetItem"));
        App.NoErrors();
    }

    [Fact]
    public void AGesturePasswordIsSetTwiceAlikeThenGuardsPayRequests()
    {
        string id = SignIn();
        OpenMain();
        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_GesturePwd_Set);
        Draw("1235");
        Assert.True(App.Shows("UIGesturePwd_Confirm"));
        // A second drawing that differs from the first saves nothing, and the window asks again.
        Draw("1239");
        Assert.Equal("两次绘制的手势不一致，请重新绘制", App.MessageBox);
        Assert.Equal("", Read(id, b => b.GesturePass));
        Draw("1235");
        Assert.Equal("1235", Read(id, b => b.GesturePass));
        Assert.True(App.Shows("UIMain"));
        Assert.Equal("修改成功", App.MessageBox);

        App.State.RequestMoney(id, "pay", 45);
        OpenMain();
        App.Tap("UIMessagePayItem/TagTable/tag2");
        App.Tap("UIMessagePayItem/ButtonAgree");
        // With a pattern set, agreeing a pay request opens gesture input, and no money moves
        // before a correct drawing.
        Assert.True(App.Shows("UIGesturePwd_Input"));
        Assert.Equal(0, Read(id, b => b.Balance));
        Draw("9999");
        Assert.Equal("手势密码错误", App.MessageBox);
        Assert.Equal(0, Read(id, b => b.Balance));
        // "12355" is accepted for the stored "1235", so passing point 5 again does not change the
        // pattern; 0 + 45 = 45.
        Draw("12355");
        Assert.Equal("45 洗碗", Read(id, b => b.Balance + " " + b.Bills[b.Bills.Count - 1].Tag));
        Assert.False(App.Shows("UIGesturePwd_Input"));

        // A new pattern set from the input window confirms the request it came from.
        App.State.RequestMoney(id, "pay", 45);
        OpenMain();
        App.Tap("UIMessagePayItem/TagTable/tag2");
        App.Tap("UIMessagePayItem/ButtonAgree");
        // Setting a new pattern from the input window returns there, and a drawing of the new
        // pattern pays the request: 45 + 45 = 90.
        App.Tap("GestureContainer/ButtonModify");
        Draw("2468");
        Draw("2468");
        Assert.Equal("2468", Read(id, b => b.GesturePass));
        Assert.True(App.Shows("UIGesturePwd_Input"));
        Draw("2468");
        Assert.Equal("90 洗碗", Read(id, b => b.Balance + " " + b.Bills[b.Bills.Count - 1].Tag));
        App.NoErrors();
    }
}
