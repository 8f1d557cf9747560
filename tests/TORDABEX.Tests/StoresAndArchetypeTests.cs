using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TORDABEX.Common;
using TORDABEX.Common.Entities;
using Xunit;

namespace TORDABEX.Tests
{
    public class StoresAndArchetypeTests
    {
        [Fact]
        public void Crc32GivesTheStandardCheckValueAndTheErrorValueForNonBytes()
        {
            var crc = new Crc32();
            Assert.Equal(0xCBF43926u, crc.Get(Encoding.ASCII.GetBytes("123456789")));
            Assert.Equal(0u, crc.Get(new byte[0]));
            Assert.Equal(0xFFFFFFFFu, crc.Get(new[] { 1, 300 }));
        }

        [Fact]
        public void LiteralsAreSetPerCultureSavedAndReadBackInTheCurrentCulture()
        {
            string file = Path.Combine(TestSupport.NewFolder(), "literales.json");
            var literals = new Literals(file);
            Assert.Equal("[]", File.ReadAllText(file));
            CultureInfo current = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = Literals.Español;
            try
            {
                literals.Set("Sounder", Literals.Español, "Sirena");
                literals.Set("Sounder", Literals.English, "Sounder (en)");
                literals.Save();

                var reloaded = new Literals(file);
                Assert.Equal("Sirena", reloaded.Get("SOUNDER"));
                Assert.Equal(new[] { "es-ES", "en-GB" }, reloaded.Items.Select(l => l.Culture.Name));
                Assert.Equal("Zona", reloaded.Get("Zona"));
                Assert.Equal("Zona", My.Literal.Get("Zona"));
            }
            finally
            {
                CultureInfo.CurrentCulture = current;
            }
        }

        [Fact]
        public void LocalDataFindsItemsByPrototypeAndReplacesThemById()
        {
            string file = Path.Combine(TestSupport.NewFolder(), "data.json");
            var store = new LocalData(file);
            var panel = new Archetype("{\"kind\":\"panel\",\"zones\":4}");
            store.Set(panel);
            store.Set(new Archetype("{\"kind\":\"sounder\"}"));
            store.Set(new Archetype("{\"kind\":\"panel\"}"), "site|name", "North");
            panel["zones"] = 8L;
            store.Set(panel);
            Assert.Equal(2, store.Items.Count);
            store.Save();

            Archetype found = new LocalData(file).Get(new Archetype("{\"kind\":\"panel\"}")).Single();
            Assert.Equal(8L, (long)found["zones"]);
            Assert.Equal("North", (string)((Archetype)found["site"])["name"]);

            File.WriteAllText(file, "not json");
            Assert.Throws<InvalidDataException>(() => new LocalData(file));
            Assert.Equal("not json", File.ReadAllText(file));
        }

        [Fact]
        public void TagsAreSetAndRemovedAsWords()
        {
            string tags = Tags.Set(Tags.AlarmNew, Tags.BotWorks, Tags.AlarmUnattended);
            Assert.Equal("AlarmNew BotWorks Unattended", tags);
            Assert.Equal("AlarmNew Unattended", Tags.Remove(tags, Tags.BotWorks));
            Assert.Equal("videorender", Tags.Remove("render videorender", "render"));
            Assert.Equal("NewSilenced", Tags.AlarmSilenced);
        }

        [Fact]
        public void ArchetypeReadsNestedJsonAndWritesItBack()
        {
            var panel = new Archetype("{\"name\":\"P1\",\"site\":{\"city\":\"Bilbao\"},\"zones\":[{\"n\":1},{\"n\":2}],\"codes\":[3,4]}");

            Assert.Equal("Bilbao", (string)((Archetype)panel["site"])["city"]);
            Assert.Equal(2, ((List<dynamic>)panel["zones"]).Count);
            Assert.IsType<Archetype>(((List<dynamic>)panel["zones"])[0]);
            Assert.Equal("fallback", panel.Get("missing", "fallback"));

            var again = new Archetype(panel.AsJson);
            Assert.True(again.Matches(new Archetype("{\"name\":\"P1\",\"site\":{\"city\":\"Bilbao\"}}")));
            Assert.Equal("Bilbao", (string)((Archetype)again["site"])["city"]);
            Assert.Equal(2L, (long)((Archetype)((List<dynamic>)again["zones"])[1])["n"]);
            Assert.Equal(new List<dynamic> { 3L, 4L }, (List<dynamic>)again["codes"]);

            var unset = new Archetype(new Dictionary<string, dynamic> { { "id", null }, { "name", null } });
            Assert.Null(unset.Id);
            Assert.Null(unset["name"]);
        }

        [Fact]
        public void ArchetypeMatchesOnlyThePrototypesKeysAndValues()
        {
            var panel = new Archetype("{\"name\":\"P1\",\"site\":{\"city\":\"Bilbao\",\"zip\":\"48001\"}}");

            Assert.True(panel.Matches(new Archetype()));
            Assert.True(panel.Matches(new Archetype("{\"site\":{\"city\":\"Bilbao\"}}")));
            Assert.False(panel.Matches(new Archetype("{\"site\":{\"city\":\"Vitoria\"}}")));
            Assert.False(panel.Matches(new Archetype("{\"name\":\"P2\"}")));
            Assert.False(panel.Matches(new Archetype("{\"zones\":4}")));
        }

        [Fact]
        public void ArchetypeSetsByPathAndBuildsFromFilesAndLists()
        {
            var item = new Archetype();
            item.SetByPath("a|b|c", 5);
            Assert.Equal(5, ((Archetype)((Archetype)item["a"])["b"])["c"]);

            string file = Path.Combine(TestSupport.NewFolder(), "item.json");
            Assert.Empty(Archetype.FromFile(file));
            File.WriteAllText(file, "{\"x\":1}");
            Assert.Equal(1L, (long)Archetype.FromFile(file)["x"]);

            var list = Archetype.FromList(new List<dynamic> { new Archetype("{\"Name\":\"first\"}"), new Archetype(), new Archetype() });
            Assert.Equal(new[] { "first", "Item-1", "Item-2" }, list.Keys);
            Assert.Throws<ArgumentException>(() => Archetype.FromList(new List<dynamic> { new Archetype("{\"Name\":\"x\"}"), new Archetype("{\"Name\":\"x\"}") }));
        }
    }
}
