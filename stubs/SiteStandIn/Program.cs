/*
 * Stand-in for the portal and game site that Form_main goes to at fixed addresses, which cannot be
 * reached here. Not the real site: an HttpListener that the browser stand-in reaches as its proxy
 * (http_proxy=http://127.0.0.1:PORT). It answers pages/<host><path>.html for the request's host and
 * path (query ignored), else 404; a request carrying login_id gets the cookie session=<login_id>.
 * Each request is printed on one line: method, URL, POST body, Cookie and User-Agent.
 * Usage: mono SiteStandIn.exe [port]   (default 18080)
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace SiteStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? args[0] : "18080";
            var pages = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pages");
            var listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Start();
            Console.WriteLine("listening on " + port);
            while (true)
            {
                var context = listener.GetContext();
                var request = context.Request;
                var body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                var url = request.RawUrl.StartsWith("http") ? request.RawUrl : request.Url.ToString();
                Console.WriteLine("{0} {1} body={2} Cookie={3} User-Agent={4}",
                    request.HttpMethod, url, body, request.Headers["Cookie"], request.UserAgent);
                var login = Regex.Match(request.Url.Query + "&" + body, @"login_id=([^&]*)");
                if (login.Success)
                    context.Response.AppendHeader("Set-Cookie", "session=" + login.Groups[1].Value + "; path=/");
                var file = Path.Combine(pages, request.Url.Host + request.Url.AbsolutePath + ".html");
                byte[] content;
                if (File.Exists(file))
                {
                    content = File.ReadAllBytes(file);
                    context.Response.ContentType = "text/html; charset=utf-8";
                }
                else
                {
                    context.Response.StatusCode = 404;
                    content = Encoding.UTF8.GetBytes("not found: " + request.Url.AbsolutePath);
                }
                context.Response.OutputStream.Write(content, 0, content.Length);
                context.Response.Close();
            }
        }
    }
}
