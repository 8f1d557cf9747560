using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Npgsql;

using TORDABEX.Common.Entities;
using TORDABEX.Common.Entities.Users;
using TORDABEX.Utils.Log;

namespace TORDABEX.Common
{
    public class Deploy
    {
        public static DateTime CheckingData = DateTime.MinValue;
        public static int CheckingMinutes = 10;
        public static Dictionary<Guid, uint> Hashes = new Dictionary<Guid, uint>();
        public static Generic Parameters = new Generic();
        public static bool Working = true;
        private static int ChangesDone = 0;
        private static int ChangesCount = 0;

        public static bool CheckData(User bot, Guid MyId)
        {
            Working = true;
            CheckingData = DateTime.Now.AddMinutes(CheckingMinutes);
            try
            {
                Func<Generic, Generic> load = delegate (Generic Data)
                {
                    Globals.Print("Data received");
                    if (!Data.ContainsKey("response"))
                    {
                        Globals.Print("No data retrieved from TORDABEX.Deploy !");
                        Working = false;
                        return Data;
                    }
                    List<Generic> changes = (List<Generic>)CheckInstances(Generic.FromJson(Data["response"].ToString()))["changes"];
                    ChangesCount = changes.Count();
                    Globals.Print(ChangesCount.ToString() + " changes");
                    Working = false;
                    return UpsertChanges(changes, bot, MyId);
                };
                Globals.Print("Checking data instances");
                string myCheckInstancesAPI = Globals.MySetting("Deployer", "https://deployer.example/") + "home/logme" + "?webuser=" + bot.UserName + "&password=" + bot.Password + "&clientid=" + MyId.ToString("N");
                HttpData.Post(myCheckInstancesAPI, bot.UserName, bot.Password, "", load);
                return true;
            }
            catch
            {
                CheckingData = DateTime.MinValue;
                Working = false;
                return false;
            }
        }

        private static Generic UpsertChanges(List<Generic> changes, User bot, Guid MyId)
        {
            Generic result = new Generic();
            Func<Generic, Generic> load = delegate (Generic Data)
            {
                Parameters = Generic.FromJson(Data["response"].ToString());
                foreach (Generic g in changes)
                {
                    DownloadInstance(g, bot);
                }
                Working = false;
                return result;
            };
            string CheckParametersAPI = Globals.MySetting("Deployer", "https://deployer.example/") + "home/getmyparameters";
            HttpData.Post(CheckParametersAPI, bot.UserName, bot.Password, "", load);

            return result;
        }

        public static void DownloadInstance(Generic g, User bot)
        {
            Func<Generic, Generic> load = delegate (Generic Data)
            {
                if (Data.Get("response", "") != "")
                {
                    UpsertData(Globals.FromJson<ParserInstance>(Data["response"].ToString()), g, bot);
                }
                return g;
            };
            Guid InstanceId = new Guid(g["id"].ToString());
            string getDataParserAPI = Globals.MySetting("Deployer", "https://deployer.example/") + "home/getdataparser?id=" + InstanceId.ToString("N");
            HttpData.Post(getDataParserAPI, bot.UserName, bot.Password, "", load);
            if (Hashes.ContainsKey(InstanceId))
            {
                Hashes.Remove(InstanceId);
            }
            Hashes.Add(InstanceId, Convert.ToUInt32(g.Get("hash", DateTime.Now.Ticks)));
        }

        public static void UpsertData(ParserInstance parser, Generic g, User bot)
        {
            Func<Generic, Generic> load = delegate (Generic Data)
            {
                Generic data = Generic.FromJson(Data["response"].ToString());
                Generic parm = new Generic()
                    .Add("data", data)
                    .Add("parser", parser)
                    .Add("user", bot)
                    .Add("parameters", Parameters)
                    .Add("instanceid", new Guid(g["id"].ToString()).ToString("N"));
                string func = parser.UpsertRoutine ?? "";
                string options = "";
                if (func.IndexOf("#") > -1)
                {
                    options = func.Substring(func.IndexOf("#"));
                    func = func.Substring(0, func.IndexOf("#"));
                }
                func = func.Trim();
                parm.Add("options", options);
                if (func == "")
                {
                    if (parser.RoutePath.EndsWith(".json"))
                    {
                        func = "Deploy.UpsertJsonFile";
                    }
                    if (parser.RoutePath.EndsWith(".cs"))
                    {
                        func = "Deploy.UpsertSnipet";
                    }
                    if (parser.RoutePath.EndsWith(".sql"))
                    {
                        func = "Deploy.UpsertSQL";
                    }
                }
                Globals.Print("Executing " + func);
                Generic r = Globals.ExecuteCode(func, parm);
                ChangesDone += 1;
                if (r.ContainsKey("result"))
                {
                    if (r["result"].GetType() == typeof(bool))
                    {
                        Logger.LogInfo(typeof(Deploy), parser.Alias + " >>> " + func + " >>> Result == " + r["result"].ToString());
                    }
                    else
                    {
                        Logger.LogInfo(typeof(Deploy), parser.Alias + " >>> " + func + " >>> Done");
                    }
                }
                if (r.ContainsKey("response"))
                {
                    Generic response = (Generic)r["response"];
                    if (response.ContainsKey("data") && response.ContainsKey("instanceid"))
                    {
                        UploadInstance((Generic)response["data"], response["instanceid"].ToString(), bot);
                    }
                }
                return r;
            };
            ProcessDataInstance(new Guid(g["id"].ToString()), bot, load);
        }

