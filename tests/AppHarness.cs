using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using EngineHost;
using ServerStandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the app in-process on the player, as the start does: a fresh scene each time, the
/// app's static state as a new process has it, and the saved data in a folder of its own.
/// </summary>
public static class App
{
    static string dataDir;
    static ServerHost server;
    static readonly System.Random random = new System.Random();

    /// <summary>
    /// The server stand-in, started once for every test on a free loopback port; the app
    /// reaches it through http_proxy, set before the first request is made.
    /// </summary>
    public static ServerHost Server
    {
        get
        {
            if (server == null)
            {
                server = new ServerHost();
                server.State.Log = TextWriter.Null;
                server.Start(0);
                Environment.SetEnvironmentVariable("http_proxy", server.ProxyUrl);
                Environment.SetEnvironmentVariable("DEVICE_SERVER", server.ProxyUrl);
            }
            return server;
        }
    }

    public static ServerState State
    {
        get { return Server.State; }
    }

    /// <summary>A first start of the app on a new phone: no saved data.</summary>
    public static void Start()
    {
        dataDir = Path.Combine(Path.GetTempPath(), "app-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataDir);
        Restart();
    }

    /// <summary>The program ends and starts again on the same phone: saved data stays.</summary>
    public static void Restart()
    {
        Server.ToString();
        Environment.SetEnvironmentVariable("APP_DATA_DIR", dataDir);
        ResetStatics();
        Program.BuildScene();
        Player.Wait(0.5f);
    }

    /// <summary>Puts the static fields of the app's classes back as a new process has them.</summary>
    static void ResetStatics()
    {
        foreach (Type t in typeof(Program).Assembly.GetTypes())
        {
            if (t.IsGenericTypeDefinition)
            {
                continue;
            }
            bool readOnlyState = false;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly)
                {
                    readOnlyState = true;
                }
                else if (!f.IsLiteral)
                {
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
            }
            // Types with read-only statics keep them (the JIT may have folded them in); the
            // others get their field initialisers run again.
            if (t.TypeInitializer != null && !readOnlyState)
            {
                RunInitialiser(t);
            }
        }
    }

    /// <summary>
    /// Runs the type's static initialiser again. Reflection's Invoke does nothing for a type
    /// already initialised, so the initialiser is called from a method made for it.
    /// </summary>
    static void RunInitialiser(Type t)
    {
        DynamicMethod rerun = new DynamicMethod("Rerun" + t.Name, null, System.Type.EmptyTypes, t.Module, true);
        ILGenerator il = rerun.GetILGenerator();
        il.Emit(OpCodes.Call, t.TypeInitializer);
        il.Emit(OpCodes.Ret);
        ((Action)rerun.CreateDelegate(typeof(Action)))();
    }

    /// <summary>
    /// A first start on a new phone by a user the server registered from elsewhere, signed in
    /// through the app's own SMS login (consent, start screen, UILogin_Other): UIHome shows.
    /// beforeStart runs with the user id first (to bind the dog, say). Returns the user id.
    /// </summary>
    public static string SignIn(Action<string> beforeStart = null)
    {
        string phone;
        do
        {
            phone = "137" + random.Next(0, 100000000).ToString("D8");
        }
        while (State.FindByPhone(phone) != null);
        string id = State.Register(phone, State.SendCode(phone)).Id;
        if (beforeStart != null)
        {
            beforeStart(id);
        }
        Start();
        Tap("UILogin_First/OperationPan/btnOk");
        if (MessageBox != null)
        {
            Tap("UIMessageBox/Btns/RightBtn");
        }
        Tap("UILogin_Start/OperationPan/btnLogin");
        Type("UILogin_Other/InputPhoneNum", phone);
        Tap("UILogin_Other/ButtonVerify");
        Type("UILogin_Other/InputVerification", State.CodeFor(phone));
        Tap("UILogin_Other/ButtonOK");
        Wait(1.6f);
        Assert.True(Shows("UIHome"));
        return id;
    }

    public static string Screen
    {
        get { return Player.Show(); }
    }

    /// <summary>Whether the window (its object under the UI root) is shown.</summary>
    public static bool Shows(string window)
    {
        return Player.Find("UIRoot/" + window) != null;
    }

    public static void Wait(float seconds)
    {
        Player.Wait(seconds);
    }

    public static void Tap(string path)
    {
        Assert.True(Player.Tap(path), "nothing to tap at " + path);
        Player.Wait(0.2f);
    }

    public static void Type(string path, string text)
    {
        Assert.True(Player.Type(path, text), "no input at " + path);
        Player.Wait(0.1f);
    }

    /// <summary>The text of the label at the path.</summary>
    public static string Label(string path)
    {
        GameObject go = Player.Find(path);
        Assert.True(go != null, "nothing at " + path);
        return go.GetComponent<UILabel>().text;
    }

    /// <summary>The text of the message box that shows now, or null.</summary>
    public static string MessageBox
    {
        get
        {
            GameObject go = Player.Find("UIRoot/UIMessageBox/Message");
            return go == null ? null : go.GetComponent<UILabel>().text;
        }
    }

    /// <summary>Fails if a script threw since the scene started.</summary>
    public static void NoErrors()
    {
        Assert.True(UnityEngine.Debug.Exceptions.Count == 0, string.Join("\n", UnityEngine.Debug.Exceptions));
    }
}
