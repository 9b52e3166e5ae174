// Stand-in of the app's server: the routes of update-service.example, the update check
// (/version/checkUpdate2, signed like the pet calls) and the download of the offered package
// (GET /download/app-<versionName>.apk, with byte ranges), both from the settings.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    /// <summary>The update host's routes.</summary>
    public static class UpdateRoutes
    {
        /// <summary>Answers a request on update-service.example.</summary>
        public static Reply Serve(ServerState s, Call c)
        {
            ServerSettings set = s.Settings;
            if (c.Method == "POST" && c.Path == "/version/checkUpdate2")
            {
                try
                {
                    // Signed like the pet calls, but asked before anyone logs in: machineCode may be "".
                    PetRoutes.Authenticate(s, c, false);
                    int code = c.Int("versionCode", 0);
                    bool need = set.VersionCode > code;
                    byte[] package = Images.Package(set);
                    JsonObject content = new JsonObject
                    {
                        ["versionName"] = set.VersionName,
                        ["versionCode"] = set.VersionCode,
                        ["needToUpdate"] = need,
                        ["forceUpdate"] = need && set.ForceUpdate,
                        ["downloadUrl"] = "http://" + c.Authority + PackagePath(set),
                        ["size"] = package.Length.ToString(CultureInfo.InvariantCulture),
                        ["md5"] = Convert.ToHexStringLower(MD5.HashData(package)),
                        ["updateContent"] = set.UpdateContent,
                    };
                    JsonObject answer = new JsonObject { ["statusCode"] = 0, ["msg"] = "成功", ["content"] = content };
                    return Reply.Json(answer, "statusCode 0 offers " + set.VersionName + " (" + set.VersionCode + ")" + (need ? ", update" : ", up to date"));
                }
                catch (StandInError e)
                {
                    return Reply.Json(new JsonObject { ["statusCode"] = e.Code, ["msg"] = e.Message }, "statusCode " + e.Code + " " + e.Message);
                }
            }
            if ((c.Method == "GET" || c.Method == "HEAD") && c.Path == PackagePath(set))
            {
                return Download(Images.Package(set), c);
            }
            return Reply.NotFound();
        }

        static string PackagePath(ServerSettings set)
        {
            return "/download/app-" + Uri.EscapeDataString(set.VersionName) + ".apk";
        }

        /// <summary>The package, or the part a "Range: bytes=a-b" header asks for.</summary>
        static Reply Download(byte[] package, Call c)
        {
            const string type = "application/vnd.android.package-archive";
            string range;
            long from, to;
            if (c.Headers.TryGetValue("Range", out range) && range.StartsWith("bytes=") && range.IndexOf(',') < 0)
            {
                string[] parts = range.Substring(6).Split('-');
                if (parts.Length == 2 && long.TryParse(parts[0], out from) && from < package.Length)
                {
                    to = parts[1] == "" || !long.TryParse(parts[1], out to) ? package.Length - 1 : Math.Min(to, package.Length - 1);
                    if (to >= from)
                    {
                        byte[] part = new byte[to - from + 1];
                        Array.Copy(package, from, part, 0, part.Length);
                        Reply r = Reply.Bytes(part, type, "206 bytes " + from + "-" + to + " of " + package.Length, 206);
                        r.Headers["Content-Range"] = "bytes " + from + "-" + to + "/" + package.Length;
                        r.Headers["Accept-Ranges"] = "bytes";
                        return r;
                    }
                }
                Reply bad = Reply.Bytes(new byte[0], type, "416 bad range " + range, 416);
                bad.Headers["Content-Range"] = "bytes */" + package.Length;
                return bad;
            }
            Reply whole = Reply.Bytes(package, type, "200 package " + package.Length + " bytes");
            whole.Headers["Accept-Ranges"] = "bytes";
            return whole;
        }
    }
}
