// Stand-in for the money box (the "piggybank" device) that the phone talks to over the box's own
// Wi-Fi network while putting it on the home Wi-Fi: it reads the frames the app sends, answers
// each one it understands with its acknowledgement, and once it has its account id reports itself
// on line to the server stand-in at the setting DEVICE_SERVER.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using com.unity3d.player;
using UnityEngine.Networking;

namespace EngineHost
{
    /// <summary>
    /// The money box. A frame is hex text: 55, the command n, the length, then the data:
    /// 55 01 the Wi-Fi name, 55 02 its password (both GB2312), 55 03 the server address (4 bytes
    /// of IP and 2 of port), 55 04 the account id, 55 05 the time (hour, minute, second).
    /// Each frame it understands is acknowledged, the next frame, with
    /// "getmsg" + "AA" + (0x80|n) + "01" + "00" to InternalMsgManager.GetInternalMsg.
    /// </summary>
    internal static class MoneyBoxDevice
    {
        /// <summary>The app's object that takes the phone's messages from the box.</summary>
        const string AppObject = "InternalMsgManager";
        const string AppMethod = "GetInternalMsg";
        const string DefaultId = "PB000001";

        /// <summary>The box talks to the server directly, not through the phone's proxy.</summary>
        static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>The box's own 8-character id: the setting PIGGYBANK_ID, else PB000001.</summary>
        static string Id
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("PIGGYBANK_ID");
                if (string.IsNullOrEmpty(id))
                {
                    return DefaultId;
                }
                if (id.Length != 8)
                {
                    Console.WriteLine("[Money box] PIGGYBANK_ID must have 8 characters; using " + DefaultId);
                    return DefaultId;
                }
                return id;
            }
        }

        /// <summary>A frame from the phone.</summary>
        internal static void Receive(string hex)
        {
            byte[] frame;
            try
            {
                frame = Convert.FromHexString(hex ?? "");
            }
            catch (FormatException)
            {
                frame = null;
            }
            if (frame == null || frame.Length < 3 || frame[0] != 0x55 || frame.Length != 3 + frame[2])
            {
                Console.WriteLine("[Money box] ignores the frame " + hex);
                return;
            }
            int n = frame[1];
            byte[] data = new byte[frame[2]];
            Array.Copy(frame, 3, data, 0, data.Length);
            Encoding gb = Encoding.GetEncoding("GB2312");
            switch (n)
            {
                case 1:
                    // The box announces its id ("getId" + its 8 characters) when the phone starts a
                    // hand-over, that is with the first frame of each attempt, the Wi-Fi name (the
                    // app's SettingComplete always starts with it), and before acknowledging it.
                    // From the code: InternalMsgManager takes "getId" apart from the "getmsg"
                    // answers, at any time, into GameData.PiggyID, and UIMain listens for GetPiggyId
                    // among the hand-over's messages (beside PiggyFound), so the id belongs to the
                    // start of the box's session with the phone. Nothing reads it later, so this
                    // choice of moment changes nothing the app does.
                    UnityPlayer.UnitySendMessage(AppObject, AppMethod, "getId" + Id);
                    Console.WriteLine("[Money box] Wi-Fi name \"" + gb.GetString(data) + "\"");
                    break;
                case 2:
                    Console.WriteLine("[Money box] Wi-Fi password (" + gb.GetString(data).Length + " characters)");
                    break;
                case 3:
                    if (data.Length != 6)
                    {
                        Console.WriteLine("[Money box] ignores the frame " + hex);
                        return;
                    }
                    Console.WriteLine("[Money box] told the server address " + data[0] + "." + data[1] + "." + data[2] + "." + data[3]
                        + ":" + ((data[4] << 8) | data[5]) + " (it reports to DEVICE_SERVER instead)");
                    break;
                case 4:
                    {
                        string accid = gb.GetString(data);
                        Console.WriteLine("[Money box] account id " + accid);
                        ReportOnline(accid);
                        break;
                    }
                case 5:
                    if (data.Length != 3)
                    {
                        Console.WriteLine("[Money box] ignores the frame " + hex);
                        return;
                    }
                    Console.WriteLine("[Money box] clock set to " + data[0].ToString("D2") + ":" + data[1].ToString("D2") + ":" + data[2].ToString("D2"));
                    break;
                default:
                    Console.WriteLine("[Money box] ignores the frame " + hex);
                    return;
            }
            UnityPlayer.UnitySendMessage(AppObject, AppMethod, "getmsg" + "AA" + (0x80 | n).ToString("X2") + "01" + "00");
        }

        /// <summary>POST {DEVICE_SERVER}/device/piggybank/online with the account id and the box's id.</summary>
        static void ReportOnline(string accid)
        {
            string server = Environment.GetEnvironmentVariable("DEVICE_SERVER");
            if (string.IsNullOrEmpty(server))
            {
                Console.WriteLine("[Money box] could not report on line: the setting DEVICE_SERVER is not set");
                return;
            }
            string url = server.TrimEnd('/') + "/device/piggybank/online";
            string id = Id;
            UnityWebRequest.RunInBackground("Money box", async () =>
            {
                FormUrlEncodedContent form = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("accid", accid),
                    new KeyValuePair<string, string>("piggybankId", id),
                });
                using (HttpResponseMessage resp = await http.PostAsync(url, form))
                {
                    Console.WriteLine("[Money box] reported on line to " + url + " as " + id + " for account " + accid
                        + ": " + (int)resp.StatusCode);
                }
            });
        }
    }
}
