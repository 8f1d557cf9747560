// Stand-in for the deployer service (a server that commands other machines), for
// TORDABEX.Common.Deploy. It answers over HTTP on 127.0.0.1 from a folder read on each request:
//   parsers/<id>.json    a data parser (ParserInstance) per data instance id
//   instances/<id>.json  the data instance itself
//   parameters.json      the client's parameters (optional)
// Routes (POST; parameters in the query or as a form):
//   home/logme               {"datas":[{"id","hash","alias"}]}, hash of the instance file's text; keeps the webuser as LastLogin
//   home/getmyparameters     parameters.json, or {}
//   home/getdataparser?id=   parsers/<id>.json
//   home/getdatainstance?id= instances/<id>.json
//   jsoneditor/ReplaceInstance (json, datainstanceid) writes instances/<id>.json and answers
//                            {"INFOS":[...]}, or {"ERRORS":[...]} when the id or the JSON is bad
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Deployer
{
    public class DeployerServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _folder;

        /// <summary>
        /// The webuser of the last home/logme request.
        /// </summary>
        public string LastLogin { get; private set; }

        public DeployerServer(int port, string folder)
        {
            _folder = folder;
            Directory.CreateDirectory(Path.Combine(folder, "parsers"));
            Directory.CreateDirectory(Path.Combine(folder, "instances"));
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            Task.Run(Serve);
        }

        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: mono Deployer.exe PORT FOLDER");
                return;
            }
            using (new DeployerServer(int.Parse(args[0]), args[1]))
            {
                Console.WriteLine($"Deployer on http://127.0.0.1:{args[0]}/ serving {Path.GetFullPath(args[1])}; Enter stops it.");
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
                string answer;
                int status = 200;
                try
                {
                    NameValueCollection form;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        form = HttpUtility.ParseQueryString(reader.ReadToEnd());
                    form.Add(context.Request.QueryString);
                    answer = Answer(context.Request.Url.AbsolutePath.Trim('/').ToLowerInvariant(), form);
                    if (answer == null)
                    {
                        status = 404;
                        answer = "";
                    }
                }
                catch (Exception e)
                {
                    status = 500;
                    answer = e.Message;
                }
                Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery} -> {status}");
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private string Answer(string route, NameValueCollection form)
        {
            switch (route)
            {
                case "home/logme":
                    LastLogin = form["webuser"];
                    return new JObject(new JProperty("datas", new JArray(Directory.GetFiles(Path.Combine(_folder, "parsers"), "*.json").Select(Instance)))).ToString();
                case "home/getmyparameters":
                    string parameters = Path.Combine(_folder, "parameters.json");
                    return File.Exists(parameters) ? File.ReadAllText(parameters) : "{}";
                case "home/getdataparser":
                    return ReadById("parsers", form["id"]);
                case "home/getdatainstance":
                    return ReadById("instances", form["id"]);
                case "jsoneditor/replaceinstance":
                    Guid id;
                    if (!Guid.TryParse(form["datainstanceid"], out id) || !File.Exists(FileOf("parsers", id)))
                        return Messages("ERRORS", $"No data instance {form["datainstanceid"]}.");
                    try
                    {
                        JObject.Parse(form["json"] ?? "");
                    }
                    catch (JsonException e)
                    {
                        return Messages("ERRORS", $"Instance {id:N} is not JSON: {e.Message}");
                    }
                    File.WriteAllText(FileOf("instances", id), form["json"]);
                    return Messages("INFOS", $"Instance {id:N} replaced.");
                default:
                    return null;
            }
        }

        private JObject Instance(string parserFile)
        {
            Guid id = Guid.Parse(Path.GetFileNameWithoutExtension(parserFile));
            string instance = FileOf("instances", id);
            return new JObject(
                new JProperty("id", id.ToString("N")),
                new JProperty("hash", File.Exists(instance) ? (uint)File.ReadAllText(instance).GetHashCode() : 0u),
                new JProperty("alias", (string)JObject.Parse(File.ReadAllText(parserFile))["Alias"] ?? id.ToString("N")));
        }

        private string ReadById(string kind, string id)
        {
            Guid guid;
            return Guid.TryParse(id, out guid) && File.Exists(FileOf(kind, guid)) ? File.ReadAllText(FileOf(kind, guid)) : null;
        }

        private string FileOf(string kind, Guid id)
        {
            return Path.Combine(_folder, kind, id.ToString("N") + ".json");
        }

        private static string Messages(string kind, string text)
        {
            return new JObject(new JProperty(kind, new JArray(text))).ToString();
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
