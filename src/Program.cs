using System;
using EngineHost;
using TinyFrameWork;
using UnityEngine;

/// <summary>
/// The start: makes the objects of the app's scene with their components, as the scene did,
/// and runs the player on the typed commands of standard input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        BuildScene();
        Player.Run(Console.In);
    }

    /// <summary>A fresh scene with the app's objects; DemoDriver then shows the first window.</summary>
    public static void BuildScene()
    {
        Player.Reset();
        FController.Instance.Clear();
        MultiLocalize.Init(OTManager.Instance);
        new GameObject("HttpManager").AddComponent<HttpManager>();
        new GameObject("InternalMsgManager").AddComponent<InternalMsgManager>();
        new GameObject("JPushManager").AddComponent<JPushManager>();
        new GameObject("DebugerSystem").AddComponent<DebugerSystem>();
        new GameObject("UIRoot").AddComponent<UICenterMasterManager>();
        new GameObject("DemoDriver").AddComponent<DemoDriver>();
    }
}