        public static void ProcessDataInstance(Guid guid, User bot, Func<Generic, Generic> Done)
        {
            string getDataInstance = Globals.MySetting("Deployer", "https://deployer.example/") + "home/getdatainstance" + "?id=";
            string api = getDataInstance + guid.ToString("N");
            HttpData.Post(api, bot.UserName, bot.Password, "", Done);
        }
        public static Generic DownloadDataInstance(Guid guid, User bot, Func<Generic, Generic> Done)
        {
            string getDataInstance = Globals.MySetting("Deployer", "https://deployer.example/") + "home/getdatainstance";
            Dictionary<string, string> pars = new Generic().Add("id", guid.ToString("N")).ToBase<string>();
            return HttpData.SyncPost(getDataInstance, pars, Done);
        }

        public static Generic CheckInstances(Generic input)
        {
            List<Generic> changes = new List<Generic>();
            if (!input.ContainsKey("datas"))
            {
                return input.Add("changes", changes);
            }
            List<Generic> datas = ((List<object>)input["datas"]).Select(x => (Generic)x).ToList();
            foreach (Generic change in datas)
            {
                try
                {
                    Guid guid = new Guid(change["id"].ToString());
                    if (Hashes.ContainsKey(guid))
                    {
                        uint hash = Hashes[guid];
                        if (hash == (uint)change.Get("hash", DateTime.Now.Ticks))
                        {
                            continue;
                        }
                    }
                    changes.Add(change);
                }
                catch (Exception e)
                {
                    Globals.Print(e.ToString(), ConsoleColor.Magenta, ConsoleColor.Black);
                }
            }
            return input.Add("changes", changes);
        }

        public static void UploadInstance(Generic g, string instanceid, User bot)
        {
            UploadInstance(g, instanceid, bot.UserName, bot.Password);
        }

        public static void UploadInstance(Generic g, string instanceid, User bot, Guid MyId)
        {
            try
            {
                Func<Generic, Generic> load = delegate (Generic input)
                {
                    UploadInstance(g, instanceid, bot);
                    return input;
                };
                string logMeAPI = Globals.MySetting("Deployer", "https://deployer.example/") + "home/logme?webuser=" + bot.UserName + "&password=" + bot.Password + "&clientid=" + MyId.ToString("N");
                HttpData.Post(logMeAPI, bot.UserName, bot.Password, "", load);
            }
            catch (Exception e)
            {
                Logger.LogError(typeof(Deploy), e.ToString());
            }
        }

        public static void UploadInstance(Generic g, string instanceid, string username = "", string password = "")
        {
            if ((username + password) != "")
            {
                Func<Generic, Generic> load = delegate (Generic x)
                {
                    UploadInstance(g, instanceid, "", "");
                    return x;
                };
                LogIn(username, password, load);
            }
            else
            {
                try
                {
                    Func<Generic, Generic> Done = delegate (Generic data)
                    {
                        try
                        {
                            string response = data["response"].ToString();
                            if (response == "OK")
                            {
                                return data;
                            }
                            Generic r = Generic.FromJson(response);
                            if (r.ContainsKey("ERRORS"))
                            {
                                foreach (string e in (List<string>)r["ERRORS"])
                                {
                                    Logger.LogError(typeof(Deploy), e);
                                }
                            }
                            if (r.ContainsKey("INFOS"))
                            {
                                foreach (string i in (List<string>)r["INFOS"])
                                {
                                    Logger.LogInfo(typeof(Deploy), i);
                                }
                            }
                        }
                        catch
                        {
                        }
                        return data;
                    };
                    Globals.Print("Uploading data instance");
                    string DataInstance = g.ToJson();
                    string urlPost = Globals.MySetting("Deployer", "https://deployer.example/") + "jsoneditor/ReplaceInstance";
                    Dictionary<string, string> parameters = new Generic().Add("json", DataInstance).Add("datainstanceid", instanceid).ToBase<string>();
                    HttpData.SyncPost(urlPost, parameters, Done);
                }
                catch (Exception e)
                {
                    Logger.LogError(typeof(Deploy), e.ToString());
                }
            }
        }

