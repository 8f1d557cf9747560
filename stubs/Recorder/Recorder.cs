// Stand-in for the video recorder (a device), for BasicAlarmSender. It serves, over HTTP on
// 127.0.0.1, files of a folder read on each request:
//   GET /picture?source=S&time=T       -> S.jpg
//   GET /picture?source=S&related=1    -> the first S.*.jpg (a camera related to S)
//   GET /clip?source=S&from=T1&to=T2&format=F -> S.<f>, when T1 is before T2
// Anything else is 404; a bad time window is 400.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace Recorder
{
    public class RecorderServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _folder;

        public RecorderServer(int port, string folder)
        {
            _folder = folder;
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            Task.Run(Serve);
        }

        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: mono Recorder.exe PORT FOLDER");
                return;
            }
            using (new RecorderServer(int.Parse(args[0]), args[1]))
            {
                Console.WriteLine($"Recorder on http://127.0.0.1:{args[0]}/ serving {Path.GetFullPath(args[1])}; Enter stops it.");
                Console.ReadLine();
            }
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                HttpListenerRequest request = context.Request;
                string source = request.QueryString["source"] ?? "";
                string file = null;
                int status = 404;
                if (request.Url.AbsolutePath == "/picture")
                {
                    file = request.QueryString["related"] == "1"
                        ? Directory.GetFiles(_folder, source + ".*.jpg").OrderBy(f => f).FirstOrDefault()
                        : Path.Combine(_folder, source + ".jpg");
                }
                else if (request.Url.AbsolutePath == "/clip")
                {
                    DateTime from, to;
                    if (DateTime.TryParse(request.QueryString["from"], out from) && DateTime.TryParse(request.QueryString["to"], out to) && from < to)
                        file = Path.Combine(_folder, source + "." + (request.QueryString["format"] ?? "").ToLowerInvariant());
                    else
                        status = 400;
                }
                byte[] bytes = file != null && File.Exists(file) ? File.ReadAllBytes(file) : null;
                context.Response.StatusCode = bytes != null ? 200 : status;
                if (bytes != null)
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                Console.WriteLine($"{request.HttpMethod} {request.Url.PathAndQuery} -> {context.Response.StatusCode}");
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
