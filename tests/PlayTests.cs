/*
 * Drives the app's play screens end to end against an in-process server state, with each test
 * starting from a freshly signed-in user whose dog is bound. Taps, drags, tilts and native
 * messages go in through App and Player. The effects are then read back from the server's Dog
 * record, mainly its command log, and from widgets found by scene path. The Dog record is shared
 * with the server, so the helpers take App.State.Sync before reading or writing its fields.
 * Console capture records what the phone's video layer would have done, so the video path can be
 * checked without a device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EngineHost;
using ServerStandIn;
using TinyFrameWork;
using UnityEngine;
using Xunit;

/// <summary>Playing with the bound dog: tricks, songs, spoken content, feeding, company, live video, guard mode, snapshots.</summary>
public class PlayTests
{
    /// <summary>A new user whose dog is bound, logged in through the app's own windows: the home screen shows.</summary>
    static string HomeWithDog()
    {
        // The lambda gets the new user's id and binds a dog for it with a query-style string. The
        // string SignIn returns is used as the user id by every test.
        return App.SignIn(id => App.State.BindDog("ssid=Home&pwd=x&userId=" + id));
    }

    /// <summary>The commands the user's dog was given, oldest first.</summary>
    static List<string> Commands(string userId)
    {
        // Copying the list while holding Sync gives the caller a snapshot that later appends under
        // the same lock cannot change while an assertion enumerates it.
        lock (App.State.Sync)
        {
            return new List<string>(App.State.DogOf(userId).Commands);
        }
    }

    static Dog DogOf(string userId)
    {
        return App.State.DogOf(userId);
    }

    static bool Active(string path)
    {
        // Find can return null, which is what makes this check possible; the helpers below assume
        // the object exists and throw a NullReferenceException if it does not.
        return Player.Find(path) != null;
    }

    static string Input(string path)
    {
        return Player.Find(path).GetComponent<UIInput>().value;
    }

    static string TextureAt(string path)
    {
        Texture t = Player.Find(path).GetComponent<UITexture>().mainTexture;
        // Yields "none" when the widget has no texture, otherwise width and height, e.g. a 64 by
        // 48 snapshot gives "64x48", which the gallery tests compare against.
        return t == null ? "none" : t.width + "x" + t.height;
    }

    /// <summary>Runs the action with the console (where the phone's video SDK prints) captured.</summary>
    static string CaptureConsole(Action action)
    {
        // Console.SetOut is process-wide, so everything written to the console during the action
        // lands in sw, not only the video layer's lines.
        TextWriter old = System.Console.Out;
        StringWriter sw = new StringWriter();
        System.Console.SetOut(sw);
        try
        {
            action();
        }
        finally
        {
            // Restoring in finally keeps a throwing action from leaving the console redirected for
            // later tests; in that case the exception propagates and nothing is returned.
            System.Console.SetOut(old);
        }
        return sw.ToString();
    }

    static int Count(string text, string part)
    {
        // Splitting on the part gives one more piece than there are occurrences: "a X b X c"
        // splits into 3, giving 2. Text without the part gives 0.
        return text.Split(part).Length - 1;
    }

    [Fact]
    public void TricksAreSentToTheDog()
    {
        string user = HomeWithDog();
        App.Tap("UIHome/OperationPan/MidButton/ButtonFun");
        Assert.True(App.Shows("UIFun"));
        App.Tap("UIFun/OperationPan/opBtns/btn1");
        App.Tap("UIFun/OperationPan/opBtns/btn2");
        App.Tap("UIFun/OperationPan/opBtns/btn3");
        // Buttons 1 to 3 map one to one to trick commands, in tap order.
        Assert.Equal(new[] { "action DARLING", "action TRUMP", "action RAND_TRICK" }, Commands(user));
        App.Tap("UIFun/OperationPan/MidButton/btnCode");
        // The code button sends no command and only shows a placeholder message.
        Assert.Equal("敬请期待", App.MessageBox);
        App.NoErrors();
    }

    [Fact]
    public void SongsAreListedPlayedAndStopped()
    {
        string user = HomeWithDog();
        App.Tap("ButtonFun");
        App.Tap("UIFun/OperationPan/MidButton/btnShow");
        // Slot 5 carries the placeholder label, so only slots 0 to 4 are real songs.
        Assert.Equal("两只老虎", App.Label("UIShow/OperationPan/opBtns/1"));
        Assert.Equal("拔萝卜", App.Label("UIShow/OperationPan/opBtns/4"));
        Assert.Equal("敬请期待", App.Label("UIShow/OperationPan/opBtns/5"));
        App.Tap("UIShow/OperationPan/opBtns/1");
        Assert.Equal("song 两只老虎", DogOf(user).Playing);
        App.Tap("UIShow/OperationPan/MidButton/btnStop");
        // Stopping clears Playing and logs "song STOP".
        Assert.Equal("", DogOf(user).Playing);
        App.Tap("UIShow/OperationPan/opBtns/0");
        Assert.Equal("song 小星星", DogOf(user).Playing);
        // Leaving the screen stops the song too: Playing goes back to empty and a second "song
        // STOP" is logged.
        App.Tap("UIShow/OperationPan/MidButton/btnBack");
        Assert.True(App.Shows("UIFun"));
        Assert.Equal("", DogOf(user).Playing);
        // The number in each sing command is the button index plus 101: button 1 sends 102 and
        // button 0 sends 101.
        Assert.Equal(new[] { "sing 102 两只老虎", "song STOP", "sing 101 小星星", "song STOP" }, Commands(user));
        App.NoErrors();
    }

    [Fact]
    public void SpokenContentStartsAndStops()
    {
        string user = HomeWithDog();
        App.Tap("ButtonFun");
        App.Tap("UIFun/OperationPan/MidButton/btnAI");
        for (int i = 1; i <= 6; i++)
        {
            App.Tap("UIAI/OperationPan/opBtns/btn" + i);
        }
        // Each of the six buttons opens a different content type, and every tap is logged even
        // though another one is playing.
        Assert.Equal(new[] { "open Q&A", "open POEM", "open STORY", "open SONG", "open JOKE", "open CHINESE_STUDY" }, Commands(user));
        // Playing holds only the last content opened.
        Assert.Equal("CHINESE_STUDY", DogOf(user).Playing);
        App.Tap("UIAI/OperationPan/MidButton/btnStop");
        Assert.Equal("", DogOf(user).Playing);
        App.Tap("UIAI/OperationPan/opBtns/btn3");
        // Going back after starting content again leaves nothing playing, as with the song screen.
        App.Tap("UIAI/OperationPan/MidButton/btnBack");
        Assert.True(App.Shows("UIFun"));
        Assert.Equal("", DogOf(user).Playing);
        App.NoErrors();
    }

    [Fact]
    public void FeedingChangesTheStatsAndTheDogEats()
    {
        string user = HomeWithDog();
        App.Tap("UIHome/OperationPan/MidButton/ButtonFeed");
        for (int i = 0; i < 7; i++)
        {
            // All seven foods in the grid must be present by name before any drag.
            Assert.True(Active("UIFeed/OperationPan/foodScrollView/grid/" + new[] { "BUN", "EGG", "CHILI", "DOG_FOOD", "BONE", "CHICKEN", "WATER" }[i]));
        }
        Assert.Equal("45", App.Label("UIFeed/OperationPan/health/jkzScore"));
        // The bar holds the score over a maximum of 60, so 45 gives 0.75, checked to three
        // decimals.
        Assert.Equal(45f / 60, Player.Find("UIFeed/OperationPan/health/pro").GetComponent<UIProgressBar>().value, 3);
        App.Tap("grid/EGG");
        Assert.StartsWith("鸡蛋营养价值高", App.Label("UIFeed/OperationPan/foodInfo/labelDesc"));
        Assert.Equal("4-0-jidan@2x", Player.Find("UIFeed/OperationPan/foodInfo/icon").GetComponent<UISprite>().spriteName);

        Assert.True(Player.Drag("grid/BUN", "UIFeed/OperationPan/dog"));
        App.Wait(0.2f);
        // One bun raises vigor by one, 45 to 46, and the bar moves to 46/60, about 0.767.
        Assert.Equal(46, DogOf(user).Vigor);
        Assert.Equal("46", App.Label("UIFeed/OperationPan/vigor/jlzScore"));
        Assert.Equal(46f / 60, Player.Find("UIFeed/OperationPan/vigor/pro").GetComponent<UIProgressBar>().value, 3);
        UISpriteAnimation anim = Player.Find("UIFeed/OperationPan/dog").GetComponent<UISpriteAnimation>();
        // A successful feed switches the dog sprite to the eating animation; while it runs the dog
        // refuses food.
        Assert.Equal("eat_", anim.namePrefix);
        Assert.True(anim.isPlaying);

        Assert.True(Player.Drag("grid/EGG", "UIFeed/OperationPan/dog"));
        App.Wait(0.2f);
        Assert.Equal("狗狗正在进食，等一下吧！", App.MessageBox);
        // The refused egg sends no command, so only the bun's feed is logged.
        Assert.Equal(1, Commands(user).FindAll(c => c.StartsWith("feed ")).Count);
        App.NoErrors();
    }

    [Fact]
    public void FeedingRules()
    {
        string user = HomeWithDog();
        App.Tap("ButtonFeed");
        // A drop beside the dog feeds nothing.
        Assert.True(Player.Drag("grid/BONE", "UIFeed/OperationPan/foodInfo/icon"));
        App.Wait(0.2f);
        // The drop missed the dog, so no command of any kind reached the server.
        Assert.Empty(Commands(user));
        // Once the eating is over, the dog takes the next food.
        Player.Drag("grid/CHILI", "UIFeed/OperationPan/dog");
        // Two seconds is long enough for the eating animation to end and the sprite to return to
        // idle, so the second chili is accepted.
        App.Wait(2);
        Assert.Equal("idle_", Player.Find("UIFeed/OperationPan/dog").GetComponent<UISpriteAnimation>().namePrefix);
        Player.Drag("grid/CHILI", "UIFeed/OperationPan/dog");
        App.Wait(0.2f);
        Assert.Equal(2, Commands(user).Count);
        // Two chilis take health from the starting 45 to 41, and no busy message is shown.
        Assert.Equal(41, DogOf(user).Health);
        Assert.Null(App.MessageBox);

        // A dog whose health is 0 cannot walk for hunger.
        App.Tap("UIFeed/OperationPan/btnBack");
        // SetDogState changes the server's record, and the feed screen shown next reads it.
        App.State.SetDogState(user, health: 0);
        App.Tap("ButtonFeed");
        // With health at 0, the screen still opens and shows 0, but a hunger message is raised.
        Assert.Equal("小狗已经饿得走不动路了", App.MessageBox);
        Assert.Equal("0", App.Label("UIFeed/OperationPan/health/jkzScore"));
        App.NoErrors();
    }

    [Fact]
    public void EmotionsAndCompany()
    {
        string user = HomeWithDog();
        lock (App.State.Sync)
        {
            // Written under Sync because the server reads the same Dog record.
            DogOf(user).AccompanyType = "FAMILY";
        }
        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Play);
        App.Wait(0.5f);
        // The toggles on the screen follow the server's mode, FAMILY here, at the moment it is
        // shown.
        Assert.True(Player.Find("UIPlay/OperationPan/cbFamily").GetComponent<UIToggle>().value);
        Assert.False(Player.Find("UIPlay/OperationPan/cbPet").GetComponent<UIToggle>().value);
        for (int i = 1; i <= 6; i++)
        {
            App.Tap("UIPlay/OperationPan/opBtns/btn" + i);
        }
        List<string> emotions = Commands(user).FindAll(c => c.StartsWith("emotion "));
        Assert.Equal(new[] { "emotion HAPPY", "emotion COQUETTISH", "emotion HOWL", "emotion ALERT", "emotion CUTE", "emotion GRIEVANCE" }, emotions);

        App.Tap("UIPlay/OperationPan/cbFamily");
        // Tapping the toggle that is already on turns company off: FAMILY becomes NONE, not PET.
        Assert.Equal("NONE", DogOf(user).AccompanyType);
        App.Tap("UIPlay/OperationPan/cbPet");
        Assert.Equal("PET", DogOf(user).AccompanyType);
        // A toggle's Background sprite is hidden while the toggle is on and shown again when it
        // goes off.
        Assert.False(Player.Find("UIPlay/OperationPan/cbPet/Background").GetComponent<UISprite>().enabled);
        App.Tap("UIPlay/OperationPan/cbPet");
        Assert.Equal("NONE", DogOf(user).AccompanyType);
        Assert.True(Player.Find("UIPlay/OperationPan/cbPet/Background").GetComponent<UISprite>().enabled);

        // Shown again, the screen takes the server's mode and sends none back.
        App.Tap("UIPlay/OperationPan/cbFamily");
        lock (App.State.Sync)
        {
            DogOf(user).AccompanyType = "PET";
        }
        int sent = Commands(user).Count;
        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Play);
        App.Wait(0.5f);
        // Re-showing the screen adopts PET from the server without logging any command, so showing
        // the screen must not echo the toggles' state back.
        Assert.Equal(sent, Commands(user).Count);
        Assert.True(Player.Find("UIPlay/OperationPan/cbPet").GetComponent<UIToggle>().value);
        Assert.False(Player.Find("UIPlay/OperationPan/cbFamily").GetComponent<UIToggle>().value);
        App.NoErrors();
    }

    [Fact]
    public void LiveVideoOpensAndTheVideoScreenSteersTheDog()
    {
        string user = HomeWithDog();
        lock (App.State.Sync)
        {
            DogOf(user).AccompanyType = "PET";
        }
        // The console lines stand in for the phone's video SDK; with PET company set, opening the
        // video also prints that pet mode is on.
        string said = CaptureConsole(() => App.Tap("UIHome/OperationPan/MidButton/ButtonRemote"));
        Dog dog = DogOf(user);
        Assert.True(dog.Live);
        Assert.Contains("would open live video (type 0) of camera " + dog.StreamCid + " as user " + dog.StreamUser + " with password " + dog.StreamPassword, said);
        Assert.Contains("pet mode on", said);

        // Native messages are delivered to InternalMsgManager as the phone would send them: a
        // stick angle, a head direction, and a gyro poll.
        Player.Native("InternalMsgManager", "GetInternalMsg", "angle135.0");
        Player.Native("InternalMsgManager", "GetInternalMsg", "headcontrol2");
        Player.Tilt(0.5f, 0, 0);
        Player.Native("InternalMsgManager", "GetInternalMsg", "gryocontrol");
        App.Wait(0.2f);
        List<string> cmds = Commands(user);
        // The expected angles fit adding 90 and wrapping at 360: 135 gives 225, and in MotionRules
        // 300 gives 390, that is 30.
        Assert.Contains("move towards 225° (angle135.0)", cmds);
        Assert.Contains("head direction 2", cmds);
        // Tilting along x only is sent as a move toward 0°, and the log records the start state of
        // the gyro control.
        Assert.Contains("move towards 0° (gryocontrol###start-False)", cmds);

        Player.Native("InternalMsgManager", "CloseVideo", "");
        App.Wait(0.2f);
        // Closing the video on the native side clears Live on the server.
        Assert.False(DogOf(user).Live);

        // UIRemote opens the video the same way, and the guard screen.
        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Remote);
        App.Wait(0.2f);
        said = CaptureConsole(() => App.Tap("UIRemote/ButtonVideo"));
        Assert.True(DogOf(user).Live);
        // The remote screen's video button must produce the same open line with the same camera as
        // the home button.
        Assert.Contains("would open live video (type 0) of camera " + dog.StreamCid, said);
        App.Tap("UIRemote/ButtonWatchDog");
        Assert.True(App.Shows("UIWatchDogNew"));

        // The talk-back toggle of the video screen hides its background while on.
        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Video);
        App.Tap("UIVideo/OperationPan/btnSound");
        // Same Background rule as the company toggles: hidden while talk-back is on.
        Assert.False(Player.Find("UIVideo/OperationPan/btnSound/Background").GetComponent<UISprite>().enabled);
        App.Tap("UIVideo/OperationPan/btnSound");
        Assert.True(Player.Find("UIVideo/OperationPan/btnSound/Background").GetComponent<UISprite>().enabled);
        App.NoErrors();
    }

    [Fact]
    public void MotionRules()
    {
        string user = HomeWithDog();
        string said = CaptureConsole(() =>
        {
            App.Tap("ButtonRemote");
            App.Tap("ButtonRemote");
        });
        // A second PLAY reply does not open the video again.
        Assert.Equal(1, Count(said, "would open live video"));
        Player.Native("InternalMsgManager", "GetInternalMsg", "angle300");
        // A negative angle is the stop signal for the stick.
        Player.Native("InternalMsgManager", "GetInternalMsg", "angle-1");
        // A level phone sends one stop, then nothing until it tilts again.
        Player.Native("InternalMsgManager", "GetInternalMsg", "gryocontrol");
        // The second level poll adds nothing: after one stop, no command is sent until the phone
        // tilts again.
        Player.Native("InternalMsgManager", "GetInternalMsg", "gryocontrol");
        // Tilting along y only gives a move toward 270°.
        Player.Tilt(0, 0.5f, 0);
        Player.Native("InternalMsgManager", "GetInternalMsg", "gryocontrol");
        App.Wait(0.2f);
        List<string> moves = Commands(user).FindAll(c => c.Contains("mov"));
        // Sorting makes the check independent of arrival order. Ordinal order puts "move" before
        // "stop", and "270" before "30" because '2' is less than '3'.
        moves.Sort(StringComparer.Ordinal);
        Assert.Equal(new[] { "move towards 270° (gryocontrol###start-False)", "move towards 30° (angle300)", "stop moving (angle-1)", "stop moving (gryocontrol###stop-True)" }, moves);

        // An off-line dog cannot be steered: the server's message shows.
        App.State.SetDogState(user, online: 0);
        Player.Native("InternalMsgManager", "GetInternalMsg", "headcontrol1");
        App.Wait(0.2f);
        // With online set to 0, the steering command is refused and the server's text is shown in
        // the message box.
        Assert.Equal("机器狗不在线", App.MessageBox);
        App.NoErrors();
    }

    [Fact]
    public void GuardModeSchedulesAndSwitches()
    {
        string user = HomeWithDog();
        App.Tap("UIHome/OperationPan/MidButton/ButtonWatchdog");
        Assert.True(App.Shows("UIWatchDogNew"));
        // With no schedule on the server, the screen defaults to every day from 22 to 7 with the
        // every-day box selected, and the switch shows its turn-on sprite.
        Assert.Equal("22", Input("EveryContainer/u_h"));
        Assert.Equal("7", Input("EveryContainer/d_h"));
        Assert.True(Active("EveryContainer/select"));
        Assert.Equal("3-2-kaiqi@2x", Player.Find("ButtonSwitch").GetComponentInChildren<UISprite>().spriteName);

        App.Tap("EveryContainer/d_h");
        App.Wait(1);
        Assert.True(App.Shows("UITimePicker"));
        // An every-day time needs no date, so the year wheel is hidden.
        Assert.False(Active("UITimePicker/Grid/YearContainer"));
        Assert.True(Player.Center("HourContainer/ScrollView/Wrap/6"));
        Assert.True(Player.Center("MinContainer/ScrollView/Wrap/30"));
        App.Tap("UITimePicker/ButtonOK");
        Assert.False(App.Shows("UITimePicker"));
        // Centring 6 and 30 and confirming writes them back to the end fields.
        Assert.Equal("6", Input("EveryContainer/d_h"));
        Assert.Equal("30", Input("EveryContainer/d_m"));

        App.Tap("UIWatchDogNew/OperationPan/ButtonSwitch");
        App.Wait(0.5f);
        Dog dog = DogOf(user);
        Assert.Equal(1, dog.WatchOn);
        // Switching on saves the start and end as zero-padded hours and minutes, giving 22:00 to
        // 06:30.
        Assert.Equal("EVERY_DAY 22:00 06:30", dog.WatchTimeType + " " + dog.WatchBegin + " " + dog.WatchEnd);
        Assert.StartsWith("守护模式已开启", App.MessageBox);
        // Once guarding is on, the switch changes to the turn-off sprite.
        Assert.Equal("3-2-guanbi@2x", Player.Find("ButtonSwitch").GetComponentInChildren<UISprite>().spriteName);
        // The message box must be dismissed before the switch can be tapped again.
        App.Tap("UIMessageBox/Btns/CenterBtn");

        App.Tap("UIWatchDogNew/OperationPan/ButtonSwitch");
        App.Wait(0.5f);
        Assert.Equal(0, DogOf(user).WatchOn);
        Assert.Equal("守护模式已关闭", App.MessageBox);
        App.Tap("UIMessageBox/Btns/CenterBtn");

        // A new schedule is named by the box that turns guarding on.
        App.Tap("EveryContainer/u_h");
        App.Wait(1);
        Player.Center("HourContainer/ScrollView/Wrap/21");
        Player.Center("MinContainer/ScrollView/Wrap/0");
        App.Tap("UITimePicker/ButtonOK");
        App.Tap("UIWatchDogNew/OperationPan/ButtonSwitch");
        App.Wait(0.5f);
        // Changing the start to 21:00 and switching on again saves the new schedule, keeping the
        // end of 06:30 picked earlier.
        Assert.Equal("EVERY_DAY 21:00 06:30", dog.WatchTimeType + " " + dog.WatchBegin + " " + dog.WatchEnd);
        Assert.Contains("21:00", App.MessageBox);
        App.NoErrors();
    }

    [Fact]
    public void GuardPeriodRules()
    {
        string user = HomeWithDog();
        lock (App.State.Sync)
        {
            Dog dog = DogOf(user);
            dog.WatchTimeType = "PERIOD";
            dog.WatchBegin = "2024-02-10 20:05";
            dog.WatchEnd = "2024-02-11 06:00";
        }
        App.Tap("ButtonWatchdog");
        // A period from the server fills the dated fields.
        Assert.True(Active("PeriodContainer/select"));
        // The f_ fields hold the period's start, filled from the server's begin time with unpadded
        // numbers, so 05 minutes shows as 5.
        Assert.Equal("2024 2 10 20 5", string.Join(" ", Array.ConvertAll(new[] { "f_y", "f_M", "f_d", "f_h", "f_m" }, f => Input("PeriodContainer/" + f))));
        App.Tap("UIWatchDogNew/OperationPan/EveryContainer");
        // Tapping a container selects it, and the choice can be switched back and forth.
        Assert.True(Active("EveryContainer/select"));
        App.Tap("UIWatchDogNew/OperationPan/PeriodContainer");
        Assert.True(Active("PeriodContainer/select"));

        // The picker opens on this year, and a centred day the new month lacks gives way to its last day.
        App.Tap("PeriodContainer/b_d");
        App.Wait(1);
        Player.Center("MonthContainer/ScrollView/Wrap/1");
        Player.Center("DayContainer/ScrollView/Wrap/31");
        // Day 31 was centred for January; moving to February drops it to February's last day,
        // which depends on the current year, hence the DaysInMonth check.
        Player.Center("MonthContainer/ScrollView/Wrap/2");
        App.Tap("UITimePicker/ButtonOK");
        int year = DateTime.Now.Year;
        Assert.Equal(year + " 2 " + DateTime.DaysInMonth(year, 2), Input("PeriodContainer/b_y") + " " + Input("PeriodContainer/b_M") + " " + Input("PeriodContainer/b_d"));

        // A period that ends before it starts is refused, and guarding stays off.
        App.Tap("PeriodContainer/b_d");
        App.Wait(1);
        // The b_ fields are the period's end; moving its year before the start year makes the
        // period end before it starts.
        Player.Center("YearContainer/ScrollView/Wrap/2023");
        App.Tap("UITimePicker/ButtonOK");
        App.Tap("UIWatchDogNew/OperationPan/ButtonSwitch");
        App.Wait(0.5f);
        Assert.Equal("结束时间要晚于开始时间", App.MessageBox);
        // The refusal happens before anything is sent, so WatchOn stays 0.
        Assert.Equal(0, DogOf(user).WatchOn);
        // Waiting lets the refusal message go before the picker is opened again.
        App.Wait(2);

        // The day wheel follows the year and month: February has 29 days in 2024, 28 in 2025.
        App.Tap("PeriodContainer/b_d");
        App.Wait(1);
        Assert.True(Active("UITimePicker/Grid/YearContainer"));
        Player.Center("YearContainer/ScrollView/Wrap/2024");
        Player.Center("MonthContainer/ScrollView/Wrap/2");
        // In a leap year the day wheel has a 29th slot; once the year changes to a non-leap one it
        // is gone.
        Assert.True(Active("DayContainer/ScrollView/Wrap/29"));
        Player.Center("YearContainer/ScrollView/Wrap/2025");
        Assert.False(Active("DayContainer/ScrollView/Wrap/29"));
        Player.Center("DayContainer/ScrollView/Wrap/28");
        Player.Center("HourContainer/ScrollView/Wrap/9");
        Player.Center("MinContainer/ScrollView/Wrap/0");
        App.Tap("UITimePicker/ButtonOK");
        App.Tap("UIWatchDogNew/OperationPan/ButtonSwitch");
        App.Wait(0.5f);
        Dog d = DogOf(user);
        // The start is kept as the server sent it and the end is saved from the picker as a
        // zero-padded date and time.
        Assert.Equal("PERIOD 2024-02-10 20:05 2025-02-28 09:00", d.WatchTimeType + " " + d.WatchBegin + " " + d.WatchEnd);
        App.NoErrors();
    }

    [Fact]
    public void SnapshotsShowPageByPageAndOpenLarge()
    {
        string user = HomeWithDog();
        for (int i = 0; i < 11; i++)
        {
            // Eleven snapshots fill pages of nine: page 0 holds slots 0 to 8 and page 1 holds
            // slots 0 and 1, so no page 2 exists.
            App.State.TakeSnapshot(user);
        }
        App.Tap("ButtonWatchdog");
        App.Wait(1);
        const string grid = "UIWatchDogNew/OperationPan/PicContainer/ScrollView/Grid/";
        Assert.True(Active(grid + "0"));
        Assert.True(Active(grid + "1"));
        Assert.False(Active(grid + "2"));
        Assert.Equal("64x48", TextureAt(grid + "0/picGrid/8"));
        Assert.Equal("64x48", TextureAt(grid + "1/picGrid/1"));
        // Slot 2 on page 1 has no snapshot and shows no texture.
        Assert.Equal("none", TextureAt(grid + "1/picGrid/2"));
        // The gallery opens on its first page.
        GameObject centred = Player.Find(grid.TrimEnd('/')).GetComponent<UICenterOnChild>().centeredObject;
        // The centred child must be page 0 and also active, not merely named "0".
        Assert.True(centred.name == "0" && centred.activeInHierarchy);

        // Scrolling to a page asks for it again: a snapshot taken since shows there.
        App.State.TakeSnapshot(user);
        Assert.True(Player.Center(grid + "1"));
        App.Wait(1);
        // The twelfth snapshot appears in slot 2 of page 1 only after that page is centred, which
        // asks for it again.
        Assert.Equal("64x48", TextureAt(grid + "1/picGrid/2"));

        App.Tap(grid + "0/picGrid/3");
        App.Wait(0.6f);
        // Tapping slot 3 clones the image into the preview panel under the name "3(Clone)".
        Assert.True(Active("previewPan/3(Clone)"));
        Assert.Equal("64x48", TextureAt("previewPan/3(Clone)"));
        App.Tap("previewPan/3(Clone)");
        App.Wait(0.2f);
        // Tapping the large image closes the whole preview panel.
        Assert.False(Active("OperationPan/previewPan"));
        App.NoErrors();
    }

    [Fact]
    public void AnEmptyGalleryFillsOnTheNextVisit()
    {
        string user = HomeWithDog();
        App.Tap("ButtonWatchdog");
        App.Wait(1);
        // With no snapshots, not even page 0 is built.
        Assert.False(Active("PicContainer/ScrollView/Grid/0"));
        App.Tap("UIWatchDogNew/OperationPan/ButtonBack");
        App.State.TakeSnapshot(user);
        App.Tap("ButtonWatchdog");
        App.Wait(1);
        // A snapshot taken while away fills page 0's first slot on the next visit, and one
        // snapshot needs no second page.
        Assert.Equal("64x48", TextureAt("PicContainer/ScrollView/Grid/0/picGrid/0"));
        Assert.False(Active("PicContainer/ScrollView/Grid/1"));
        App.NoErrors();
    }
}
