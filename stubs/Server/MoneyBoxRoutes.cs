// Stand-in of the app's server: the module/action routes posted to the bare pet-service.example
// (the money-box account, SMS codes and password recovery). Fields module, action, gmt and
// token = MD5("appuser:" + gmt + ":#VallaLor#:" + action) come with each; answers carry
// "errcode":200 on success.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    /// <summary>The module/action routes, each computing its answer from the state.</summary>
    public static class MoneyBoxRoutes
    {
        delegate JsonObject Handler(ServerState s, Call c);

        static readonly Dictionary<string, Handler> Actions = new Dictionary<string, Handler>
        {
            { "get_phone_code", SendCode },
            { "findback_pass", FindbackPass },
            { "ask_user_data", AskUserData },
            { "ask_msg_status", (s, c) => new JsonObject { ["status"] = Box(s, c).Changed ? 1 : 0 } },
            { "confirm_pay_money_msg", (s, c) => Confirm(s, c, BoxMessage.Pay) },
            { "confirm_draw_money_msg", (s, c) => Confirm(s, c, BoxMessage.Get) },
            { "confirm_appoint_msg", (s, c) => Confirm(s, c, BoxMessage.Appoint) },
            { "confirm_donate_msg", (s, c) => Confirm(s, c, BoxMessage.Donate) },
            { "set_pay_msg_money_tag", SetTag },
            { "create_goal", CreateGoal },
            { "delete_goal", DeleteGoal },
            { "create_appoint_msg", CreatePromise },
            { "get_income_bills_by_time", (s, c) => Bills(s, c, true) },
            { "get_expend_bills_by_time", (s, c) => Bills(s, c, false) },
            { "modify_default_saving_info", ModifySaving },
            { "modify_limit_value", ModifyLimit },
            { "set_gesture_password", SetGesture },
            { "ask_unbind_piggybank", Unbind },
        };

        /// <summary>Answers a POST to the bare pet-service.example.</summary>
        public static Reply Serve(ServerState s, Call c)
        {
            try
            {
                string action = c.Need("action", 2103);
                string module = c.Need("module", 2103);
                string expected = Token(module, c.Need("gmt", 2103), action);
                if (!string.Equals(c.Need("token", 2103), expected, StringComparison.OrdinalIgnoreCase))
                {
                    throw new StandInError(2101, "令牌错误");
                }
                Handler h;
                if (module != "appuser" || !Actions.TryGetValue(action, out h))
                {
                    throw new StandInError(2107, "未知的操作：" + action);
                }
                JsonObject answer = new JsonObject { ["errcode"] = 200, ["msg"] = "成功" };
                foreach (KeyValuePair<string, JsonNode> kv in h(s, c))
                {
                    answer[kv.Key] = kv.Value == null ? null : kv.Value.DeepClone();
                }
                return Reply.Json(answer, "errcode 200");
            }
            catch (StandInError e)
            {
                return Reply.Json(new JsonObject { ["errcode"] = e.Code, ["msg"] = e.Message }, "errcode " + e.Code + " " + e.Message);
            }
        }

        /// <summary>Lowercase hex MD5 of module:gmt:#VallaLor#:action, the app's action token.</summary>
        public static string Token(string module, string gmt, string action)
        {
            return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(module + ":" + gmt + ":#VallaLor#:" + action)));
        }

        static MoneyBox Box(ServerState s, Call c)
        {
            return s.BoxOf(c.Need("accid", 2103));
        }

        static JsonObject Ok()
        {
            return new JsonObject();
        }

        // ---------------------------------------------------------------- codes and passwords

        /// <summary>Get_Phone_Code: ctype 1 for a new phone, 3 (recovery) for a registered one.</summary>
        static JsonObject SendCode(ServerState s, Call c)
        {
            string phone = c.Need("phone", 2103);
            int ctype = c.Int("ctype", 1, 3, 2103);
            if (ctype == 3 && s.FindByPhone(phone) == null)
            {
                throw new StandInError(2016, "该手机号未注册");
            }
            s.SendCode(phone);
            return Ok();
        }

        static JsonObject FindbackPass(ServerState s, Call c)
        {
            string phone = c.Need("phone", 2103);
            User u = s.FindByPhone(phone);
            if (u == null)
            {
                throw new StandInError(2016, "该手机号未注册");
            }
            string pass = c.Need("pass", 2103);
            s.UseCode(phone, c.Field("code") ?? "");
            u.Password = pass;
            s.Print("user " + u.Id + " (" + phone + ") set a new password");
            return Ok();
        }

        // ---------------------------------------------------------------- the account

        static JsonObject AskUserData(ServerState s, Call c)
        {
            MoneyBox b = Box(s, c);
            b.Changed = false;
            JsonArray messages = new JsonArray();
            foreach (BoxMessage m in b.Messages)
            {
                messages.Add(new JsonObject
                {
                    ["type"] = m.Type, ["id"] = m.Id, ["value"] = m.Value, ["tag"] = m.Tag, ["createTime"] = m.CreateTime,
                    ["appointedTime"] = m.AppointedTime, ["appointedMsg"] = m.AppointedMsg, ["jumpUrl"] = m.JumpUrl, ["donateId"] = m.DonateId,
                });
            }
            JsonArray stores = new JsonArray();
            foreach (Deposit d in b.Stores)
            {
                stores.Add(new JsonObject { ["time"] = d.Time, ["principal"] = d.Principal, ["interest"] = d.Interest });
            }
            return new JsonObject
            {
                ["servertime"] = ServerState.Now,
                ["userinfo"] = new JsonObject
                {
                    ["accid"] = b.Accid, ["tel"] = b.Tel, ["piggybankId"] = b.PiggybankId, ["gesturePass"] = b.GesturePass,
                    ["defaultInterestRate"] = b.InterestRate, ["defaultInterestType"] = b.InterestType,
                    ["limitValue"] = b.LimitValue, ["intersetIsOpen"] = b.InterestOpen,
                },
                ["piggybankinfo"] = new JsonObject
                {
                    ["balance"] = b.Balance, ["interestValue"] = b.InterestValue, ["deadline"] = b.Deadline, ["wifiState"] = b.WifiState,
                    ["messages"] = messages,
                    ["goal"] = new JsonObject { ["goalValue"] = b.GoalValue, ["content"] = b.GoalContent, ["status"] = b.GoalStatus },
                    ["storeList"] = stores,
                },
            };
        }

        /// <summary>
        /// Answers a message: confirmCode 1 agrees (the money moves and a bill is written), 2
        /// refuses (a refusal bill); either way the message is gone.
        /// </summary>
        static JsonObject Confirm(ServerState s, Call c, int type)
        {
            MoneyBox b = Box(s, c);
            BoxMessage m = b.Find(c.Need("msgId", 2103));
            if (m == null || m.Type != type)
            {
                throw new StandInError(2104, "消息不存在");
            }
            int code = c.Int("confirmCode", 1, 2, 2103);
            long now = ServerState.Now;
            bool income = type == BoxMessage.Pay || type == BoxMessage.Appoint;
            string tag = type == BoxMessage.Appoint ? m.AppointedMsg : string.IsNullOrEmpty(c.Field("tag")) ? m.Tag : c.Field("tag");
            string what;
            if (code == 2)
            {
                b.AddBill(Bill.Refused, m.Value, tag, income, now);
                what = "refused";
            }
            else
            {
                // The parent may change the amount of a Pay request on the wheels.
                int value = type == BoxMessage.Pay ? c.Int("value", 1, int.MaxValue, 2103) : m.Value;
                if (!income && value > b.Balance)
                {
                    throw new StandInError(2105, "余额不足");
                }
                b.Balance += income ? value : -value;
                int billType = type == BoxMessage.Pay ? Bill.Income : type == BoxMessage.Get ? Bill.Withdrawal
                    : type == BoxMessage.Appoint ? Bill.Promise : Bill.Donation;
                b.AddBill(billType, value, tag, income, now);
                what = "agreed " + (income ? "+" : "-") + value;
            }
            b.Messages.Remove(m);
            b.Changed = true;
            s.Print("money box " + b.Accid + ": message " + m.Id + " (type " + type + ") " + what + (tag != "" ? " [" + tag + "]" : "") + ", balance " + b.Balance);
            return Ok();
        }

        static JsonObject SetTag(ServerState s, Call c)
        {
            MoneyBox b = Box(s, c);
            BoxMessage m = b.Find(c.Need("msgId", 2103));
            if (m == null)
            {
                throw new StandInError(2104, "消息不存在");
            }
            m.Tag = c.Field("tag") ?? "";
            b.Changed = true;
            s.Print("money box " + b.Accid + ": message " + m.Id + " tagged \"" + m.Tag + "\"");
            return Ok();
        }

        static JsonObject CreateGoal(ServerState s, Call c)
        {
            MoneyBox b = Box(s, c);
            int value = c.Int("goalValue", 1, int.MaxValue, 2103);
            string content = c.Need("content", 2103);
            b.GoalValue = value;
            b.GoalContent = content;
            b.Changed = true;
            s.Print("money box " + b.Accid + ": goal \"" + content + "\" of " + value + (b.GoalStatus == 1 ? " (reached)" : ""));
            return Ok();
        }

        static JsonObject DeleteGoal(ServerState s, Call c)
        {
            MoneyBox b = Box(s, c);
            s.Print("money box " + b.Accid + ": goal \"" + b.GoalContent + "\" deleted");
            b.GoalValue = 0;
            b.GoalContent = "";
            b.Changed = true;
            return Ok();
        }

        /// <summary>A promise: its reward, its words, due leftTime seconds from now. One at a time.</summary>
        static JsonObject CreatePromise(ServerState s, Call c)
        {
            MoneyBox b = Box(s, c);
            int left = c.Int("leftTime", 1, int.MaxValue, 2103);
            int value = c.Int("value", 1, int.MaxValue, 2103);
            string msg = c.Need("msg", 2103);
            if (b.Promise() != null)
            {
                throw new StandInError(2108, "已经有一个约定了");
            }
            BoxMessage m = s.AddMessage(b, BoxMessage.Appoint, value, "", ServerState.Now + left, msg);
            s.Print("money box " + b.Accid + ": promise " + m.Id + " \"" + msg + "\" for " + value + ", due in " + left + " s");
            return Ok();
        }

        /// <summary>
        /// The bills of one list from startTime on, newest first. endTime names the last day (the
        /// app sends its midnight), so that whole day counts; 0 means no end.
        /// </summary>
        static JsonObject Bills(ServerState s, Call c, bool income)
        {
            MoneyBox b = Box(s, c);
            long start = c.Int("startTime", 0, int.MaxValue, 2103);
            long end = c.Int("endTime", 0, int.MaxValue, 2103);
            JsonArray list = new JsonArray();
            for (int i = b.Bills.Count - 1; i >= 0; i--)
            {
                Bill bill = b.Bills[i];
                if (bill.IsIncome == income && bill.CreateTime >= start && (end == 0 || bill.CreateTime < end + 86400))
                {
                    list.Add(new JsonObject { ["createTime"] = bill.CreateTime, ["type"] = bill.Type, ["value"] = bill.Value, ["tag"] = bill.Tag });
                }
            }
            return new JsonObject { ["bills"] = list };
        }

        /// <summary>The interest: term 1 week / 2 half a month / 3 a month, rate in percent, on or off; a new term starts now.</summary>
        static JsonObject ModifySaving(ServerState s, Call c)
        {
            MoneyBox b = Box(s, c);
            b.InterestType = c.Int("interestType", 1, 3, 2103);
            b.InterestRate = c.Int("interestRate", 0, 100, 2103);
            b.InterestOpen = c.Int("isOpen", 0, 1, 2103);
            b.Deadline = b.InterestOpen == 1 ? MoneyBox.TermEnd(ServerState.Now, b.InterestType) : 0;
            b.Changed = true;
            s.Print("money box " + b.Accid + ": interest " + b.InterestRate + "% per " + new[] { "", "week", "half month", "month" }[b.InterestType]
                + (b.InterestOpen == 1 ? ", next payout " + DateTimeOffset.FromUnixTimeSeconds(b.Deadline).ToString("yyyy-MM-dd HH:mm") + " UTC" : ", off"));
            return Ok();
        }

        static JsonObject ModifyLimit(ServerState s, Call c)
        {
            MoneyBox b = Box(s, c);
            b.LimitValue = c.Int("limitValue", 0, int.MaxValue, 2103);
            b.Changed = true;
            s.Print("money box " + b.Accid + ": minimum withdrawal " + b.LimitValue);
            return Ok();
        }

        /// <summary>Keeps the pattern as sent and leaves a notice message of the change (the latest only).</summary>
        static JsonObject SetGesture(ServerState s, Call c)
        {
            MoneyBox b = Box(s, c);
            b.GesturePass = c.Need("gesturePass", 2103);
            b.Messages.RemoveAll(m => m.Type == BoxMessage.Gesturepass);
            s.AddMessage(b, BoxMessage.Gesturepass, 0, "", 0, "");
            s.Print("money box " + b.Accid + ": gesture password set");
            return Ok();
        }

        static JsonObject Unbind(ServerState s, Call c)
        {
            MoneyBox b = Box(s, c);
            s.Print("money box " + b.Accid + ": box " + (b.PiggybankId == "" ? "(none)" : b.PiggybankId) + " unbound");
            b.PiggybankId = "";
            b.WifiState = 0;
            b.Changed = true;
            return Ok();
        }
    }
}
