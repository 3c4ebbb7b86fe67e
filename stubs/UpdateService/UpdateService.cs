// Stand-in for the maker's update service, a web server that can't be had here. It serves the
// files of one folder on localhost: version.json (a VersionUpdate), levelsets.json (a
// LevelsetUpdate) and details.html (the details page; the query that names the post is ignored).
// Usage: mono UpdateService.exe FOLDER [PREFIX], PREFIX defaulting to http://localhost:8087/.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace UpdateService
{
    public class UpdateService : IDisposable
    {
        readonly string m_folder;
        readonly HttpListener m_listener = new HttpListener();

        public UpdateService(string folder, string prefix)
        {
            m_folder = Path.GetFullPath(folder);
            m_listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            m_listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                string path = Path.Combine(m_folder, Path.GetFileName(context.Request.Url.AbsolutePath));
                using (HttpListenerResponse response = context.Response)
                {
                    if (!File.Exists(path))
                    {
                        response.StatusCode = 404;
                        continue;
                    }
                    byte[] body = File.ReadAllBytes(path);
                    response.ContentType = path.EndsWith(".html") ? "text/html; charset=utf-8" : "application/json; charset=utf-8";
                    response.OutputStream.Write(body, 0, body.Length);
                }
            }
        }

        public void Dispose()
        {
            m_listener.Close();
        }

        static void Main(string[] args)
        {
            using (UpdateService service = new UpdateService(args[0], args.Length > 1 ? args[1] : "http://localhost:8087/"))
            {
                service.Start();
                Console.WriteLine("Serving {0}; Ctrl+C stops", args[0]);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
