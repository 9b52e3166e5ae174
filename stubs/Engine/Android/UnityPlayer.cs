// Stand-in for Unity's Java player class com.unity3d.player.UnityPlayer on the phone: its static
// currentActivity (the app's activity, whose SendMsg hands each frame to the money box and whose
// DisconnectWifi leaves the money box's network) and UnitySendMessage, the Java side's way to
// call the app, queued and delivered on the player's main loop.
using System;
using EngineHost;
using UnityEngine;

namespace com.unity3d.player
{
    /// <summary>Unity's player on the Java side.</summary>
    [JavaStandIn]
    internal static class UnityPlayer
    {
        /// <summary>The app's activity.</summary>
        public static readonly AndroidJavaObject currentActivity = new AndroidJavaObject(new UnityPlayerActivity());

        /// <summary>Calls the method of the app's object of that name with the text, on the next frame.</summary>
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            Player.SendNative(objectName, methodName, message ?? "");
        }
    }

    /// <summary>The app's activity, with the two members the app adds to Unity's activity.</summary>
    [JavaStandIn]
    internal sealed class UnityPlayerActivity
    {
        /// <summary>Sends a frame (hex text) to the money box over its Wi-Fi network.</summary>
        public void SendMsg(string msg)
        {
            MoneyBoxDevice.Receive(msg);
        }

        /// <summary>Leaves the money box's Wi-Fi network.</summary>
        public void DisconnectWifi()
        {
            Console.WriteLine("[Wi-Fi] the phone leaves the money box's network");
        }
    }
}