        public static Generic MyInstances(string username, string password, Guid MyId, int maxwait = 30)
        {
            Generic result = new Generic();
            bool done = false;
            DateTime until = DateTime.Now.AddSeconds(maxwait);
            try
            {
                Func<Generic, Generic> load = delegate (Generic Data)
                {
                    Globals.Print("Data received");
                    if (!Data.ContainsKey("response"))
                    {
                        return result;
                    }
                    IEnumerable inputs = Generic.FromJson(Data["response"].ToString()).Get("datas", new List<Generic>());
                    foreach (Generic item in inputs)
                    {
                        if (item.ContainsKey("alias"))
                        {
                            result.Add(item["alias"].ToString(), item);
                        }
                    }
                    done = true;
                    return result;
                };
                string logMeAPI = Globals.MySetting("Deployer", "https://deployer.example/") + "home/logme" + "?webuser=" + username + "&password=" + password + "&clientid=" + MyId.ToString("N");
                HttpData.Post(logMeAPI, username, password, "", load);
                while (!done && DateTime.Now < until)
                {
                    System.Windows.Forms.Application.DoEvents();
                }
                return result;
            }
            catch
            {
                return result;
            }
        }

        public static Generic LogIn(string username, string password, Func<Generic, Generic> onlog)
        {
            try
            {
                string logMeAPI = Globals.MySetting("Deployer", "https://deployer.example/") + "home/logme";
                Dictionary<string, string> pars = new Generic()
                    .Add("webuser", username)
                    .Add("password", password)
                    .Add("clientid", Globals.MyId.ToString("N"))
                    .ToBase<string>();
                return HttpData.SyncPost(logMeAPI, pars, onlog);
            }
            catch (Exception e)
            {
                return new Generic()
                    .Add("ERROR", e.ToString());
            }
        }

        public static Generic LogIn(User myuser, Func<Generic, Generic> OnLog)
        {
            return LogIn(myuser.UserName, myuser.Password, OnLog);
        }

        /// <summary>
        /// Default routine for a ".json" route: writes the data instance there.
        /// </summary>
        public static Generic UpsertJsonFile(Generic input)
        {
            File.WriteAllText(RouteOf(input), ((Generic)input["data"]).ToJson());
            return new Generic().Add("result", true);
        }

        /// <summary>
        /// Default routine for a ".cs" route: writes the snippet in the instance's "code" there and
        /// loads it.
        /// </summary>
        public static Generic UpsertSnipet(Generic input)
        {
            string route = RouteOf(input);
            File.WriteAllText(route, (string)((Generic)input["data"])["code"]);
            Globals.LoadSnippetsFromFile(route);
            return new Generic().Add("result", Globals.Snippets.ContainsValue(Path.GetFullPath(route)));
        }

        /// <summary>
        /// Default routine for a ".sql" route: runs the instance's "sql", as given, against the
        /// PostgreSQL database of the parser's connection string.
        /// </summary>
        public static Generic UpsertSQL(Generic input)
        {
            ParserInstance parser = (ParserInstance)input["parser"];
            using (NpgsqlConnection connection = new NpgsqlConnection(parser.ConnectionString))
            using (NpgsqlCommand command = new NpgsqlCommand((string)((Generic)input["data"])["sql"], connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
            return new Generic().Add("result", true);
        }

        /// <summary>
        /// The parser's folder and route, with each @parameter replaced by its value; the folder is
        /// created when missing.
        /// </summary>
        private static string RouteOf(Generic input)
        {
            ParserInstance parser = (ParserInstance)input["parser"];
            string route = Path.Combine(parser.ConnectionString ?? "", parser.RoutePath);
            foreach (var p in (Generic)input["parameters"])
                route = route.Replace("@" + p.Key, p.Value?.ToString());
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(route)));
            return route;
        }
    }
}
