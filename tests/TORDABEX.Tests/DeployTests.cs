using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Deployer;
using TORDABEX.Common;
using TORDABEX.Common.Entities;
using TORDABEX.Common.Entities.Users;
using TORDABEX.Utils.Log;
using Xunit;

namespace TORDABEX.Tests
{
    public class DeployTests : IDisposable
    {
        private readonly string _service = TestSupport.NewFolder();
        private readonly string _target = TestSupport.NewFolder();
        private readonly DeployerServer _deployer;
        private readonly Setting _setting;
        private readonly User _bot = new User { Name = "Ana", UserName = "bot", Password = "secret" };

        public DeployTests()
        {
            int port = TestSupport.FreePort();
            _deployer = new DeployerServer(port, _service);
            _setting = new Setting("Deployer", $"http://127.0.0.1:{port}/");
        }

        public void Dispose()
        {
            _setting.Dispose();
            _deployer.Dispose();
            Logger.LogInMilestone(false, null);
        }

        private Guid Publish(string alias, string route, string instance, string routine = "")
        {
            Guid id = Guid.NewGuid();
            File.WriteAllText(Path.Combine(_service, "parsers", id.ToString("N") + ".json"),
                Globals.JsonFrom(new ParserInstance { Id = id, Alias = alias, ConnectionString = _target, RoutePath = route, UpsertRoutine = routine }));
            File.WriteAllText(Path.Combine(_service, "instances", id.ToString("N") + ".json"), instance);
            return id;
        }

        private string Stored(Guid id) => File.ReadAllText(Path.Combine(_service, "instances", id.ToString("N") + ".json"));

        [Fact]
        public void CheckDataWritesEachChangedInstanceToItsRouteAndUploadsWhatItsRoutineAnswers()
        {
            Globals.LoadSnippetsFromFile(TestSupport.SnippetFile(@"
public static class DeployRoutines
{
    public static Generic Stamp(Generic input)
    {
        var data = ((Generic)input[""data""]).Add(""stamped"", input[""options""]);
        return new Generic().Add(""result"", true).Add(""response"", new Generic().Add(""data"", data).Add(""instanceid"", input[""instanceid""]));
    }
}"));
            File.WriteAllText(Path.Combine(_service, "parameters.json"), "{\"site\":\"north\"}");
            Publish("Zones", "@site/zones.json", "{\"1\":\"Hall\"}");
            Guid counters = Publish("Counters", "counters.json", "{\"count\":1}", "DeployRoutines.Stamp #v2");

            Assert.True(Deploy.CheckData(_bot, Guid.NewGuid()));

            string written = Path.Combine(_target, "north", "zones.json");
            Assert.True(TestSupport.WaitFor(() => File.Exists(written)));
            Assert.True(TestSupport.WaitFor(() => Stored(counters).Contains("stamped")));
            Assert.Equal("{\"1\":\"Hall\"}", File.ReadAllText(written));
            Assert.Equal("{\"count\":1,\"stamped\":\"#v2\"}", Stored(counters));
        }

        [Fact]
        public void CheckInstancesSkipsAnInstanceWhoseHashIsUnchanged()
        {
            Guid same = Guid.NewGuid(), changed = Guid.NewGuid(), added = Guid.NewGuid();
            Deploy.Hashes[same] = 5;
            Deploy.Hashes[changed] = 6;

            Generic checkedInput = Deploy.CheckInstances(Generic.FromJson(
                $"{{\"datas\":[{{\"id\":\"{same:N}\",\"hash\":5}},{{\"id\":\"{changed:N}\",\"hash\":7}},{{\"id\":\"{added:N}\",\"hash\":1}}]}}"));

            Assert.Equal(new[] { changed, added }, ((List<Generic>)checkedInput["changes"]).Select(c => new Guid((string)c["id"])));
            Assert.Empty((List<Generic>)Deploy.CheckInstances(new Generic())["changes"]);
        }

        [Fact]
        public void UploadInstanceLogsTheInfosAndErrorsThatComeBack()
        {
            var lines = new List<Tuple<bool, string>>();
            Logger.LogInMilestone(true, (error, where, text) => lines.Add(Tuple.Create(error, text)));
            Guid zones = Publish("Zones", "zones.json", "{}");

            Deploy.UploadInstance(new Generic().Add("1", "Lobby"), zones.ToString("N"), _bot);
            Deploy.UploadInstance(new Generic(), Guid.NewGuid().ToString("N"), "bot", "secret");

            Assert.Equal("{\"1\":\"Lobby\"}", Stored(zones));
            Assert.Contains(Tuple.Create(false, $"{typeof(Deploy)} - Instance {zones:N} replaced."), lines);
            Assert.Contains(lines, l => l.Item1 && l.Item2.StartsWith($"{typeof(Deploy)} - No data instance"));
        }

        [Fact]
        public void LogInAndMyInstancesReturnWhatTheServiceSent()
        {
            Guid zones = Publish("Zones", "zones.json", "{}");

            Generic logged = Deploy.LogIn(_bot, answer => answer);
            Assert.Contains(zones.ToString("N"), (string)logged["response"]);
            Assert.Equal("bot", _deployer.LastLogin);

            Generic mine = Deploy.MyInstances("bot", "secret", Guid.NewGuid());
            Assert.Equal(zones.ToString("N"), ((Generic)mine["Zones"])["id"]);
            Assert.Single(mine);
        }
    }
}
