// Stand-in of the app's server: its whole state in memory (users and SMS codes, each user's dog
// and money-box account, feedback) and the actions of the people and devices on its side, which
// the /device/ routes and the tests call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace ServerStandIn
{
    /// <summary>
    /// Everything the server knows. Every public member locks <see cref="Sync"/>, which the routes
    /// also hold while they answer, so tests may call it while the app runs.
    /// </summary>
    public class ServerState
    {
        /// <summary>How long an SMS code stays good, in seconds.</summary>
        public const int CodeLifetime = 600;

        public readonly object Sync = new object();
        public readonly ServerSettings Settings;
        /// <summary>Where the server prints what it serves, sends and changes.</summary>
        public TextWriter Log = Console.Out;
        public readonly Dictionary<string, User> UsersById = new Dictionary<string, User>();
        public readonly Dictionary<string, User> UsersByPhone = new Dictionary<string, User>();
        public readonly Dictionary<string, SmsCode> Codes = new Dictionary<string, SmsCode>();
        public readonly List<Feedback> Feedbacks = new List<Feedback>();

        readonly Random random = new Random();
        int nextUser = 10001, nextDog = 1, nextMessage = 1, nextPicture = 1;

        public ServerState(ServerSettings settings)
        {
            Settings = settings ?? new ServerSettings();
        }

        /// <summary>Unix seconds now.</summary>
        public static long Now
        {
            get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
        }

        /// <summary>Prints one line of the server's output.</summary>
        public void Print(string line)
        {
            TextWriter log = Log;
            if (log != null)
            {
                lock (log)
                {
                    log.WriteLine("[server] " + line);
                    log.Flush();
                }
            }
        }

        // ---------------------------------------------------------------- users and SMS codes

        /// <summary>Checks a phone number: 11 digits starting with 1.</summary>
        public static void CheckPhone(string phone)
        {
            if (phone == null || !Regex.IsMatch(phone, "^1[0-9]{10}$"))
            {
                throw new StandInError(2010, "手机号格式不正确");
            }
        }

        /// <summary>Sends a fresh 6-digit code to the phone (printed as the SMS) and returns it.</summary>
        public string SendCode(string phone)
        {
            CheckPhone(phone);
            lock (Sync)
            {
                string code = random.Next(0, 1000000).ToString("D6");
                Codes[phone] = new SmsCode { Code = code, Sent = Now };
                Print("SMS to " + phone + ": " + code);
                return code;
            }
        }

        /// <summary>The code last sent to the phone and still good, or null.</summary>
        public string CodeFor(string phone)
        {
            lock (Sync)
            {
                SmsCode c;
                return phone != null && Codes.TryGetValue(phone, out c) && Now - c.Sent <= CodeLifetime ? c.Code : null;
            }
        }

        /// <summary>Checks the code sent to the phone and uses it up.</summary>
        public void UseCode(string phone, string code)
        {
            lock (Sync)
            {
                string sent = CodeFor(phone);
                if (sent == null)
                {
                    throw new StandInError(2014, "请先获取验证码");
                }
                if (code != sent)
                {
                    throw new StandInError(2013, "验证码错误");
                }
                Codes.Remove(phone);
            }
        }

        /// <summary>The user with this phone, or null.</summary>
        public User FindByPhone(string phone)
        {
            lock (Sync)
            {
                User u;
                return phone != null && UsersByPhone.TryGetValue(phone, out u) ? u : null;
            }
        }

        /// <summary>The user with this id; an unknown one is an error.</summary>
        public User GetUser(string id)
        {
            lock (Sync)
            {
                User u;
                if (string.IsNullOrEmpty(id) || !UsersById.TryGetValue(id, out u))
                {
                    throw new StandInError(2002, "用户不存在");
                }
                return u;
            }
        }

        /// <summary>Registers a phone whose code matches; it gets a user id and a money-box account.</summary>
        public User Register(string phone, string code)
        {
            CheckPhone(phone);
            lock (Sync)
            {
                if (UsersByPhone.ContainsKey(phone))
                {
                    throw new StandInError(2012, "该手机号已注册，请直接登录");
                }
                UseCode(phone, code);
                User u = new User { Id = (nextUser++).ToString(), Phone = phone };
                u.Box = new MoneyBox { Accid = u.Id, Tel = phone };
                UsersById[u.Id] = u;
                UsersByPhone[phone] = u;
                Print("registered " + phone + " as user " + u.Id);
                return u;
            }
        }

        /// <summary>
        /// Logs a registered phone in: with a code, the code must match; without one, it is the
        /// one-tap login of a phone the app remembers.
        /// </summary>
        public User Login(string phone, string code)
        {
            CheckPhone(phone);
            lock (Sync)
            {
                User u = FindByPhone(phone);
                if (u == null)
                {
                    throw new StandInError(2011, "该手机号还没有注册，现在注册吗？");
                }
                if (code != null)
                {
                    UseCode(phone, code);
                }
                return u;
            }
        }

        // ---------------------------------------------------------------- the dog

        /// <summary>The dog bound to the user; none is error 2022.</summary>
        public Dog DogOf(string userId)
        {
            lock (Sync)
            {
                Dog d = GetUser(userId).Dog;
                if (d == null)
                {
                    throw new StandInError(2022, "还没有绑定机器狗");
                }
                return d;
            }
        }

        /// <summary>The dog bound to the user that is on line; off line is error 2023.</summary>
        public Dog OnlineDogOf(string userId)
        {
            Dog d = DogOf(userId);
            if (!d.Online)
            {
                throw new StandInError(2023, "机器狗不在线");
            }
            return d;
        }

        /// <summary>Keeps and prints a command given to the dog.</summary>
        public void Command(Dog d, string command)
        {
            lock (Sync)
            {
                d.Commands.Add(command);
                Print("dog " + d.MachineCode + " <- " + command);
            }
        }

        /// <summary>
        /// Device action: the dog that scanned the QR text <c>ssid=…&amp;pwd=…&amp;userId=…</c> joins
        /// that Wi-Fi and binds itself to the user with a new machine code (a dog bound before is
        /// let go). Returns the dog.
        /// </summary>
        public Dog BindDog(string qr)
        {
            // The app writes the text unescaped, so the user id is taken after the last "&userId=".
            int at = qr == null ? -1 : qr.LastIndexOf("&userId=", StringComparison.Ordinal);
            if (qr == null || !qr.StartsWith("ssid=") || at < 0 || qr.IndexOf("&pwd=", StringComparison.Ordinal) < 0)
            {
                throw new StandInError(2020, "二维码内容不对");
            }
            string userId = qr.Substring(at + 8);
            string ssid = qr.Substring(5, qr.IndexOf("&pwd=", StringComparison.Ordinal) - 5);
            lock (Sync)
            {
                User u = GetUser(userId);
                if (u.Dog != null)
                {
                    Print("dog " + u.Dog.MachineCode + " unbound from user " + u.Id + " (a new dog binds)");
                }
                int n = nextDog++;
                Dog d = new Dog { MachineCode = "DOG" + n.ToString("D6"), OwnerId = u.Id, Ssid = ssid };
                d.StreamCid = (70000000 + n * 7919).ToString();
                d.StreamUser = "dog" + n.ToString("D6");
                d.StreamPassword = random.Next(0, 100000000).ToString("D8");
                string[] songs = { "小星星", "两只老虎", "生日快乐", "找朋友", "拔萝卜" };
                for (int i = 0; i < songs.Length; i++)
                {
                    d.Songs.Add(new Song { ShowId = 101 + i, Name = songs[i] });
                }
                u.Dog = d;
                Print("dog " + d.MachineCode + " joined Wi-Fi \"" + ssid + "\" and bound itself to user " + u.Id
                    + " (on line, battery " + d.Percentage + "%, volume " + d.Volume + ", " + d.Songs.Count + " songs)");
                return d;
            }
        }

        /// <summary>
        /// Device action: the user's dog goes on (1) or off (0) line and reports its battery
        /// (charge 1 while charging, level 0..5, percentage 0..100; level follows the percentage
        /// when not given); its body stats may be set too (0..60). Null leaves a value as it is.
        /// </summary>
        public Dog SetDogState(string userId, int? online = null, int? charge = null, int? level = null, int? percentage = null,
            int? vigor = null, int? health = null, int? mood = null, int? growing = null)
        {
            lock (Sync)
            {
                Dog d = DogOf(userId);
                List<string> changed = new List<string>();
                if (online != null)
                {
                    d.Online = online.Value != 0;
                    if (!d.Online)
                    {
                        d.Live = false;
                        d.Playing = "";
                    }
                    changed.Add(d.Online ? "on line" : "off line");
                }
                if (charge != null)
                {
                    d.Charge = charge.Value == 1 ? 1 : 0;
                    changed.Add("charge " + d.Charge);
                }
                if (percentage != null)
                {
                    d.Percentage = Math.Clamp(percentage.Value, 0, 100);
                    d.Level = level == null ? d.Percentage / 20 : d.Level;
                    changed.Add("percentage " + d.Percentage);
                }
                if (level != null)
                {
                    d.Level = Math.Clamp(level.Value, 0, 5);
                }
                if (level != null || percentage != null)
                {
                    changed.Add("level " + d.Level);
                }
                d.Vigor = Stat(vigor, d.Vigor, "vigor", changed);
                d.Health = Stat(health, d.Health, "health", changed);
                d.Mood = Stat(mood, d.Mood, "mood", changed);
                d.Growing = Stat(growing, d.Growing, "growing", changed);
                Print("dog " + d.MachineCode + " of user " + d.OwnerId + ": " + (changed.Count > 0 ? string.Join(", ", changed) : "nothing changed"));
                return d;
            }
        }

        static int Stat(int? value, int old, string name, List<string> changed)
        {
            if (value == null)
            {
                return old;
            }
            int v = Math.Clamp(value.Value, 0, 60);
            changed.Add(name + " " + v);
            return v;
        }

        /// <summary>Device action: the user's dog (on line) takes a snapshot. Returns it.</summary>
        public Snapshot TakeSnapshot(string userId)
        {
            lock (Sync)
            {
                Dog d = OnlineDogOf(userId);
                Snapshot s = new Snapshot { Id = "P" + (nextPicture++).ToString("D5"), TimeMs = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
                d.Snapshots.Add(s);
                Print("dog " + d.MachineCode + " took snapshot " + s.Id + " (" + d.Snapshots.Count + " kept)");
                return s;
            }
        }

        /// <summary>The snapshot with this id, of any dog, or null.</summary>
        public Snapshot FindSnapshot(string id)
        {
            lock (Sync)
            {
                foreach (User u in UsersById.Values)
                {
                    if (u.Dog != null)
                    {
                        Snapshot s = u.Dog.Snapshots.Find(p => p.Id == id);
                        if (s != null)
                        {
                            return s;
                        }
                    }
                }
                return null;
            }
        }

        // ---------------------------------------------------------------- the money box

        /// <summary>The money-box account of the user with this accid (its interest settled); unknown is error 2102.</summary>
        public MoneyBox BoxOf(string accid)
        {
            lock (Sync)
            {
                User u;
                if (string.IsNullOrEmpty(accid) || !UsersById.TryGetValue(accid, out u))
                {
                    throw new StandInError(2102, "账户不存在");
                }
                u.Box.Settle(Now, Print);
                return u.Box;
            }
        }

        /// <summary>Adds a message to the account and returns it.</summary>
        public BoxMessage AddMessage(MoneyBox box, int type, int value, string tag, long appointedTime, string appointedMsg)
        {
            lock (Sync)
            {
                BoxMessage m = new BoxMessage
                {
                    Id = "M" + (nextMessage++).ToString("D5"), Type = type, Value = value, Tag = tag ?? "",
                    CreateTime = Now, AppointedTime = appointedTime, AppointedMsg = appointedMsg ?? "",
                };
                box.Messages.Add(m);
                box.Changed = true;
                return m;
            }
        }

        /// <summary>
        /// Device action: a child asks on the money box to put money in ("pay") or take it out
        /// ("get"); a Pay or Get message waits for the parent. A withdrawal must be within the
        /// balance and not below the minimum. Returns the message.
        /// </summary>
        public BoxMessage RequestMoney(string accid, string type, int value)
        {
            lock (Sync)
            {
                MoneyBox box = BoxOf(accid);
                int t = type == "pay" ? BoxMessage.Pay : type == "get" ? BoxMessage.Get : 0;
                if (t == 0 || value <= 0)
                {
                    throw new StandInError(2103, "参数错误");
                }
                if (t == BoxMessage.Get && value > box.Balance)
                {
                    throw new StandInError(2105, "余额不足");
                }
                if (t == BoxMessage.Get && value < box.LimitValue)
                {
                    throw new StandInError(2106, "低于最低取款额");
                }
                BoxMessage m = AddMessage(box, t, value, "", 0, "");
                Print("money box " + accid + ": child asks to " + (t == BoxMessage.Pay ? "put in " : "take out ") + value + " (message " + m.Id + ")");
                return m;
            }
        }

        /// <summary>Device action: the money box reports on line for the account (wifiState 1).</summary>
        public MoneyBox PiggybankOnline(string accid, string piggybankId)
        {
            lock (Sync)
            {
                MoneyBox box = BoxOf(accid);
                if (string.IsNullOrEmpty(piggybankId))
                {
                    throw new StandInError(2103, "参数错误");
                }
                box.PiggybankId = piggybankId;
                box.WifiState = 1;
                box.Changed = true;
                Print("money box " + accid + ": box " + piggybankId + " on line (wifiState 1)");
                return box;
            }
        }

        /// <summary>Device action: the account's promise falls due now. Returns it.</summary>
        public BoxMessage PromiseDue(string accid)
        {
            lock (Sync)
            {
                MoneyBox box = BoxOf(accid);
                BoxMessage m = box.Promise();
                if (m == null)
                {
                    throw new StandInError(2104, "没有约定");
                }
                m.AppointedTime = Math.Min(m.AppointedTime, Now - 1);
                box.Changed = true;
                Print("money box " + accid + ": promise " + m.Id + " \"" + m.AppointedMsg + "\" is due");
                return m;
            }
        }
    }
}
