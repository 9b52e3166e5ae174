// Stand-in of the app's server: the path-style routes of pet-service.example (users, the dog's
// binding, settings, play, feeding, company, live video, guard mode, snapshots). Form fields in,
// {"statusCode":0,"msg":…,"content":…} out; all but /user/* must carry the app's signed headers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    /// <summary>The path-style routes, each computing its content from the state.</summary>
    public static class PetRoutes
    {
        static readonly string[] AiServices = { "POEM", "STORY", "SONG", "JOKE", "CHINESE_STUDY" };
        static readonly string[] Emotions = { "HAPPY", "COQUETTISH", "HOWL", "ALERT", "CUTE", "GRIEVANCE" };
        static readonly string[] AccompanyTypes = { "FAMILY", "PET", "NONE" };
        static readonly string[] PlayControls = { "STOP", "PAUSE", "RESUME" };

        /// <summary>Vigor, health, mood, growing changes of each food and care (clamped 0..60).</summary>
        static readonly Dictionary<string, int[]> Foods = new Dictionary<string, int[]>
        {
            { "BUN", new[] { 6, 3, 1, 2 } },
            { "EGG", new[] { 3, 5, 1, 4 } },
            { "CHILI", new[] { 8, -2, -4, 0 } },
            { "DOG_FOOD", new[] { 8, 5, 2, 3 } },
            { "BONE", new[] { 2, 1, 10, 1 } },
            { "CHICKEN", new[] { 6, 6, 4, 5 } },
            { "WATER", new[] { 2, 3, 0, 0 } },
            { "FACE", new[] { 0, 1, 4, 0 } },
            { "BATH", new[] { -2, 4, 3, 0 } },
            { "BRUSH_TEETH", new[] { 0, 5, -1, 0 } },
        };

        delegate JsonNode Handler(ServerState s, Call c);

        static readonly Dictionary<string, Handler> Routes = new Dictionary<string, Handler>
        {
            { "/user/requestVerificationCode", RequestCode },
            { "/user/register", Register },
            { "/user/login", Login },
            { "/machine/getBindingMachine", GetBindingMachine },
            { "/machine/unbindMachine", UnbindMachine },
            { "/setting/getPowerInfo", GetPowerInfo },
            { "/setting/getVolume", (s, c) => new JsonObject { ["volumeLevel"] = s.DogOf(c.User.Id).Volume } },
            { "/setting/setVolume", SetVolume },
            { "/setting/submitFeedback", SubmitFeedback },
            { "/entertainment/action", (s, c) => Order(s, c, "action " + c.Need("action"), null) },
            { "/entertainment/getTalentShowList", GetSongs },
            { "/entertainment/talentShow", PlaySong },
            { "/entertainment/showControl", (s, c) => Order(s, c, "song " + OneOf(c, "showControl", PlayControls), StopOrKeep(c, "showControl")) },
            { "/entertainment/openQa", (s, c) => Order(s, c, "open Q&A", "Q&A") },
            { "/entertainment/openAi", (s, c) => Order(s, c, "open " + OneOf(c, "aiService", AiServices), c.Field("aiService")) },
            { "/entertainment/aiControl", (s, c) => Order(s, c, "spoken content " + OneOf(c, "aiControl", PlayControls), StopOrKeep(c, "aiControl")) },
            { "/machine/getMachineBodyInfo", (s, c) => Body(s.DogOf(c.User.Id)) },
            { "/feed/feed", Feed },
            { "/accompany/showEmotion", (s, c) => Order(s, c, "emotion " + OneOf(c, "emotion", Emotions), null) },
            { "/accompany/setAccompanyType", SetAccompanyType },
            { "/accompany/getAccompanyType", (s, c) => new JsonObject { ["accompanyType"] = s.DogOf(c.User.Id).AccompanyType } },
            { "/accompany/motionControl", Motion },
            { "/accompany/headMotionControl", (s, c) => Order(s, c, "head direction " + c.Int("direction"), null) },
            { "/live/liveControl", LiveControl },
            { "/watchdog/getWatchdogTime", GetWatchTime },
            { "/watchdog/setWatchdogTime", SetWatchTime },
            { "/watchdog/getWatchdogStatus", (s, c) => new JsonObject { ["turnOn"] = s.DogOf(c.User.Id).WatchOn } },
            { "/watchdog/setWatchdogStatus", SetWatchStatus },
            { "/live/getPictureList", GetPictures },
        };

        /// <summary>Answers a POST on pet-service.example.</summary>
        public static Reply Serve(ServerState s, Call c)
        {
            Handler h;
            if (!Routes.TryGetValue(c.Path, out h))
            {
                return Reply.NotFound();
            }
            JsonObject answer;
            try
            {
                if (!c.Path.StartsWith("/user/"))
                {
                    c.User = Authenticate(s, c, true);
                }
                JsonNode content = h(s, c) ?? new JsonObject();
                answer = new JsonObject { ["statusCode"] = 0, ["msg"] = "成功", ["content"] = content };
                foreach (KeyValuePair<string, JsonNode> kv in c.Extra)
                {
                    answer[kv.Key] = kv.Value == null ? null : kv.Value.DeepClone();
                }
                return Reply.Json(answer, "statusCode 0");
            }
            catch (StandInError e)
            {
                answer = new JsonObject { ["statusCode"] = e.Code, ["msg"] = e.Message };
                return Reply.Json(answer, "statusCode " + e.Code + " " + e.Message);
            }
        }

        /// <summary>Lowercase hex HMAC-SHA256 (UTF-8) of the message, as the app signs.</summary>
        public static string Signature(string message, string key)
        {
            byte[] mac = HMACSHA256.HashData(Encoding.UTF8.GetBytes(key ?? ""), Encoding.UTF8.GetBytes(message ?? ""));
            return Convert.ToHexStringLower(mac);
        }

        /// <summary>
        /// Checks the signed headers: the app's channel and signature = HMAC(channelNum +
        /// machineCode + timestamp). With needUser, machineCode must be a user id (error 2002).
        /// </summary>
        public static User Authenticate(ServerState s, Call c, bool needUser)
        {
            string channel, user, timestamp, signature;
            c.Headers.TryGetValue("channelNum", out channel);
            c.Headers.TryGetValue("timestamp", out timestamp);
            c.Headers.TryGetValue("signature", out signature);
            if (!c.Headers.TryGetValue("machineCode", out user))
            {
                user = "";
            }
            long ts;
            if (string.IsNullOrEmpty(channel) || string.IsNullOrEmpty(signature) || !long.TryParse(timestamp, out ts))
            {
                throw new StandInError(2001, "签名错误：缺少签名");
            }
            if (channel != s.Settings.ChannelNum)
            {
                throw new StandInError(2001, "签名错误：渠道号不对");
            }
            if (!string.Equals(signature, Signature(channel + user + timestamp, s.Settings.SecretKey), StringComparison.OrdinalIgnoreCase))
            {
                throw new StandInError(2001, "签名错误");
            }
            return needUser ? s.GetUser(user) : null;
        }

        /// <summary>Answers a GET: the snapshots' images at /live/picture/ID.png.</summary>
        public static Reply ServeFile(ServerState s, Call c)
        {
            const string prefix = "/live/picture/";
            if (c.Path.StartsWith(prefix) && c.Path.EndsWith(".png"))
            {
                string id = c.Path.Substring(prefix.Length, c.Path.Length - prefix.Length - 4);
                Snapshot shot = s.FindSnapshot(id);
                if (shot != null)
                {
                    byte[] png = Images.Snapshot(shot);
                    return Reply.Bytes(png, "image/png", "200 image " + png.Length + " bytes");
                }
            }
            return Reply.NotFound();
        }

        // ---------------------------------------------------------------- users

        static JsonNode RequestCode(ServerState s, Call c)
        {
            s.SendCode(c.Field("phoneNum"));
            return null;
        }

        static JsonNode Register(ServerState s, Call c)
        {
            User u = s.Register(c.Field("phoneNum"), c.Field("verificationCode") ?? "");
            return new JsonObject { ["userId"] = u.Id };
        }

        static JsonNode Login(ServerState s, Call c)
        {
            User u = s.Login(c.Field("phoneNum"), c.Field("verificationCode"));
            s.Print("user " + u.Id + " (" + u.Phone + ") logged in" + (c.Field("verificationCode") == null ? " with the remembered phone" : " with an SMS code"));
            return new JsonObject { ["userId"] = u.Id };
        }

        // ---------------------------------------------------------------- the dog's home

        static JsonNode GetBindingMachine(ServerState s, Call c)
        {
            Dog d = c.User.Dog;
            return new JsonObject { ["machineCode"] = d == null ? "" : d.MachineCode };
        }

        static JsonNode UnbindMachine(ServerState s, Call c)
        {
            Dog d = s.DogOf(c.User.Id);
            c.User.Dog = null;
            s.Print("dog " + d.MachineCode + " unbound from user " + c.User.Id);
            return null;
        }

        static JsonNode GetPowerInfo(ServerState s, Call c)
        {
            Dog d = s.OnlineDogOf(c.User.Id);
            return new JsonObject { ["charge"] = d.Charge, ["level"] = d.Level, ["percentage"] = d.Percentage };
        }

        static JsonNode SetVolume(ServerState s, Call c)
        {
            int level = c.Int("volumeLevel");
            if (level < 1 || level > 3)
            {
                throw new StandInError(2020, "音量只能是1到3");
            }
            Dog d = s.DogOf(c.User.Id);
            d.Volume = level;
            s.Command(d, "volume " + level);
            return null;
        }

        static JsonNode SubmitFeedback(ServerState s, Call c)
        {
            Feedback f = new Feedback { UserId = c.User.Id, Text = c.Need("feedback"), Contact = c.Need("contact"), Time = ServerState.Now };
            s.Feedbacks.Add(f);
            s.Print("feedback from user " + f.UserId + " (contact " + f.Contact + "): " + f.Text);
            return null;
        }

        // ---------------------------------------------------------------- playing

        /// <summary>The field, which must be one of the words.</summary>
        static string OneOf(Call c, string name, string[] words)
        {
            string v = c.Need(name);
            if (Array.IndexOf(words, v) < 0)
            {
                throw new StandInError(2020, "参数不对：" + name + "=" + v);
            }
            return v;
        }

        /// <summary>"" (stops what plays) for STOP, else null (keeps it).</summary>
        static string StopOrKeep(Call c, string name)
        {
            return c.Field(name) == "STOP" ? "" : null;
        }

        /// <summary>Gives the on-line dog a command; playing, when not null, is what it now does.</summary>
        static JsonNode Order(ServerState s, Call c, string command, string playing)
        {
            Dog d = s.OnlineDogOf(c.User.Id);
            if (playing != null)
            {
                d.Playing = playing;
            }
            s.Command(d, command);
            return null;
        }

        static JsonNode GetSongs(ServerState s, Call c)
        {
            JsonArray list = new JsonArray();
            foreach (Song song in s.DogOf(c.User.Id).Songs)
            {
                list.Add(new JsonObject { ["showId"] = song.ShowId, ["songName"] = song.Name });
            }
            return list;
        }

        static JsonNode PlaySong(ServerState s, Call c)
        {
            int id = c.Int("showId");
            Song song = s.DogOf(c.User.Id).Songs.Find(x => x.ShowId == id);
            if (song == null)
            {
                throw new StandInError(2031, "没有这首歌");
            }
            return Order(s, c, "sing " + id + " " + song.Name, "song " + song.Name);
        }

        static JsonObject Body(Dog d)
        {
            return new JsonObject { ["vigor"] = d.Vigor, ["health"] = d.Health, ["mood"] = d.Mood, ["growing"] = d.Growing };
        }

        static JsonNode Feed(ServerState s, Call c)
        {
            string food = c.Need("food");
            int[] rule;
            if (!Foods.TryGetValue(food, out rule))
            {
                throw new StandInError(2032, "没有这种食物");
            }
            Dog d = s.DogOf(c.User.Id);
            d.Vigor = Math.Clamp(d.Vigor + rule[0], 0, 60);
            d.Health = Math.Clamp(d.Health + rule[1], 0, 60);
            d.Mood = Math.Clamp(d.Mood + rule[2], 0, 60);
            d.Growing = Math.Clamp(d.Growing + rule[3], 0, 60);
            s.Command(d, "feed " + food + " -> vigor " + d.Vigor + ", health " + d.Health + ", mood " + d.Mood + ", growing " + d.Growing);
            return null;
        }

        static JsonNode SetAccompanyType(ServerState s, Call c)
        {
            string type = OneOf(c, "accompanyType", AccompanyTypes);
            Dog d = s.DogOf(c.User.Id);
            d.AccompanyType = type;
            s.Command(d, "company " + type);
            return null;
        }

        static JsonNode Motion(ServerState s, Call c)
        {
            int angle = c.Int("angle", -1, 359);
            string msg = c.Field("msg") ?? "";
            return Order(s, c, (angle < 0 ? "stop moving" : "move towards " + angle + "°") + (msg != "" ? " (" + msg + ")" : ""), null);
        }

        static JsonNode LiveControl(ServerState s, Call c)
        {
            string cmd = OneOf(c, "liveControl", new[] { "PLAY", "STOP" });
            Dog d = cmd == "PLAY" ? s.OnlineDogOf(c.User.Id) : s.DogOf(c.User.Id);
            d.Live = cmd == "PLAY";
            s.Command(d, "live video " + cmd + " (stream " + d.StreamCid + ")");
            return new JsonObject { ["cid"] = d.StreamCid, ["username"] = d.StreamUser, ["password"] = d.StreamPassword };
        }

        // ---------------------------------------------------------------- guard mode and snapshots

        static JsonNode GetWatchTime(ServerState s, Call c)
        {
            Dog d = s.DogOf(c.User.Id);
            return new JsonObject { ["timeType"] = d.WatchTimeType, ["beginTime"] = d.WatchBegin, ["endTime"] = d.WatchEnd };
        }

        static JsonNode SetWatchTime(ServerState s, Call c)
        {
            string type = OneOf(c, "timeType", new[] { "PERIOD", "EVERY_DAY" });
            string format = type == "PERIOD" ? "yyyy-MM-dd HH:mm" : "HH:mm";
            string begin = c.Need("beginTime"), end = c.Need("endTime");
            DateTime b, e;
            if (!DateTime.TryParseExact(begin, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out b)
                || !DateTime.TryParseExact(end, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out e))
            {
                throw new StandInError(2041, "时间格式不对，应为" + format);
            }
            if (type == "PERIOD" && e <= b)
            {
                throw new StandInError(2042, "结束时间要晚于开始时间");
            }
            Dog d = s.DogOf(c.User.Id);
            d.WatchTimeType = type;
            d.WatchBegin = begin;
            d.WatchEnd = end;
            s.Command(d, "guard schedule " + type + " " + begin + " - " + end);
            return null;
        }

        static JsonNode SetWatchStatus(ServerState s, Call c)
        {
            int on = c.Int("turnOn", 0, 1);
            Dog d = s.DogOf(c.User.Id);
            d.WatchOn = on;
            string when = (d.WatchTimeType == "EVERY_DAY" ? "每天 " : "") + d.WatchBegin + " 至 " + d.WatchEnd;
            string msg = on == 1 ? "守护模式已开启（" + when + "）" : "守护模式已关闭";
            s.Command(d, "guard " + (on == 1 ? "on" : "off"));
            return new JsonObject { ["msg"] = msg };
        }

        static JsonNode GetPictures(ServerState s, Call c)
        {
            int pageNum = c.Int("pageNum", 1);
            int pageSize = c.Int("pageSize", 1, 100);
            Dog d = s.DogOf(c.User.Id);
            int count = d.Snapshots.Count;
            int totalPages = (count + pageSize - 1) / pageSize;
            JsonArray list = new JsonArray();
            // Newest first.
            for (int i = (pageNum - 1) * pageSize; i < Math.Min(count, pageNum * pageSize); i++)
            {
                Snapshot shot = d.Snapshots[count - 1 - i];
                list.Add(new JsonObject
                {
                    ["picId"] = shot.Id,
                    ["timestamp"] = shot.TimeMs.ToString(CultureInfo.InvariantCulture),
                    ["picUrl"] = "http://" + c.Authority + "/live/picture/" + shot.Id + ".png",
                });
            }
            c.Extra["page"] = new JsonObject { ["totalPages"] = totalPages, ["pageNum"] = pageNum, ["pageSize"] = pageSize, ["totalElements"] = count };
            return list;
        }
    }
}
