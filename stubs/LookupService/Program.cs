// Stand-in for the vendor's lookup service, which is also its licence server. It answers the
// version query (api/ApiState) and refuses every registration, licence refresh and online-state
// report: it grants no licence and no session key. Each request is printed on the console.
//   LookupService.exe PORT [CURRENT_VERSION]     (listens on 127.0.0.1:PORT; version default 2009)
using System;
using System.IO;
using System.Net;
using System.Text;

namespace LookupService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            int version = args.Length > 1 ? int.Parse(args[1]) : 2009;
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Lookup stand-in on http://127.0.0.1:" + port + "/, version " + version);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                string path = context.Request.Url.AbsolutePath;
                Console.WriteLine(context.Request.HttpMethod + " " + path + " " + body);
                Console.Out.Flush();
                Answer(context.Response, Respond(context.Request.HttpMethod, path, version));
            }
        }

        /// <summary>The JSON answer to one request, or null for an unknown path.</summary>
        private static string Respond(string method, string path, int version)
        {
            string p = path.ToLowerInvariant();
            if (method == "GET" && p == "/api/apistate")
                return "{\"Version\":1,\"CurrentBraraViaVersion\":" + version + ",\"preferredURL\":null,\"BraraViaDownloadURL\":null}";
            if (p.StartsWith("/api/register/") || p.StartsWith("/api/refresh/"))
                return Refused("This lookup service grants no licences");
            if (p.StartsWith("/api/onlinestate/") || p.StartsWith("/api/currentonlinestate/"))
                return Refused("This lookup service accepts no cameras");
            return null;
        }

        private static string Refused(string reason)
        {
            return "{\"Succeeded\":false,\"ReasonPhrase\":\"" + reason + "\",\"ReasonCode\":6}";
        }

        private static void Answer(HttpListenerResponse response, string json)
        {
            response.StatusCode = json == null ? 404 : 200;
            byte[] data = Encoding.UTF8.GetBytes(json ?? "{}");
            response.ContentType = "application/json";
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.Close();
        }
    }
}
