using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TORDABEX;
using TORDABEX.Common;
using TORDABEX.Common.Entities;
using TORDABEX.Common.Entities.Users;

namespace CommonExample
{
    /// <summary>
    /// A parser snippet reads zones.json and another writes it back; a Communicator on
    /// 127.0.0.1 answers a known input; a file is committed and read back through the TFS
    /// replacement, whose server is a temporary folder; with the setting Deployer, the data
    /// instances of the deployer are synchronised.
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            var parser = new ParserInstance
            {
                SourceType = RepositorySourceType.LocalFile,
                ConnectionString = ".",
                RoutePath = "@name.json",
                ParserFile = Globals.RelativeFile("snippets/ZoneLogic.cs"),
                GetMethod = "ZoneLogic.Read",
                SetMethod = "ZoneLogic.Write",
            };
            var name = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("name", "zones") };
            File.Copy(Globals.RelativeFile("zones.json"), ".\\zones.json", true);
            var zones = (Dictionary<string, string>)parser.Get(name)["zones"];
            Console.WriteLine("Read " + zones.Count + " zones: " + string.Join(", ", zones.Values));
            zones["3"] = "Garage";
            Console.WriteLine("Written back: " + parser.Set(new Generic().Add("zones", zones), name) + ", now " + string.Join(", ", ((Dictionary<string, string>)parser.Get(name)["zones"]).Values));

            int port = FreePort();
            var server = new Communicator(port, null, new Generic { { "STATUS?", "ZoneLogic.Status" }, { "EndCommand", "BYE" } });
            server.JobCheckIn = job => job.EndOfTransmision = true;
            server.Listen();
            using (var client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                client.Connect(IPAddress.Loopback, port);
                client.Send(Encoding.ASCII.GetBytes("STATUS?"));
                var buffer = new byte[64];
                Console.WriteLine("Communicator answered: " + Encoding.ASCII.GetString(buffer, 0, client.Receive(buffer)));
                client.Send(Encoding.ASCII.GetBytes("BYE"));
                while (!server.Done)
                    Thread.Sleep(50);
            }
            server.StopListening();

            string tfsServer = Path.Combine(Path.GetTempPath(), "tordabex-tfs-" + Guid.NewGuid().ToString("N"));
            var tfs = TFS.Connect("file://" + tfsServer, "builder", "secret");
            Console.WriteLine("Committed: " + TFS.Commit(tfs, "Config/zones.json", File.ReadAllText(".\\zones.json"), "Example commit"));
            Console.WriteLine("Read back from " + tfsServer + ": " + TFS.GetContent(tfs, "Config/zones.json"));

            // With the deployer stand-in running and the setting Deployer pointing at it, each
            // changed data instance is written to its parser's route.
            if (Globals.MySetting("Deployer") != null)
            {
                Console.WriteLine("Checking data instances: " + Deploy.CheckData(new User { Name = "example", UserName = "example", Password = "example" }, Globals.MyId));
                Thread.Sleep(5000);
            }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
