// Stand-in for the authentication server (not the real product): a small HttpListener program that
// answers SwivelClient's AgentXML, AdminXML, SCImage and DCMessage requests for the users in
// users.txt, so the project can run and be tested on a machine without the server.
// Usage: mono AuthServer.exe [host] [port] [context] [agent secret]
// Reset codes and PINs set by a reset are written to data/<user>.resetcode and data/<user>.otc.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;

namespace com.cydalix.stubs
{
    internal static class Program
    {
        private class User
        {
            public string Otc;
            public string Flag;
            public string ResetCode;
        }

        private static readonly Dictionary<string, User> users = new Dictionary<string, User>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> alerts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static readonly Random random = new Random();
        private static string secret;
        private static string dataFolder;

        private static void Main(string[] args)
        {
            string host = args.Length > 0 ? args[0] : "127.0.0.1";
            string port = args.Length > 1 ? args[1] : "8080";
            string context = args.Length > 2 ? args[2] : "pinsafe";
            secret = args.Length > 3 ? args[3] : "secret";
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            dataFolder = Path.Combine(folder, "data");
            Directory.CreateDirectory(dataFolder);
            foreach (string line in File.ReadAllLines(Path.Combine(folder, "users.txt")))
            {
                string[] parts = line.Split(new[] { '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length >= 2 && !parts[0].StartsWith("#"))
                {
                    users[parts[0]] = new User { Otc = parts[1], Flag = parts.Length > 2 ? parts[2] : "" };
                }
            }

            var listener = new HttpListener();
            listener.Prefixes.Add("http://" + host + ":" + port + "/" + context + "/");
            listener.Start();
            Console.WriteLine("Authentication server stand-in on http://" + host + ":" + port + "/" + context + "/");
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                try
                {
                    Handle(ctx);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    ctx.Response.StatusCode = 500;
                }
                ctx.Response.Close();
            }
        }

        private static void Handle(HttpListenerContext ctx)
        {
            string servlet = ctx.Request.Url.Segments[ctx.Request.Url.Segments.Length - 1];
            if (servlet == "AgentXML" || servlet == "AdminXML")
            {
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                var request = new XmlDocument();
                request.LoadXml(HttpUtility.UrlDecode(body));
                string response = servlet == "AgentXML" ? Agent(request.DocumentElement) : Admin(request.DocumentElement);
                byte[] data = Encoding.UTF8.GetBytes(response);
                ctx.Response.ContentType = "text/xml";
                ctx.Response.OutputStream.Write(data, 0, data.Length);
            }
            else if (servlet == "SCImage" || servlet == "DCMessage")
            {
                string username;
                sessions.TryGetValue(ctx.Request.QueryString["sessionid"] ?? "", out username);
                string text;
                if (username == null)
                {
                    text = "Unknown session";
                }
                else if (servlet == "SCImage")
                {
                    text = "Image for " + username;
                }
                else
                {
                    alerts.TryGetValue(username, out text);
                }
                ctx.Response.ContentType = "image/png";
                Draw(text ?? "").Save(ctx.Response.OutputStream, ImageFormat.Png);
            }
            else
            {
                ctx.Response.StatusCode = 404;
            }
        }

        private static string Agent(XmlElement request)
        {
            string action = Value(request, "Action");
            string name = Value(request, "Username");
            User user;
            if (action == "ping")
            {
                return Response(true, null, null, null);
            }
            if (Value(request, "Secret") != secret)
            {
                return Response(false, "AGENT_ERROR_NO_AUTH", null, null);
            }
            if (!users.TryGetValue(name, out user))
            {
                return Response(false, "AGENT_ERROR_NO_USER", null, null);
            }
            switch (action)
            {
                case "exists":
                    return Response(true, null, null, null);
                case "sessionstart":
                    string sessionId = Guid.NewGuid().ToString("N");
                    sessions[sessionId] = name;
                    return Response(true, null, null, sessionId);
                case "login":
                    if (user.Flag.StartsWith("AGENT_ERROR"))
                    {
                        return Response(false, user.Flag, null, null);
                    }
                    if (Value(request, "OTC") != user.Otc)
                    {
                        return Response(false, null, null, null);
                    }
                    return Response(true, null, user.Flag.StartsWith("AGENT_WARN") ? user.Flag : null, null);
                case "changepin":
                    string newOtc = Value(request, "NewOTC");
                    if (Value(request, "OTC") != user.Otc)
                    {
                        return Response(false, "CHANGE_PIN_PIN_ERROR", null, null);
                    }
                    if (newOtc == user.Otc)
                    {
                        return Response(false, "AGENT_ERROR_NO_CHANGE", null, null);
                    }
                    if (newOtc.Length < 4)
                    {
                        return Response(false, "AGENT_ERROR_PIN_SIZE", null, null);
                    }
                    user.Otc = newOtc;
                    if (user.Flag.StartsWith("AGENT_WARN"))
                    {
                        user.Flag = "";
                    }
                    return Response(true, null, null, null);
                case "resetcode":
                    user.ResetCode = random.Next(100000, 1000000).ToString();
                    File.WriteAllText(Path.Combine(dataFolder, name + ".resetcode"), user.ResetCode);
                    return Response(true, null, null, null);
                case "reset":
                    if (user.ResetCode == null || Value(request, "ResetCode") != user.ResetCode)
                    {
                        return Response(false, "AGENT_ERROR_RESET_CODE", null, null);
                    }
                    user.ResetCode = null;
                    user.Otc = random.Next(1000, 10000).ToString();
                    File.WriteAllText(Path.Combine(dataFolder, name + ".otc"), user.Otc);
                    return Response(true, null, null, null);
                default:
                    return Response(false, "AGENT_ERROR_ACTION", null, null);
            }
        }

        /// <summary>
        /// A helpdesk request keeps each user's alert, which DCMessage then draws.
        /// </summary>
        private static string Admin(XmlElement request)
        {
            if (request.GetAttribute("secret") != secret)
            {
                return Response(false, "AGENT_ERROR_NO_AUTH", null, null);
            }
            foreach (XmlElement user in request.GetElementsByTagName("User"))
            {
                foreach (XmlElement alert in user.GetElementsByTagName("Alert"))
                {
                    alerts[user.GetAttribute("name")] = alert.GetAttribute("text");
                }
            }
            return Response(true, null, null, null);
        }

        private static string Value(XmlElement request, string name)
        {
            XmlElement elem = request[name];
            return elem == null ? "" : elem.InnerText;
        }

        private static string Response(bool pass, string error, string warning, string sessionId)
        {
            var sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><SASResponse><Version>3.9</Version><Result>");
            sb.Append(pass ? "PASS" : "FAIL").Append("</Result>");
            if (sessionId != null)
            {
                sb.Append("<SessionID>").Append(sessionId).Append("</SessionID>");
            }
            if (warning != null)
            {
                sb.Append("<Warning>").Append(warning).Append("</Warning>");
            }
            if (error != null)
            {
                sb.Append("<Error>").Append(error).Append("</Error>");
            }
            return sb.Append("</SASResponse>").ToString();
        }

        private static Bitmap Draw(string text)
        {
            var image = new Bitmap(320, 40);
            using (Graphics g = Graphics.FromImage(image))
            using (var font = new Font(FontFamily.GenericSansSerif, 12))
            {
                g.Clear(Color.White);
                g.DrawString(text, font, Brushes.Black, 4, 10);
            }
            return image;
        }
    }
}
