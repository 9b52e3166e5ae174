// Stand-in of the app's server: one request as its routes see it (host, path, form fields,
// headers) and the answer they give (JSON or bytes).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    /// <summary>A request: its form fields (and query fields) by name, its headers, who signed it.</summary>
    public class Call
    {
        public string Method;
        /// <summary>Host name as the request named it (the Host header), without the port.</summary>
        public string Host;
        /// <summary>Host with port, as it goes into the addresses the server hands out.</summary>
        public string Authority;
        public string Path;
        public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The user of a signed call, once checked.</summary>
        public User User;
        /// <summary>Top-level fields a path-style answer carries beside content.</summary>
        public readonly JsonObject Extra = new JsonObject();

        /// <summary>The field, or null when absent.</summary>
        public string Field(string name)
        {
            string v;
            return Fields.TryGetValue(name, out v) ? v : null;
        }

        /// <summary>The field; absent or empty is error 2020 (2103 in the money-box style).</summary>
        public string Need(string name, int code = 2020)
        {
            string v = Field(name);
            if (string.IsNullOrEmpty(v))
            {
                throw new StandInError(code, "缺少参数：" + name);
            }
            return v;
        }

        /// <summary>The field as a whole number within min..max; otherwise an error.</summary>
        public int Int(string name, int min = int.MinValue, int max = int.MaxValue, int code = 2020)
        {
            int n;
            if (!int.TryParse(Need(name, code), NumberStyles.Integer, CultureInfo.InvariantCulture, out n) || n < min || n > max)
            {
                throw new StandInError(code, "参数不对：" + name);
            }
            return n;
        }

        /// <summary>The field as a whole number, or null when absent or empty.</summary>
        public int? OptionalInt(string name, int code = 2020)
        {
            return string.IsNullOrEmpty(Field(name)) ? (int?)null : Int(name, int.MinValue, int.MaxValue, code);
        }

        /// <summary>The fields for the log line: short values, without the token plumbing.</summary>
        public string Describe()
        {
            StringBuilder sb = new StringBuilder();
            string user;
            if (Headers.TryGetValue("machineCode", out user) && user != "")
            {
                sb.Append(" user=").Append(user);
            }
            foreach (KeyValuePair<string, string> kv in Fields)
            {
                if (kv.Key == "module" || kv.Key == "gmt" || kv.Key == "token")
                {
                    continue;
                }
                string v = kv.Value.Replace("\n", " ");
                sb.Append(' ').Append(kv.Key).Append('=').Append(v.Length > 40 ? v.Substring(0, 40) + "…" : v);
            }
            return sb.ToString();
        }
    }

    /// <summary>An answer: status, type and body, and a few words for the log line.</summary>
    public class Reply
    {
        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public int Status = 200;
        public string ContentType;
        public byte[] Body;
        /// <summary>Extra headers (Content-Range, Accept-Ranges).</summary>
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>();
        public string Result;

        public static Reply Json(JsonNode node, string result, int status = 200)
        {
            return new Reply
            {
                Status = status, ContentType = "application/json; charset=utf-8",
                Body = Encoding.UTF8.GetBytes(node.ToJsonString(JsonOptions)), Result = result,
            };
        }

        public static Reply Bytes(byte[] body, string contentType, string result, int status = 200)
        {
            return new Reply { Status = status, ContentType = contentType, Body = body, Result = result };
        }

        /// <summary>A plain 404 for what no route serves.</summary>
        public static Reply NotFound()
        {
            return Json(new JsonObject { ["statusCode"] = 2404, ["msg"] = "接口不存在" }, "404 no such route", 404);
        }
    }
}
