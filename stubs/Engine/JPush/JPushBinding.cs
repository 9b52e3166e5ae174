// Stand-in for the C# binding of the JPush push service's Unity plugin. There is no push
// service here: the binding records and prints what the app gives it. A notification being
// opened is played with the player's command "native JPushManager OnOpenNotification {...}".
using System;
using System.Collections.Generic;

namespace JPush
{
    /// <summary>The push service's entry points; each records what it is given.</summary>
    public static class JPushBinding
    {
        static readonly List<string> tags = new List<string>();

        /// <summary>Whether the app asked for the service's debug log.</summary>
        public static bool DebugEnabled { get; private set; }

        /// <summary>The object the service would call back (OnReceiveMessage, OnOpenNotification, ...); null before Init.</summary>
        public static string GameObjectName { get; private set; }

        /// <summary>The tags last set: the service sends a pushed message to the devices with a tag.</summary>
        public static IReadOnlyList<string> Tags
        {
            get { return tags.AsReadOnly(); }
        }

        /// <summary>The sequence number the app gave with the last tags.</summary>
        public static int TagsSequence { get; private set; }

        public static void SetDebug(bool enable)
        {
            DebugEnabled = enable;
            Console.WriteLine("[JPush] debug " + (enable ? "on" : "off"));
        }

        public static void Init(string gameObject)
        {
            GameObjectName = gameObject;
            Console.WriteLine("[JPush] started; callbacks go to " + gameObject);
        }

        /// <summary>Replaces the device's tags with these.</summary>
        public static void SetTags(int sequence, List<string> tags)
        {
            TagsSequence = sequence;
            JPushBinding.tags.Clear();
            if (tags != null)
            {
                JPushBinding.tags.AddRange(tags);
            }
            Console.WriteLine("[JPush] tags (sequence " + sequence + "): " + string.Join(", ", JPushBinding.tags));
        }
    }
}
