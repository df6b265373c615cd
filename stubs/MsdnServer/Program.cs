// Stand-in for msdn.microsoft.com and its image hosts: serves a site folder on this machine, for any host,
// so that the program reaches it through the standard http_proxy setting.
//   /library/{id}.aspx?toc=1  the children listed one a line in {id}.toc, as JSON; empty where there is no {id}.toc
//   /library/{id}.aspx        the page {id}.html
//   any other path            the file of that name (images)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace MsdnServer
{
    public class Program
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _site;

        public Program(int port, string site)
        {
            _site = site;
            _listener.Prefixes.Add(string.Format("http://+:{0}/", port));
        }

        public static void Main(string[] args)
        {
            Program server = new Program(int.Parse(args[0]), args[1]);
            Console.WriteLine(string.Format("serving {0} on port {1}", args[1], args[0]));
            server.Start();
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            Match page = Regex.Match(path, @"^/library/(?<id>\w+)\.aspx$");
            string id = page.Groups["id"].Value;
            byte[] body = null;
            if (page.Success && context.Request.QueryString["toc"] == "1")
            {
                body = Encoding.UTF8.GetBytes(Children(id));
            }
            else
            {
                string file = Path.Combine(_site, page.Success ? id + ".html" : Path.GetFileName(path));
                body = File.Exists(file) ? File.ReadAllBytes(file) : null;
            }

            context.Response.StatusCode = body == null ? 404 : 200;
            Console.WriteLine(string.Format("{0} {1}", context.Request.RawUrl, context.Response.StatusCode));
            if (body != null)
            {
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            context.Response.Close();
        }

        private string Children(string id)
        {
            string toc = Path.Combine(_site, id + ".toc");
            if (!File.Exists(toc))
            {
                return string.Empty;
            }

            var children = File.ReadAllLines(toc).Select(line => line.Trim()).Where(child => child.Length > 0)
                .Select(child => string.Format("{{\"Title\":\"{0}\",\"Href\":\"/library/{1}.aspx\"}}", Title(child), child));
            return "[" + string.Join(",", children) + "]";
        }

        private string Title(string id)
        {
            string html = File.ReadAllText(Path.Combine(_site, id + ".html"));
            return Regex.Match(html, @"<title>(?<title>[^<]+)</title>").Groups["title"].Value;
        }
    }
}
