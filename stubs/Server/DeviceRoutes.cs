// Stand-in of the app's server: the routes under /device/ through which the people and devices on
// the server's side act (the dog binds itself, goes on or off line, takes a snapshot; a child asks
// the money box for money; the money box comes on line; a promise falls due). Form or query fields
// in, {"ok":true,…} out, or HTTP 400 with {"ok":false,"code":…,"msg":…}.
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    /// <summary>The device routes; each calls the matching device action of ServerState.</summary>
    public static class DeviceRoutes
    {
        /// <summary>Answers a request under /device/ (any host).</summary>
        public static Reply Serve(ServerState s, Call c)
        {
            if (c.Method != "POST")
            {
                return Reply.NotFound();
            }
            try
            {
                JsonObject answer;
                switch (c.Path)
                {
                    case "/device/dog/bind":
                    {
                        Dog d = s.BindDog(c.Need("qr"));
                        answer = new JsonObject { ["userId"] = d.OwnerId, ["machineCode"] = d.MachineCode, ["ssid"] = d.Ssid };
                        break;
                    }
                    case "/device/dog/state":
                    {
                        Dog d = s.SetDogState(c.Need("userId"), c.OptionalInt("online"), c.OptionalInt("charge"), c.OptionalInt("level"),
                            c.OptionalInt("percentage"), c.OptionalInt("vigor"), c.OptionalInt("health"), c.OptionalInt("mood"), c.OptionalInt("growing"));
                        answer = new JsonObject
                        {
                            ["machineCode"] = d.MachineCode, ["online"] = d.Online ? 1 : 0, ["charge"] = d.Charge, ["level"] = d.Level,
                            ["percentage"] = d.Percentage, ["vigor"] = d.Vigor, ["health"] = d.Health, ["mood"] = d.Mood, ["growing"] = d.Growing,
                        };
                        break;
                    }
                    case "/device/dog/snapshot":
                    {
                        Snapshot p = s.TakeSnapshot(c.Need("userId"));
                        answer = new JsonObject { ["picId"] = p.Id, ["picUrl"] = "http://" + ServerHost.PetHost + "/live/picture/" + p.Id + ".png" };
                        break;
                    }
                    case "/device/piggybank/request":
                    {
                        BoxMessage m = s.RequestMoney(c.Need("accid"), c.Need("type"), c.Int("value"));
                        answer = new JsonObject { ["msgId"] = m.Id, ["type"] = m.Type, ["value"] = m.Value };
                        break;
                    }
                    case "/device/piggybank/online":
                    {
                        MoneyBox b = s.PiggybankOnline(c.Need("accid"), c.Need("piggybankId"));
                        answer = new JsonObject { ["piggybankId"] = b.PiggybankId, ["wifiState"] = b.WifiState };
                        break;
                    }
                    case "/device/piggybank/promisedue":
                    {
                        BoxMessage m = s.PromiseDue(c.Need("accid"));
                        answer = new JsonObject { ["msgId"] = m.Id, ["appointedTime"] = m.AppointedTime };
                        break;
                    }
                    default:
                        return Reply.NotFound();
                }
                JsonObject ok = new JsonObject { ["ok"] = true };
                foreach (var kv in answer)
                {
                    ok[kv.Key] = kv.Value == null ? null : kv.Value.DeepClone();
                }
                return Reply.Json(ok, "ok");
            }
            catch (StandInError e)
            {
                return Reply.Json(new JsonObject { ["ok"] = false, ["code"] = e.Code, ["msg"] = e.Message }, "400 " + e.Code + " " + e.Message, 400);
            }
        }
    }
}
