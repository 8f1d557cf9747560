using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORDABEX.Common;
using TORDABEX.Common.Entities;
using TORDABEX.Common.Entities.Presentation;
using Xunit;

namespace TORDABEX.Tests
{
    public class ParserTests
    {
        private const string Parsers = @"
[DeployableArchetype] public class ZoneSheet { }
public static class ZoneParser
{
    public static Generic Read(Generic input)
    {
        var zones = JsonConvert.DeserializeObject<Dictionary<string, string>>((string)input[""data""]);
        return new Generic().Add(""zones"", zones).Add(""file"", ((ParserInstance)input[""this""]).RoutePath);
    }
    public static Generic Write(Generic input)
    {
        return new Generic().Add(""data"", JsonConvert.SerializeObject(input[""zones""]));
    }
    public static Generic Above(Generic input)
    {
        int min = Convert.ToInt32(input[""min""]);
        return new Generic().Add(""Items"", ((List<int>)input[""Items""]).Where(i => i > min).ToList());
    }
    public static Generic Broken(Generic input)
    {
        throw new InvalidOperationException(""broken parser"");
    }
}";
        private static readonly string SnippetsFile = TestSupport.SnippetFile(Parsers);

        private static ParserInstance LocalParser(string snippetFile, string folder)
        {
            return new ParserInstance
            {
                SourceType = RepositorySourceType.LocalFile,
                ConnectionString = folder,
                RoutePath = "@site.json",
                ParserFile = snippetFile,
                GetMethod = "ZoneParser.Read",
                SetMethod = "ZoneParser.Write",
            };
        }

        /// <summary>
        /// ParserInstance joins the folder and route with a backslash, as its own code does.
        /// </summary>
        private static string LocalFileOf(string folder, string name)
        {
            Directory.CreateDirectory(folder);
            return folder + "\\" + name;
        }

        [Fact]
        public void AParserSnippetReadsALocalFileAndAnotherWritesItBack()
        {
            string folder = "parsers-" + Guid.NewGuid().ToString("N");
            File.WriteAllText(LocalFileOf(folder, "north.json"), "{\"1\":\"Hall\"}");
            ParserInstance parser = LocalParser(SnippetsFile, folder);
            var site = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("site", "north") };

            Generic read = parser.Get(site);
            Assert.Equal("Hall", ((Dictionary<string, string>)read["zones"])["1"]);
            Assert.Equal("@site.json", read["file"]);

            Assert.True(parser.Set(new Generic().Add("zones", new Dictionary<string, string> { { "1", "Hall" }, { "2", "Stairs" } }), site));
            Assert.Equal("{\"1\":\"Hall\",\"2\":\"Stairs\"}", File.ReadAllText(LocalFileOf(folder, "north.json")));
            string backups = Path.Combine(new FileInfo(LocalFileOf(folder, "north.json")).DirectoryName, "backups");
            Assert.Contains(Directory.GetFiles(backups), b => b.EndsWith("north.json") && File.ReadAllText(b) == "{\"1\":\"Hall\"}");
            Assert.Equal("ZoneSheet", parser.GetArchetypes());
            Assert.Contains(Globals.Snippets, s => s.Key.Name == "ZoneParser" && s.Value == Path.GetFullPath(SnippetsFile));
        }

        [Fact]
        public void ParametersMayNotClimbOutOfTheFolderNorBeRepeated()
        {
            ParserInstance parser = LocalParser(SnippetsFile, "parsers-" + Guid.NewGuid().ToString("N"));

            Generic climbing = parser.Get(new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("site", "../secret") });
            Assert.Equal(new[] { "El parámetro @site no puede hacer referencia a un directorio superior." }, (List<string>)climbing["ERRORS"]);

            Generic repeated = parser.Get(new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("site", "a"), new KeyValuePair<string, string>("site", "b") });
            Assert.Equal(2, ((List<string>)repeated["ERRORS"]).Count);
            Assert.All((List<string>)repeated["ERRORS"], e => Assert.Equal("El parámetro @site esta replicado 2 veces.", e));
            Assert.False(parser.Set(new Generic().Add("zones", new Dictionary<string, string>()), new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("site", "..") }));
        }

        [Fact]
        public void ExecuteCodeReportsAMissingMethodAndAThrow()
        {
            Globals.LoadSnippetsFromFile(SnippetsFile);

            Generic missing = Globals.ExecuteCode("ZoneParser.Nothing", new Generic());
            Assert.Equal(new[] { "The method ZoneParser.Nothing was not found." }, (List<string>)missing["ERRORS"]);

            Generic thrown = Globals.ExecuteCode("ZoneParser.Broken", new Generic());
            Assert.Contains("broken parser", ((List<string>)thrown["ERRORS"]).Single());
        }

        [Fact]
        public void AFilterRunsItsSnippetWithItsArgumentsAndKeepsTheItemsWhenItFails()
        {
            Globals.LoadSnippetsFromFile(SnippetsFile);
            var filter = new Filter { Snippet = "ZoneParser.Above", Arguments = { { "min", 1 } } };

            Assert.Equal(new[] { 2, 3 }, filter.ApplyTo(new List<int> { 1, 2, 3 }));
            var inputs = new Dictionary<string, object> { { "min", 2 } };
            Assert.Equal(new[] { 3 }, filter.ApplyTo(new List<int> { 1, 2, 3 }, inputs));
            Assert.Equal(new[] { 3 }, filter.ApplyTo(new List<int> { 1, 2, 3 }, inputs));
            Assert.Equal(new[] { "min" }, inputs.Keys);

            filter.Snippet = "ZoneParser.Broken";
            Assert.Equal(new[] { 1, 2, 3 }, filter.ApplyTo(new List<int> { 1, 2, 3 }));
        }
    }
}
