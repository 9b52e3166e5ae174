// Stand-in of the app's server: the web server itself (Kestrel on 127.0.0.1), which reads each
// request, whether in proxy form (absolute target, Host pet-service.example or
// update-service.example) or plain, hands it to the routes for its host and path, prints one line
// for it and writes the answer. Runs as a program (Main) or in-process for the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Primitives;

namespace ServerStandIn
{
    /// <summary>
    /// The server stand-in: <c>new ServerHost()</c>, <see cref="Start"/> on a port (0 for a free
    /// one), <see cref="State"/> for what it keeps and its device actions, <see cref="Stop"/>.
    /// </summary>
    public class ServerHost
    {
        public const string PetHost = "pet-service.example";
        public const string UpdateHost = "update-service.example";

        /// <summary>What the server keeps; its public methods are the device actions.</summary>
        public readonly ServerState State;
        WebApplication app;

        public ServerHost(ServerSettings settings = null)
        {
            State = new ServerState(settings ?? new ServerSettings());
        }

        /// <summary>The settings the server reads (the offered version may change while it runs).</summary>
        public ServerSettings Settings
        {
            get { return State.Settings; }
        }

        /// <summary>The port it listens on, once started.</summary>
        public int Port { get; private set; }

        /// <summary>The address for http_proxy: <c>http://127.0.0.1:PORT</c>.</summary>
        public string ProxyUrl
        {
            get { return "http://127.0.0.1:" + Port; }
        }

        /// <summary>Starts listening on 127.0.0.1:port (0 picks a free port) and returns the port bound.</summary>
        public int Start(int port)
        {
            if (app != null)
            {
                throw new InvalidOperationException("the server stand-in is already running");
            }
            WebApplicationBuilder builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
            builder.WebHost.UseKestrelCore();
            builder.WebHost.ConfigureKestrel(o =>
            {
                o.AddServerHeader = false;
                o.Listen(IPAddress.Loopback, port);
            });
            WebApplication a = builder.Build();
            a.Run(Serve);
            a.StartAsync().GetAwaiter().GetResult();
            string address = a.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            Port = new Uri(address).Port;
            app = a;
            return Port;
        }

        /// <summary>Stops listening; the state stays readable.</summary>
        public void Stop()
        {
            WebApplication a = app;
            app = null;
            if (a != null)
            {
                a.StopAsync().GetAwaiter().GetResult();
                a.DisposeAsync().AsTask().GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Runs the stand-in until Ctrl+C or SIGTERM: <c>--port N</c> (default 5080) and the
        /// settings of <see cref="ServerSettings"/>.
        /// </summary>
        public static int Main(string[] args)
        {
            ServerSettings settings;
            try
            {
                settings = ServerSettings.Read(args);
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine("server stand-in: " + e.Message);
                return 2;
            }
            ServerHost host = new ServerHost(settings);
            try
            {
                host.Start(settings.Port);
            }
            catch (System.IO.IOException e)
            {
                Console.Error.WriteLine("server stand-in: cannot listen on 127.0.0.1:" + settings.Port + ": " + e.Message);
                return 1;
            }
            host.State.Print("listening on 127.0.0.1:" + host.Port + " for " + PetHost + " and " + UpdateHost
                + " (http_proxy=" + host.ProxyUrl + "); offers version " + settings.VersionName + " (" + settings.VersionCode + ")");
            ManualResetEventSlim done = new ManualResetEventSlim();
            Action<PosixSignalContext> quit = c =>
            {
                c.Cancel = true;
                done.Set();
            };
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, quit))
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, quit))
            {
                done.Wait();
            }
            host.Stop();
            host.State.Print("stopped");
            return 0;
        }

        async Task Serve(HttpContext ctx)
        {
            HttpRequest req = ctx.Request;
            Call call = new Call
            {
                Method = req.Method,
                Host = req.Host.Host ?? "",
                Authority = req.Host.HasValue ? req.Host.Value : "127.0.0.1:" + Port,
                Path = req.Path.HasValue ? req.Path.Value : "/",
            };
            foreach (KeyValuePair<string, StringValues> h in req.Headers)
            {
                call.Headers[h.Key] = h.Value.ToString();
            }
            foreach (KeyValuePair<string, StringValues> q in req.Query)
            {
                call.Fields[q.Key] = q.Value.ToString();
            }
            if (req.HasFormContentType)
            {
                IFormCollection form = await req.ReadFormAsync();
                foreach (KeyValuePair<string, StringValues> f in form)
                {
                    call.Fields[f.Key] = f.Value.ToString();
                }
            }
            Reply reply;
            lock (State.Sync)
            {
                reply = Route(call);
            }
            State.Print(call.Method + " " + call.Host + call.Path + call.Describe() + " -> " + reply.Result);
            HttpResponse res = ctx.Response;
            res.StatusCode = reply.Status;
            res.ContentType = reply.ContentType;
            res.ContentLength = reply.Body.Length;
            foreach (KeyValuePair<string, string> h in reply.Headers)
            {
                res.Headers[h.Key] = h.Value;
            }
            if (call.Method != "HEAD")
            {
                await res.Body.WriteAsync(reply.Body, 0, reply.Body.Length);
            }
        }

        /// <summary>Picks the routes for the host and path; the caller holds State.Sync.</summary>
        Reply Route(Call call)
        {
            try
            {
                if (call.Path.StartsWith("/device/"))
                {
                    return DeviceRoutes.Serve(State, call);
                }
                if (call.Host.StartsWith("update-service", StringComparison.OrdinalIgnoreCase))
                {
                    return UpdateRoutes.Serve(State, call);
                }
                if (call.Method == "GET" || call.Method == "HEAD")
                {
                    return PetRoutes.ServeFile(State, call);
                }
                if (call.Method != "POST")
                {
                    return Reply.NotFound();
                }
                if (call.Path == "/")
                {
                    return MoneyBoxRoutes.Serve(State, call);
                }
                return PetRoutes.Serve(State, call);
            }
            catch (Exception e)
            {
                State.Print("internal error on " + call.Path + ": " + e);
                return Reply.Json(new System.Text.Json.Nodes.JsonObject { ["statusCode"] = 2500, ["errcode"] = 2500, ["msg"] = "服务器内部错误" }, "500 " + e.Message, 500);
            }
        }
    }
}
