using System;
using System.Collections.Generic;
using System.Linq;
using TORDABEX.Common.Entities;
using TORDABEX.Common.Entities.DataLogic;
using TORDABEX.Common.Entities.Detached;
using TORDABEX.DataLogic;
using Xunit;

namespace TORDABEX.Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void TheGeneralProtocolLeadsFromEachAnswerToItsNextAction()
        {
            ElegibleAction check = Mocks.ProtocoloGeneral().Action;

            Assert.Equal("ContactarResponsables", check.NextAction(new List<string> { "intrusion" }).Name);
            Assert.Equal("ContactarSAT", check.NextAction(new List<string> { "nosepuede", "desconexion" }).Name);
            Assert.Null(check.NextAction(new List<string> { "falsa" }));
            Assert.Null(check.NextAction(new List<string> { "intrusion", "nosepuede" }));

            ElegibleAction police = check.FindAction("LlamarPolicia", new List<string>());
            Assert.Equal("LlamarPolicia", police.Name);
            Assert.Equal("ContactarResponsables", police.NextAction(new List<string> { "critico" }).Name);
            Assert.Null(check.FindAction("Nadie", new List<string>()));
        }

        [Fact]
        public void ACommitingWithoutInputablesAcceptsAnySelection()
        {
            var next = new ElegibleAction("Next", "Next");
            Assert.Same(next, new Commiting(next).Commits(new List<string> { "anything" }));
            Assert.Same(next, new Commiting(next, new List<string> { "a" }).Commits(new List<string>()));
            Assert.Null(new Commiting(next, new List<string> { "a" }).Commits(new List<string> { "a", "b" }));
        }

        [Fact]
        public void ACommandsFollowUpsSkipAListThatIsUnset()
        {
            Guid next = Guid.NewGuid();
            Assert.Equal(new[] { next }, new CommandData { NextCommands = next + "|" }.Nextings);
            Assert.Empty(new CommandData().Nextings);
        }

        [Fact]
        public void AnOldResultBecomesANewOneWithTheProtocolsActions()
        {
            var old = new ProtocolResultOld { ProtocolName = "General", User = "op1", Reason = "test" };
            old.Records.Add("General|Comprobar", new List<ElegibleOption> { new ElegibleOption("Intrusión detectada", "intrusion") });
            old.Records.Add("General|LlamarPolicia", new List<ElegibleOption> { new ElegibleOption("Contactado", "contatado") });
            old.Records.Add("General|Desconocida", new List<ElegibleOption>());

            ProtocolResult result = old.AsNew(Mocks.ProtocoloGeneral());

            Assert.Equal(new[] { "Comprobar", "LlamarPolicia" }, result.Records.Select(r => r.Name));
            Assert.Equal("Contactar con la policia", result.Records[1].Title);
            Assert.Equal(" >> Comprobar: {Intrusión detectada} >> LlamarPolicia: {Contactado} >> Desconocida: {}", old.StringedRecords);
            Assert.Equal("op1", result.User);
        }

        [Fact]
        public void TheTreeSampleNestsItsChildren()
        {
            Generic tree = Mocks.TreeJson();

            var children = (List<object>)((Generic)tree["Otros datos"])["Hijos"];
            Assert.Equal(new[] { "Juanito", "Ana" }, children.Select(c => (string)((Generic)c)["Nombre"]));
            Assert.Equal("Juan", Generic.FromJson(tree.ToJson()).Get("Nombre", ""));
        }
    }
}
