using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORDABEX.Common;
using TORDABEX.Common.Entities;
using Xunit;

namespace TORDABEX.Tests
{
    public class TfsTests
    {
        private static readonly string SnippetsFile = TestSupport.SnippetFile(@"
public static class TfsZones
{
    public static Generic Read(Generic input) => new Generic().Add(""zones"", (string)input[""data""]);
    public static Generic Write(Generic input) => new Generic().Add(""data"", (string)input[""zones""]);
}");

        private static readonly List<KeyValuePair<string, string>> Credentials = new List<KeyValuePair<string, string>>
        {
            new KeyValuePair<string, string>("tfsuser", "builder"),
            new KeyValuePair<string, string>("tfspass", "secret"),
            new KeyValuePair<string, string>("site", "north"),
        };

        [Fact]
        public void AFileIsCommittedAndReadBackThroughTheParser()
        {
            string server = TestSupport.NewFolder();
            var parser = new ParserInstance
            {
                SourceType = RepositorySourceType.TeamFoundationService,
                ConnectionString = "file://" + server + "/",
                RoutePath = "/Config/@site.json",
                ParserFile = SnippetsFile,
                GetMethod = "TfsZones.Read",
                SetMethod = "TfsZones.Write",
            };

            Assert.True(parser.Set(new Generic().Add("zones", "{\"1\":\"Hall\"}"), Credentials));
            Assert.Equal("{\"1\":\"Hall\"}", File.ReadAllText(Path.Combine(server, "Config", "north.json")));
            Assert.True(parser.Set(new Generic().Add("zones", "{\"1\":\"Lobby\"}"), Credentials));

            Assert.Equal("{\"1\":\"Lobby\"}", parser.Get(Credentials)["zones"]);
            Assert.Equal(2, File.ReadAllLines(Path.Combine(server, ".history")).Length);
        }

        [Fact]
        public void AnEditThatConflictsIsCheckedInOnlyWhenConflictsAreResolved()
        {
            string server = TestSupport.NewFolder();
            var tfs = TFS.Connect("file://" + server, "builder", "secret");
            Assert.False(TFS.Exists(tfs, "Config/north.json"));
            Assert.True(TFS.Commit(tfs, "Config/north.json", "mine"));
            Assert.True(TFS.Exists(tfs, "Config/north.json"));

            File.WriteAllText(Path.Combine(server, "Config", "north.json"), "theirs");
            Assert.False(TFS.Commit(tfs, "Config/north.json", "mine again"));
            Assert.Equal("theirs", TFS.GetContent(tfs, "Config/north.json"));

            Assert.True(TFS.Commit(tfs, "Config/north.json", "mine again", resolveconflicts: true));
            Assert.Equal("mine again", TFS.GetContent(tfs, "Config/north.json"));
        }

        [Fact]
        public void ATfsSourceNeedsItsUserAndPasswordParameters()
        {
            var parser = new ParserInstance
            {
                SourceType = RepositorySourceType.TeamFoundationService,
                ConnectionString = "file://" + TestSupport.NewFolder(),
                RoutePath = "Config/north.json",
                ParserFile = SnippetsFile,
                GetMethod = "TfsZones.Read",
            };

            Generic result = parser.Get(Credentials.Skip(2).ToList());

            Assert.Equal(new[] { "tfsuser", "tfspass" }, ((List<string>)result["ERRORS"]).Select(e => e.Split(' ')[2]));
        }
    }
}
