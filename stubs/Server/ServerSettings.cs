// Stand-in of the app's server: its settings (port, the app's signing constants, and the app
// version it offers with its package), read from the command line and the environment.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ServerStandIn
{
    /// <summary>
    /// What a run of the stand-in can be told. The command line wins over the environment; tests
    /// make one and change its fields before or while the server runs.
    /// </summary>
    public class ServerSettings
    {
        /// <summary>Port on 127.0.0.1 (<c>--port</c>, <c>SERVER_PORT</c>); 0 picks a free one.</summary>
        public int Port = 5080;

        /// <summary>The channel the app signs with (<c>SERVER_CHANNEL_NUM</c>).</summary>
        public string ChannelNum = "CHANNEL_NUM_PLACEHOLDER";

        /// <summary>The key of the app's HMAC-SHA256 signature (<c>SERVER_SECRET_KEY</c>).</summary>
        public string SecretKey = "SECRET_KEY_PLACEHOLDER";

        /// <summary>Version offered by the update check (<c>--version-name</c>, <c>UPDATE_VERSION_NAME</c>).</summary>
        public string VersionName = "1.1.0";

        /// <summary>Its version code (<c>--version-code</c>, <c>UPDATE_VERSION_CODE</c>); newer than the app's when larger.</summary>
        public int VersionCode = 2;

        /// <summary>Whether the offered version must be taken (<c>--force-update</c>, <c>UPDATE_FORCE</c>=1).</summary>
        public bool ForceUpdate;

        /// <summary>Bytes of the generated package (<c>--package-size</c>, <c>UPDATE_PACKAGE_SIZE</c>).</summary>
        public int PackageSize = 64 * 1024;

        /// <summary>What the update brings (<c>--update-content</c>, <c>UPDATE_CONTENT</c>).</summary>
        public string UpdateContent = "1. 新增狗狗表情\n2. 修复已知问题";

        /// <summary>
        /// Settings from the environment, then the command line (<c>--name value</c> or
        /// <c>--name=value</c>). Unknown or malformed values stop the start with a message.
        /// </summary>
        public static ServerSettings Read(string[] args)
        {
            ServerSettings s = new ServerSettings();
            Dictionary<string, string> values = new Dictionary<string, string>();
            string[,] env =
            {
                { "SERVER_PORT", "port" }, { "SERVER_CHANNEL_NUM", "channel-num" }, { "SERVER_SECRET_KEY", "secret-key" },
                { "UPDATE_VERSION_NAME", "version-name" }, { "UPDATE_VERSION_CODE", "version-code" },
                { "UPDATE_FORCE", "force-update" }, { "UPDATE_PACKAGE_SIZE", "package-size" }, { "UPDATE_CONTENT", "update-content" },
            };
            for (int i = 0; i < env.GetLength(0); i++)
            {
                string v = Environment.GetEnvironmentVariable(env[i, 0]);
                if (!string.IsNullOrEmpty(v))
                {
                    values[env[i, 1]] = v;
                }
            }
            for (int i = 0; args != null && i < args.Length; i++)
            {
                string a = args[i];
                if (!a.StartsWith("--"))
                {
                    throw new ArgumentException("unexpected argument: " + a);
                }
                string name = a.Substring(2);
                string value;
                int eq = name.IndexOf('=');
                if (eq >= 0)
                {
                    value = name.Substring(eq + 1);
                    name = name.Substring(0, eq);
                }
                else if (name == "force-update" && (i + 1 >= args.Length || args[i + 1].StartsWith("--")))
                {
                    value = "1";
                }
                else if (i + 1 < args.Length)
                {
                    value = args[++i];
                }
                else
                {
                    throw new ArgumentException("missing value for --" + name);
                }
                values[name] = value;
            }
            foreach (KeyValuePair<string, string> kv in values)
            {
                string v = kv.Value;
                switch (kv.Key)
                {
                    case "port": s.Port = Number(kv.Key, v, 0, 65535); break;
                    case "channel-num": s.ChannelNum = v; break;
                    case "secret-key": s.SecretKey = v; break;
                    case "version-name": s.VersionName = v; break;
                    case "version-code": s.VersionCode = Number(kv.Key, v, 0, int.MaxValue); break;
                    case "force-update": s.ForceUpdate = v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase); break;
                    case "package-size": s.PackageSize = Number(kv.Key, v, 1, 64 * 1024 * 1024); break;
                    case "update-content": s.UpdateContent = v.Replace("\\n", "\n"); break;
                    default: throw new ArgumentException("unknown setting --" + kv.Key);
                }
            }
            return s;
        }

        static int Number(string name, string v, int min, int max)
        {
            int n;
            if (!int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) || n < min || n > max)
            {
                throw new ArgumentException("--" + name + " must be a whole number from " + min + " to " + max + ": " + v);
            }
            return n;
        }
    }
}
