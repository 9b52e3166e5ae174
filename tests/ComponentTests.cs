/*
 * Tests the app's scene components one by one, driving each on its own objects. Most tests begin
 * with App.Start, which gives a fresh scene and resets the app's static fields, so static settings
 * such as the language or the lightmap offset don't leak between tests. The usual pattern is to
 * build an inactive object, add components and set the fields a prefab would, then activate it.
 * The test then runs frames, waits or key presses through Player and checks what the components
 * changed. Listener records messages sent on the FController bus, and Logged collects the text of
 * Debug log lines. Most tests end with App.NoErrors, which fails if any script threw during the
 * run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using EngineHost;
using TinyFrameWork;
using UnityEngine;
using Xunit;

/// <summary>
/// The parts the start does not create: each is put on an object of a fresh scene with the fields
/// its prefab set, and does its job over a few frames.
/// </summary>
public class ComponentTests
{
    /// <summary>An object not yet awake, as a prefab is: the test adds components and sets fields, then activates it.</summary>
    static GameObject Inactive(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // The parent is set before deactivating, so the new object takes its place in the
            // parent's hierarchy before the test adds anything to it.
            go.transform.parent = parent.transform;
        }
        // While the object is inactive, added components don't wake up, so fields the test sets
        // afterwards are in place before the components first run.
        go.SetActive(false);
        return go;
    }

    /// <summary>Records the bus messages of the names it is registered for.</summary>
    class Listener : IView
    {
        /// <summary>
        /// Messages are kept in arrival order, so tests can check both how many arrived and the
        /// Body of each.
        /// </summary>
        public readonly List<IMessage> Got = new List<IMessage>();

        public void OnMessage(IMessage message)
        {
            Got.Add(message);
        }
    }

    /// <summary>Runs the action and returns what was logged meanwhile.</summary>
    static List<string> Logged(Action action)
    {
        List<string> lines = new List<string>();
        // The LogType is dropped, so errors and plain logs land in the same list and tests compare
        // only the text.
        Action<string, LogType> add = (text, type) => lines.Add(text);
        UnityEngine.Debug.logged += add;
        try
        {
            action();
        }
        finally
        {
            // Removing the handler in finally matters because logged is a static event: if the
            // action throws, a handler left attached would keep collecting lines during later
            // tests.
            UnityEngine.Debug.logged -= add;
        }
        return lines;
    }

    static void Press(string key)
    {
        Player.Key(key);
        // One frame after the key lets the components' Update see the press.
        Player.Frame();
    }

    [Fact]
    public void LocalisedLabelAndSpriteFollowTheLanguage()
    {
        App.Start();
        GameObject go = Inactive("Balance");
        UILabel label = go.AddComponent<UILabel>();
        // The width of 300 and ResizeFreely are starting values the component should replace; the
        // later checks expect width 200 and ShrinkContent, taken from normal.maxWidth.
        label.width = 300;
        label.overflowMethod = UILabel.Overflow.ResizeFreely;
        MultiLocalize ml = go.AddComponent<MultiLocalize>();
        ml.key = "balance";
        ml.normal = new LocalizeData { localPosition = new Vector3(1, 2, 0), maxWidth = 200, alignment = MultiAlignment.Left };
        ml.special = new[] { new LocalizeData { language = Language.EN, localPosition = new Vector3(5, 6, 0), localScale = new Vector3(2, 2, 1), alignment = MultiAlignment.right } };
        GameObject logo = Inactive("Logo");
        UISprite sprite = logo.AddComponent<UISprite>();
        // The first entry sets no language and applies under the default language. Its width of
        // 120.7 is expected to come out as 120, so the fraction is dropped rather than rounded up.
        logo.AddComponent<MultiSprite>().spriteDatas = new[]
        {
            new MultiSpriteData { spriteName = "logo_cn", spriteSize = new Vector2(120.7f, 40), localScale = Vector3.one },
            new MultiSpriteData { language = Language.EN, spriteName = "logo_en", spriteSize = new Vector2(160, 40), localPosition = new Vector3(0, 9, 0), localScale = Vector3.one },
        };
        go.SetActive(true);
        logo.SetActive(true);
        Player.Frame();
        Assert.Equal("余额", label.text);
        Assert.Equal(new Vector3(1, 2, 0), go.transform.localPosition);
        Assert.Equal(NGUIText.Alignment.Left, label.alignment);
        Assert.Equal(200, label.width);
        Assert.Equal(UILabel.Overflow.ShrinkContent, label.overflowMethod);
        Assert.Equal("logo_cn", sprite.spriteName);
        Assert.Equal(120, sprite.width);
        // A second UpdateContent call must leave the text unchanged.
        ml.UpdateContent();
        Assert.Equal("余额", label.text);

        Listener listener = new Listener();
        // The listener is registered before the language changes, so it catches only the messages
        // the refresh sends.
        FController.Instance.RegisterViewCommand(listener, "RefreshMultiLocalize");
        // LANGUAGE is a static field; the next test's App.Start resets it, so switching to EN here
        // affects no other test.
        ConfigData.LANGUAGE = Language.EN;
        MultiLocalize.Refresh();
        MultiSprite.Refresh();
        Assert.Equal(new Vector3(5, 6, 0), go.transform.localPosition);
        Assert.Equal(new Vector3(2, 2, 1), go.transform.localScale);
        Assert.Equal(NGUIText.Alignment.Right, label.alignment);
        // Both Refresh calls run, but exactly one RefreshMultiLocalize message, with a null body,
        // is expected across them.
        Assert.Single(listener.Got);
        Assert.Null(listener.Got[0].Body);
        Assert.Equal("logo_en", sprite.spriteName);
        Assert.Equal(new Vector3(0, 9, 0), logo.transform.localPosition);
        // The EN entry gives width 160 and position (0, 9, 0), replacing the default entry's
        // values.
        Assert.Equal(160, sprite.width);
        App.NoErrors();
    }

    [Fact]
    public void LocalisedInputLabelTakesTheHintAndKeepsTypedText()
    {
        App.Start();
        GameObject input = Inactive("InputPhone");
        UIInput field = input.AddComponent<UIInput>();
        // The hint label is a child of the input, so the MultiLocalize on the label must reach up
        // to the UIInput to set its defaultText.
        GameObject hint = new GameObject("Label");
        hint.transform.parent = input.transform;
        UILabel label = hint.AddComponent<UILabel>();
        MultiLocalize ml = hint.AddComponent<MultiLocalize>();
        ml.key = "balance";
        // An empty LocalizeData still lets the key's text apply.
        ml.normal = new LocalizeData();
        input.SetActive(true);
        Player.Frame();
        Assert.Equal("余额", field.defaultText);
        Assert.Equal("余额", label.text);
        ml.UpdateContent();
        Assert.Equal("余额", field.defaultText);
        // After typing, Refresh must leave the typed "138" in the label instead of putting the
        // hint back.
        App.Type("InputPhone", "138");
        MultiLocalize.Refresh();
        Assert.Equal("138", label.text);
        Assert.Equal("138", field.value);
        App.NoErrors();
    }

    [Fact]
    public void FillScreenStretchesAndAdaptiveSpriteIsPixelPerfect()
    {
        App.Start();
        // This object is created active, so its components wake at once; the short wait then lets
        // UIFillScreen size the texture to the screen.
        GameObject pic = new GameObject("Pic");
        UITexture texture = pic.AddComponent<UITexture>();
        pic.AddComponent<UIFillScreen>();
        Player.Wait(0.1f);
        Assert.Equal(Screen.width, texture.width);
        Assert.Equal(Screen.height, texture.height);

        GameObject icon = Inactive("Icon");
        icon.AddComponent<UISprite>().spriteName = "icon";
        icon.transform.localPosition = new Vector3(10.4f, -3.6f, 0);
        icon.transform.localScale = new Vector3(2, 2, 1);
        icon.AddComponent<AdaptiveSprite>();
        icon.SetActive(true);
        // The check comes straight after SetActive with no frame, so the rounding happens on
        // activation: 10.4 becomes 10 and -3.6 becomes -4, and the scale goes back to one.
        Assert.Equal(new Vector3(10, -4, 0), icon.transform.localPosition);
        Assert.Equal(Vector3.one, icon.transform.localScale);
        App.NoErrors();
    }

    [Fact]
    public void ParticlesAreScaledAndLightmapsApplied()
    {
        App.Start();
        GameObject fx = Inactive("Fx");
        GameObject spark = new GameObject("Spark");
        spark.transform.parent = fx.transform;
        ParticleSystem sparkPs = spark.AddComponent<ParticleSystem>();
        ParticleSystemRenderer sparkR = spark.AddComponent<ParticleSystemRenderer>();
        sparkR.velocityScale = 0.5f;
        GameObject smoke = new GameObject("Smoke");
        smoke.transform.parent = fx.transform;
        ParticleSystem smokePs = smoke.AddComponent<ParticleSystem>();
        smokePs.startSize = 3;
        ParticleSystem.ShapeModule shape = smokePs.shape;
        shape.enabled = false;
        // ScaleSize 2 is set before activation, so the scaling runs once over both child systems
        // when fx wakes.
        fx.AddComponent<ParticleScale>().ScaleSize = 2;
        fx.SetActive(true);
        Assert.Equal(new Vector3(2, 2, 2), fx.transform.localScale);
        Assert.Equal(2f, sparkPs.startSize, 4);
        Assert.Equal(10f, sparkPs.startSpeed, 4);
        Assert.Equal(2f, sparkPs.shape.radius, 4);
        Assert.Equal(4f, sparkR.lengthScale, 4);
        // The renderer's velocityScale is expected to go from 0.5 to 1, and its lengthScale to 4.
        Assert.Equal(1f, sparkR.velocityScale, 4);
        // Smoke's start size goes from 3 to 6, the factor of 2. Its shape module is disabled, so
        // its radius stays 1, while spark's enabled shape radius is expected at 2.
        Assert.Equal(6f, smokePs.startSize, 4);
        Assert.Equal(1f, smokePs.shape.radius, 4);

        GameObject room = Inactive("Room");
        Renderer wall = new GameObject("Wall").AddComponent<Renderer>();
        PrefabLightmapData data = room.AddComponent<PrefabLightmapData>();
        SetRendererInfo(data, wall, 2, new Vector4(0.5f, 0.5f, 0.25f, 0));
        // lastIndex is static and is added to each stored index: the stored index 2 plus lastIndex
        // 3 gives the lightmapIndex 5 checked below. The scale-offset vector is expected to pass
        // through unchanged.
        PrefabLightmapData.lastIndex = 3;
        room.SetActive(true);
        Assert.Equal(5, wall.lightmapIndex);
        Assert.Equal(new Vector4(0.5f, 0.5f, 0.25f, 0), wall.lightmapScaleOffset);
        Assert.True(data.m_applied);
        App.NoErrors();
    }

    /// <summary>Sets the one baked renderer a prefab's PrefabLightmapData holds.</summary>
    static void SetRendererInfo(PrefabLightmapData data, Renderer renderer, int index, Vector4 offsetScale)
    {
        // Reflection is needed because both the RendererInfo type and the m_RendererInfo field are
        // non-public. The array is built with Array.CreateInstance because its element type is
        // only known at run time.
        Type infoType = typeof(PrefabLightmapData).GetNestedType("RendererInfo", BindingFlags.NonPublic);
        object info = Activator.CreateInstance(infoType);
        infoType.GetField("renderer").SetValue(info, renderer);
        infoType.GetField("lightmapIndex").SetValue(info, index);
        infoType.GetField("lightmapOffsetScale").SetValue(info, offsetScale);
        Array infos = Array.CreateInstance(infoType, 1);
        infos.SetValue(info, 0);
        typeof(PrefabLightmapData).GetField("m_RendererInfo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(data, infos);
    }

    /// <summary>A database (id 0) of a sword and an axe, both weapons, each with its model.</summary>
    static InvDatabase Weapons(GameObject on)
    {
        InvDatabase db = on.AddComponent<InvDatabase>();
        db.items.Add(new InvBaseItem { id16 = 1, name = "Sword", slot = InvBaseItem.Slot.Weapon, attachment = new GameObject("SwordModel") });
        db.items.Add(new InvBaseItem { id16 = 2, name = "Axe", slot = InvBaseItem.Slot.Weapon, attachment = new GameObject("AxeModel") });
        return db;
    }

    [Fact]
    public void InventoryExampleEquipsAndAttaches()
    {
        App.Start();
        GameObject knight = Inactive("Knight");
        Weapons(knight);
        GameObject hand = new GameObject("Hand");
        hand.transform.parent = knight.transform;
        hand.transform.localPosition = new Vector3(1, 0, 0);
        hand.AddComponent<InvAttachmentPoint>().slot = InvBaseItem.Slot.Weapon;
        knight.AddComponent<EquipItems>().itemIDs = new[] { 1 };
        knight.SetActive(true);
        Player.Frame();
        // The sword clone sits under the hand at local zero, even though the hand itself is offset
        // by (1, 0, 0).
        Transform sword = hand.transform.Find("SwordModel(Clone)");
        Assert.Equal(Vector3.zero, sword.localPosition);
        // After one frame, EquipItems is expected to have removed itself, leaving an InvEquipment
        // on the knight.
        Assert.Null(knight.GetComponent<EquipItems>());
        InvEquipment equipment = knight.GetComponent<InvEquipment>();
        Assert.NotNull(equipment);

        GameObject button = Inactive("RandomButton");
        button.AddComponent<EquipRandomItem>().equipment = equipment;
        button.SetActive(true);
        Player.Frame();
        // Each tap picks one of the two weapons at random; up to 20 taps make it very unlikely
        // that the axe never comes up.
        for (int i = 0; i < 20 && hand.transform.Find("AxeModel(Clone)") == null; i++)
        {
            App.Tap("RandomButton");
        }
        Assert.NotNull(hand.transform.Find("AxeModel(Clone)"));
        Assert.Null(hand.transform.Find("SwordModel(Clone)"));
        // Equipping the axe replaces the sword, so the weapon slot holds exactly one model.
        Assert.Equal(1, hand.transform.childCount);
        App.NoErrors();
    }

    [Fact]
    public void UnknownItemsAreSkippedAndTheSameModelIsNotAttachedAgain()
    {
        App.Start();
        GameObject knight = Inactive("Knight");
        InvDatabase db = Weapons(knight);
        GameObject hand = new GameObject("Hand");
        hand.transform.parent = knight.transform;
        InvAttachmentPoint point = hand.AddComponent<InvAttachmentPoint>();
        point.slot = InvBaseItem.Slot.Weapon;
        // Id 9 is not in the database and is expected to be skipped without an error, while id 2
        // still equips the axe.
        knight.AddComponent<EquipItems>().itemIDs = new[] { 9, 2 };
        knight.SetActive(true);
        Player.Frame();
        Transform axe = hand.transform.Find("AxeModel(Clone)");
        Assert.NotNull(axe);
        // Attaching the prefab that is already attached returns the existing instance instead of
        // cloning it again.
        Assert.Same(axe.gameObject, point.Attach(db.items[1].attachment));
        point.Attach(null);
        // The frame is needed because the detached model leaves the hierarchy only after it.
        Player.Frame();
        Assert.Equal(0, hand.transform.childCount);
        App.NoErrors();
    }

    [Fact]
    public void RandomHelpersAndCrc()
    {
        // 0xCBF43926 is the standard CRC-32 check value for the ASCII text "123456789".
        Assert.Equal(0xCBF43926u, new Crc32().ComputeChecksum(Encoding.ASCII.GetBytes("123456789")));
        HashSet<string> thirdRound = new HashSet<string>();
        for (int round = 0; round < 30; round++)
        {
            RandomItem<string> weighted = new RandomItem<string>(false, true);
            weighted.AddItem("a", 1);
            weighted.AddItem("b", 3);
            weighted.AddItem("c", 2);
            weighted.AddItem("never", 0);
            // Three draws from the weighted pool give each nonzero-weight item once and empty the
            // pool; the item with weight 0 never comes up.
            HashSet<string> drawn = new HashSet<string> { weighted.GetItem(), weighted.GetItem(), weighted.GetItem() };
            Assert.Equal(new HashSet<string> { "a", "b", "c" }, drawn);
            Assert.True(weighted.IsEmpty());
            // The next round draws each item once again.
            Assert.Equal(drawn, new HashSet<string> { weighted.GetItem(), weighted.GetItem(), weighted.GetItem() });
            // The seventh draw comes from a refilled pool. Across 30 rounds, with "b" at weight 3
            // of 6, missing it every time has odds of about one in a billion.
            thirdRound.Add(weighted.GetItem());
            int r = MyRandom.Range(5, 8);
            // The upper bound 8 is exclusive, so results fall in 5 to 7.
            Assert.InRange(r, 5, 7);
        }
        // A refilled pool draws by weight again, not always its first item.
        Assert.Contains("b", thirdRound);
        // Items given to a weighted pool have no weight: only the added one is drawn.
        RandomItem<string> given = new RandomItem<string>(true, true, new[] { "x" });
        given.AddItem("a", 1);
        Assert.Equal("a", given.GetItem());
        RandomItem<int> plain = new RandomItem<int>(false, false, new[] { 1, 2, 3 });
        // The unweighted pool also gives each of its items once before repeating; the fourth draw
        // comes from the refilled set.
        HashSet<int> once = new HashSet<int> { plain.GetItem(), plain.GetItem(), plain.GetItem() };
        Assert.Equal(3, once.Count);
        Assert.InRange(plain.GetItem(), 1, 3);
        // 100 percent must always win and 0 must never win.
        Assert.True(MyRandom.IsToWinByPercent(100));
        Assert.False(MyRandom.IsToWinByPercent(0));
    }

    [Fact]
    public void ByteRequestHandsBackTheReplyData()
    {
        App.Start();
        object text = null, data = null;
        HttpHelper.Request("http://pet-service.example", MethodTypeInfo.POST, null, obj => text = obj, ResponseTypeInfo.TEXT);
        // Both requests are in flight together, and a single wait lets both callbacks run.
        HttpHelper.Request("http://pet-service.example", MethodTypeInfo.POST, null, obj => data = obj, ResponseTypeInfo.BYTE);
        Player.Wait(0.2f);
        Assert.Contains("errcode", (string)text);
        // The BYTE reply must be the raw bytes of the same body, so decoding it as UTF-8 gives
        // back the TEXT reply.
        Assert.Equal(text, Encoding.UTF8.GetString(Assert.IsType<byte[]>(data)));
        App.NoErrors();
    }

    [Fact]
    public void PluginSendErrorIsForwardedWithItsIds()
    {
        App.Start();
        Listener listener = new Listener();
        FController.Instance.RegisterViewCommand(listener, "SendUdpFail");
        // The native message "sendUdpError0102" is expected to reach the bus as SendUdpFail with
        // Body "0102", the text after the prefix.
        Player.Native("InternalMsgManager", "GetInternalMsg", "sendUdpError0102");
        Assert.Equal("0102", Assert.Single(listener.Got).Body);
        App.NoErrors();
    }

    [Fact]
    public void PluginTakesTheVideoSettings()
    {
        App.Start();
        StringWriter console = new StringWriter();
        TextWriter was = Console.Out;
        Console.SetOut(console);
        try
        {
            PlatformTools.SetVideoParam("cam1", "u1", "p1");
        }
        finally
        {
            // Console.Out is restored in finally, so a throw doesn't leave later tests writing
            // into this StringWriter.
            Console.SetOut(was);
        }
        Assert.Contains("camera cam1, user u1, password p1", console.ToString());
    }

    [Fact]
    public void BillTestMatchesParcelsToOrders()
    {
        App.Start();
        // The XML sections hold 1, 3, 4 and 1 entries in file order, the counts the first four
        // expected log lines show.
        File.WriteAllText(Path.Combine(Application.dataPath, "BillConfig.xml"),
            "<BillConfig><passConfig><item num='111' dest='Beijing' /></passConfig><fahuoConfig>"
            + "<item date='05-01' num='111' itemType='cup' cnt='2' /><item num='222' /><item num='333' />"
            + "</fahuoConfig></BillConfig>");
        File.WriteAllText(Path.Combine(Application.dataPath, "TotalConfig.xml"),
            "<TotalConfig><totalConfigConfig><row num='YT:111' /><row num='YT:222' /><row num='YT:222' /><row num='YT:999' />"
            + "</totalConfigConfig><detailConfig><row billNum='B1' cnt='1' /></detailConfig></TotalConfig>");
        new GameObject("BillTest").AddComponent<BillTest>();
        Player.Frame();
        List<string> log = Logged(() =>
        {
            Press("Space");
            Press("Z");
            Press("T");
            Press("C");
        });
        // The log must match in order, so each key's output has to come in the order the keys were
        // pressed.
        Assert.Equal(new[] { "1", "3", "4", "1", "所有配置加载完毕", "在总表里的有3", "num：222", "重复的条目有1条", "num：YT:222", "重复的条目有1条", "c CLICK" }, log);
        XmlDocument single = new XmlDocument();
        single.Load(Path.Combine(Application.dataPath, "single.xml"));
        XmlNodeList parcels = single.DocumentElement.SelectNodes("messages");
        // Only 111 appears in both passConfig and fahuoConfig, so single.xml holds one parcel
        // carrying that item's cnt and itemType.
        Assert.Equal(1, parcels.Count);
        Assert.Equal("111", parcels[0]["物流单号"].InnerText);
        Assert.Equal("2", parcels[0]["数量"].InnerText);
        Assert.Equal("cup", parcels[0]["商品简称"].InnerText);
        App.NoErrors();
    }

    [Fact]
    public void DebugTestAsksForItsAddressAndNumbersMessageBoxes()
    {
        App.Start();
        new GameObject("Test").AddComponent<Test>();
        Player.Wait(0.2f);
        GameObject request = Player.Find("HttpHelperItem");
        Assert.NotNull(request);
        // On start, Test is expected to send a GET request, which shows up as an HttpHelperItem
        // object.
        Assert.Equal(MethodTypeInfo.GET, request.GetComponent<HttpHelperItem>().method);
        Press("Space");
        Assert.Equal("1", App.MessageBox);
        Press("Space");
        Assert.Equal("2", App.MessageBox);
        // The second box replaces the first, so only one message label is on screen, and it shows
        // the press count.
        Assert.Single(App.Screen.Split('\n'), line => line.Contains("UIMessageBox/Message"));
        Player.Wait(1.5f);
        // After 1.5 seconds the box has closed by itself.
        Assert.Null(App.MessageBox);
        App.NoErrors();
    }

    [Fact]
    public void PluginMessageIsLoggedWhenDebugerSystemAllowsIt()
    {
        App.Start();
        GameObject on = Inactive("DebugerOn");
        // Activating the object lets DebugerSystem set the static Debuger.EnableLog from
        // EnableSystem.
        on.AddComponent<DebugerSystem>().EnableSystem = true;
        on.SetActive(true);
        Assert.True(Debuger.EnableLog);
        List<string> log = Logged(() =>
        {
            new GameObject("My_Plugin").AddComponent<My_Plugin>();
            Player.Frame();
        });
        Assert.Contains("My_Plugin CallHello from the phone's Java side", log);

        // This object is created active, so its DebugerSystem wakes at once with the default
        // EnableSystem and turns logging back off; after that, Debuger.Log writes nothing.
        new GameObject("DebugerOff").AddComponent<DebugerSystem>();
        Assert.False(Debuger.EnableLog);
        Assert.Empty(Logged(() => Debuger.Log("hidden")));
        App.NoErrors();
    }
}
