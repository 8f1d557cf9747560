using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DetNovPanel;
using TORDABEX.DetNov;
using TORDABEX.DetNov.Resources;
using TORDABEX.DetNovMonitor.Background;
using TORDABEX.DetNovMonitor.Definitions;
using TORDABEX.DetNovMonitor.EventsDef;
using TORDABEX.DetNovMonitor.License;
using TORDABEX.DetNovMonitor.MonitorDetNov;
using VideoOS.Platform;
using VideoOS.Platform.Background;
using VideoOS.Platform.Messaging;
using Xunit;

namespace TORDABEX.Tests
{
    /// <summary>
    /// The plug-in behind its licence check: CheckDevices and TriggerReceive are called as the
    /// polling thread and the VMS call them.
    /// </summary>
    public class PluginTests : IDisposable
    {
        private readonly PanelServer _panel;
        private readonly Item _panelItem;

        public PluginTests()
        {
            Configuration.Instance.Clear();
            EnvironmentManager.Instance.Sent.Clear();
            int port = TestSupport.FreePort();
            _panel = new PanelServer(port);
            _panelItem = Panel("Panel A", port);
        }

        public void Dispose()
        {
            _panel.Dispose();
        }

        private static Item Panel(string name, int port)
        {
            var item = new Item(new FQID(CommonDefinitions.DeviceItemKind, Guid.NewGuid()), name);
            item.Properties[DetNovSettingsKey.IPAddress] = "127.0.0.1";
            item.Properties[DetNovSettingsKey.Port] = port.ToString();
            Configuration.Instance.AddItem(item);
            return item;
        }

        private static Item Child(Item panel, string recordType, int record, string name)
        {
            var item = new Item(new FQID(CommonDefinitions.RecordKind[recordType], Guid.NewGuid()), name);
            item.Properties[DetNovSettingsKey.RecordNumber] = record.ToString();
            Configuration.Instance.AddItem(item, panel);
            return item;
        }

        private static List<EventData> Sent(string messageId)
        {
            return EnvironmentManager.Instance.Sent.Where(m => m.MessageId == messageId).Select(m => (EventData)m.Data).ToList();
        }

        private static string Name(DetNovEvents e) => EventTranslator.GetEventName(e);

        [Fact]
        public void PollingRaisesTheDecodedEventAndAlarmOfEachRecordAndStoresTheEventId()
        {
            Item kitchen = Child(_panelItem, UIMessagesAndLabels.LIT_zonas, 15, "Kitchen");

            MonitorDetNovBackgroundPlugin.CheckDevices();

            var expected = Enumerable.Repeat(DetNovEvents.ExpansionDisconnected, 4)
                .Concat(Enumerable.Repeat(DetNovEvents.SounderIdle, 4))
                .Concat(Enumerable.Repeat(DetNovEvents.AuxiliarInputDeactivated, 2))
                .Concat(new[] { DetNovEvents.FaultRelayIdle, DetNovEvents.AlarmRelayIdle, DetNovEvents.EverythingOK })
                .Concat(Enumerable.Repeat(DetNovEvents.ZoneIdle, 5))
                .Select(Name).ToList();
            Assert.Equal(expected, Sent(MessageId.Server.NewEventCommand).Select(e => e.Name));
            Assert.Equal(expected, Sent(MessageId.Server.NewAlarmCommand).Select(e => e.Name));
            Assert.All(EnvironmentManager.Instance.Sent.Where(m => m.MessageId != MessageId.Server.ChangeItemStateCommand), m => Assert.Same(_panelItem.FQID, m.RelatedFQID));

            EventData zone1 = Sent(MessageId.Server.NewEventCommand)[13];
            Assert.Equal("Kitchen", zone1.SourceName);
            Assert.StartsWith("Panel A Kitchen @ ", zone1.Message);
            Assert.Equal(((int)DetNovEvents.ZoneIdle).ToString(), kitchen.Properties[DetNovSettingsKey.EventId]);
            Assert.Equal(((int)DetNovEvents.ZoneIdle).ToString(), _panelItem.Properties[DetNovSettingsKey.EventId]);
            Assert.StartsWith("Panel A Zona 2 @ ", Sent(MessageId.Server.NewEventCommand)[14].Message);
        }

        [Fact]
        public void AnUnchangedRecordRaisesNothingAndAChangedOneRaisesItsNewEvent()
        {
            MonitorDetNovBackgroundPlugin.CheckDevices();
            EnvironmentManager.Instance.Sent.Clear();

            MonitorDetNovBackgroundPlugin.CheckDevices();
            Assert.Empty(EnvironmentManager.Instance.Sent);

            _panel.Set(16, 0, 2);
            MonitorDetNovBackgroundPlugin.CheckDevices();
            Assert.Equal(new[] { Name(DetNovEvents.ZoneDetectorAlarm) }, Sent(MessageId.Server.NewAlarmCommand).Select(e => e.Name));
            Assert.Equal(EventManager.StateAlarm, EnvironmentManager.Instance.Sent.Single(m => m.MessageId == MessageId.Server.ChangeItemStateCommand).Data);
            Assert.Equal(((int)DetNovEvents.ZoneDetectorAlarm).ToString(), _panelItem.Properties[DetNovSettingsKey.EventId]);
        }

        [Fact]
        public void EachCommandWritesItsKeyAndRaisesItsEvent()
        {
            var plugin = new MonitorDetNovBackgroundPlugin();
            foreach (Commands command in new[] { Commands.MuteSounder, Commands.ActivateSounder, Commands.PSUMute, Commands.ResetDetNov })
                Assert.Null(plugin.TriggerReceive(new Message(MessageId.Control.TriggerCommand, command.ToString()) { RelatedFQID = _panelItem.FQID }, _panelItem.FQID, null));

            Assert.Equal(new[] { 4, 3, 2, 1 }, _panel.Writes.Select(w => w.Value));
            Assert.All(_panel.Writes, w => Assert.Equal(12, w.Key));
            Assert.Equal(new[] { DetNovEvents.SounderOnMuted, DetNovEvents.SounderOnActivated, DetNovEvents.DeviceMutted, DetNovEvents.DeviceReset }.Select(Name),
                Sent(MessageId.Server.NewEventCommand).Select(e => e.Name));
            Assert.Empty(Sent(MessageId.Server.NewAlarmCommand));
        }

        [Fact]
        public void MessagesForOtherKindsAndUnknownCommandsSendNoKey()
        {
            var plugin = new MonitorDetNovBackgroundPlugin();
            var camera = new FQID(Guid.NewGuid(), Guid.NewGuid());

            plugin.TriggerReceive(new Message(MessageId.Control.TriggerCommand, Commands.ResetDetNov.ToString()) { RelatedFQID = camera }, camera, null);
            plugin.TriggerReceive(new Message(MessageId.Control.TriggerCommand, "Open") { RelatedFQID = _panelItem.FQID }, _panelItem.FQID, null);

            Assert.Empty(_panel.Writes);
            Assert.Empty(EnvironmentManager.Instance.Sent);
        }

        [Fact]
        public void AKeyGoesToTheItemTheFqidNamesAndAnUnknownItemGetsNone()
        {
            Item zone = Child(_panelItem, UIMessagesAndLabels.LIT_zonas, 15, "Kitchen");
            zone.Properties[DetNovSettingsKey.IPAddress] = "127.0.0.1";
            zone.Properties[DetNovSettingsKey.Port] = _panelItem.Properties[DetNovSettingsKey.Port];

            Assert.True(new MonitorDetNovBackgroundPlugin().SendKey(zone.FQID, 1, DetNovEvents.DeviceReset));
            Assert.Equal("Kitchen", Sent(MessageId.Server.NewEventCommand).Single().SourceName);
            Assert.False(new MonitorDetNovBackgroundPlugin().SendKey(new FQID(CommonDefinitions.DeviceItemKind, Guid.NewGuid()), 1, DetNovEvents.DeviceReset));
        }

        [Fact]
        public void ZonesPastThePanelsZoneCountAreSkipped()
        {
            _panel.Set(0, 0, 0);
            MonitorDetNovBackgroundPlugin.CheckDevices();
            Assert.Equal(3, Sent(MessageId.Server.NewEventCommand).Count(e => e.Name == Name(DetNovEvents.ZoneIdle)));

            Configuration.Instance.Clear();
            EnvironmentManager.Instance.Sent.Clear();
            _panel.Set(0, 4, 0);
            Panel("Panel B", int.Parse(_panelItem.Properties[DetNovSettingsKey.Port]));
            MonitorDetNovBackgroundPlugin.CheckDevices();
            Assert.Equal(1, Sent(MessageId.Server.NewEventCommand).Count(e => e.Name == Name(DetNovEvents.ZoneIdle)));
        }

        [Fact]
        public void AChildItemsNameIsTheAliasAndAnEmptyNameKeepsTheDescription()
        {
            Child(_panelItem, UIMessagesAndLabels.LIT_Sirenas, 5, "Hall sounder");
            Child(_panelItem, UIMessagesAndLabels.LIT_Sirenas, 6, "");

            Assert.Equal("Hall sounder", MonitorDetNovBackgroundPlugin.SavedItemAlias(new ModBusRecord { RecordNumber = 5, RecordType = UIMessagesAndLabels.LIT_Sirenas, Description = "Sirena 1" }, _panelItem));
            Assert.Equal("Sirena 2", MonitorDetNovBackgroundPlugin.SavedItemAlias(new ModBusRecord { RecordNumber = 6, RecordType = UIMessagesAndLabels.LIT_Sirenas, Description = "Sirena 2" }, _panelItem));
            Assert.Equal("Sirena 3", MonitorDetNovBackgroundPlugin.SavedItemAlias(new ModBusRecord { RecordNumber = 7, RecordType = UIMessagesAndLabels.LIT_Sirenas, Description = "Sirena 3" }, _panelItem));
            Assert.Equal("", MonitorDetNovBackgroundPlugin.SavedItemAlias(new ModBusRecord { RecordNumber = 0, RecordType = "", Description = "Modelo" }, _panelItem));
        }

        [Fact]
        public void AnUnreachableDisabledOrUnknownModelPanelIsSkipped()
        {
            int port = TestSupport.FreePort();
            using (var unknownModel = new PanelServer(port))
            {
                unknownModel.Set(0, 7, 0);
                Configuration.Instance.Clear();
                Panel("Panel unknown", port);
                Configuration.Instance.AddItem(_panelItem);
                Panel("Panel gone", TestSupport.FreePort());
                Panel("Panel off", int.Parse(_panelItem.Properties[DetNovSettingsKey.Port])).Enabled = false;

                MonitorDetNovBackgroundPlugin.CheckDevices();
            }

            Assert.Equal(18, Sent(MessageId.Server.NewEventCommand).Count);
            Assert.All(Sent(MessageId.Server.NewEventCommand), e => Assert.StartsWith("Panel A ", e.Message));
            Assert.False(new ModBusInstance().Connect("127.0.0.1", TestSupport.FreePort()));
        }

        [Fact]
        public void EventStatesFollowTheTableOfEachRecordType()
        {
            var table = new List<Tuple<string, int, int, DetNovEvents>>();
            void Row(string type, int left, int right, DetNovEvents e) => table.Add(Tuple.Create(type, left, right, e));
            Row(UIMessagesAndLabels.LIT_expansores, 0, 9, DetNovEvents.ExpansionDisconnected);
            Row(UIMessagesAndLabels.LIT_expansores, 1, 0, DetNovEvents.ExpansionConnectedRelay);
            Row(UIMessagesAndLabels.LIT_expansores, 2, 0, DetNovEvents.ExpansionConnectedSounder);
            Row(UIMessagesAndLabels.LIT_expansores, 3, 0, DetNovEvents.ExpansionConnectedInput);
            Row(UIMessagesAndLabels.LIT_expansores, 4, 0, 0);
            DetNovEvents[] normal = { DetNovEvents.ZoneShortCircuit, DetNovEvents.ZoneMCPAlarm, DetNovEvents.ZoneDetectorAlarm, DetNovEvents.ZoneIdle, DetNovEvents.ZoneOpenCircuit, DetNovEvents.ZoneRearm };
            DetNovEvents[] test = { DetNovEvents.ZoneShortCircuitTestMode, DetNovEvents.ZoneMCPAlarmTestMode, DetNovEvents.ZoneDetectorAlarmTestMode, DetNovEvents.ZoneIdle, DetNovEvents.ZoneOpenCircuitTestMode, DetNovEvents.ZoneRearmTestMode };
            for (int right = 0; right < 6; right++)
            {
                Row(UIMessagesAndLabels.LIT_zonas, 0, right, normal[right]);
                Row(UIMessagesAndLabels.LIT_zonas, 2, right, test[right]);
            }
            Row(UIMessagesAndLabels.LIT_zonas, 1, 7, DetNovEvents.ZoneDisabled);
            Row(UIMessagesAndLabels.LIT_zonas, 0, 6, 0);
            DetNovEvents[][] sounders =
            {
                new[] { DetNovEvents.SounderOpenCircuit, DetNovEvents.SounderIdle, DetNovEvents.SounderShortCircuit, DetNovEvents.SounderOn },
                null,
                new[] { DetNovEvents.SounderOpenCircuit, DetNovEvents.SounderIdle, DetNovEvents.SounderShortCircuit, DetNovEvents.SounderOn },
                new[] { DetNovEvents.SounderOpenCircuitDelayed, DetNovEvents.SounderIdle, DetNovEvents.SounderShortCircuitDelayed, DetNovEvents.SounderOnDelayed },
                new[] { DetNovEvents.SounderOpenCircuitActivated, DetNovEvents.SounderIdle, DetNovEvents.SounderShortCircuitActivated, DetNovEvents.SounderOnActivated },
                new[] { DetNovEvents.SounderOpenCircuitMuted, DetNovEvents.SounderIdle, DetNovEvents.SounderShortCircuitMuted, DetNovEvents.SounderOnMuted },
            };
            for (int left = 0; left < sounders.Length; left++)
                for (int right = 0; right < 4; right++)
                    Row(UIMessagesAndLabels.LIT_Sirenas, left, right, sounders[left]?[right] ?? DetNovEvents.SounderDisconnected);
            Row(UIMessagesAndLabels.LIT_Sirenas, 6, 0, 0);
            Row(UIMessagesAndLabels.LIT_entradas, 0, 5, DetNovEvents.AuxiliarInputDeactivated);
            Row(UIMessagesAndLabels.LIT_entradas, 1, 5, DetNovEvents.AuxiliarInputActivated);
            Row(UIMessagesAndLabels.LIT_Fault, 9, 0, DetNovEvents.FaultRelayIdle);
            Row(UIMessagesAndLabels.LIT_Fault, 9, 1, DetNovEvents.FaultRelayFault);
            Row(UIMessagesAndLabels.LIT_Relay, 9, 0, DetNovEvents.AlarmRelayIdle);
            Row(UIMessagesAndLabels.LIT_Relay, 9, 1, DetNovEvents.AlarmRelayFault);
            DetNovEvents[] supply = { DetNovEvents.EverythingOK, DetNovEvents.MainSupplyFault, DetNovEvents.Fuse24VBroken, DetNovEvents.SystemVoltageFailure, DetNovEvents.BatteryFailure, DetNovEvents.BatteryCableFail, DetNovEvents.LowBattery, DetNovEvents.DeviceDisconnected };
            for (int right = 0; right < supply.Length; right++)
                Row(UIMessagesAndLabels.LIT_PCUs, 9, right, supply[right]);
            Row(UIMessagesAndLabels.LIT_PCUs, 0, 8, 0);
            Row("", 0, 0, 0);

            foreach (var row in table)
                Assert.True(row.Item4 == MonitorDetNovBackgroundPlugin.GetEventState(new ModBusRecord { RecordType = row.Item1, LeftValue = row.Item2, RightValue = row.Item3 }), row.ToString());
        }

        [Fact]
        public void EveryEventHasItsNameInTheResources()
        {
            foreach (DetNovEvents e in Enum.GetValues(typeof(DetNovEvents)))
                Assert.NotEqual(e.ToString(), EventTranslator.GetEventName(e));
            Assert.Equal("Power supply right", EventTranslator.GetEventName(DetNovEvents.EverythingOK));
            Assert.Equal("Sounder open circuit (activated)", EventTranslator.GetEventName(DetNovEvents.SounderOpenCircuitActivated));
        }

        [Fact]
        public void TheDefinitionListsTheBackgroundPluginAndTheLicenceIsRefusedWithItsReason()
        {
            var definition = new MonitorDetNovDefinition();
            BackgroundPlugin background = definition.BackgroundPlugins.Single();
            Assert.Equal(MonitorDetNovDefinition.MonitorDetNovBackgroundPlugin, background.Id);
            Assert.Contains(EnvironmentType.Standalone, background.TargetEnvironments);

            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                definition.Init();
                TORDABEX.Utils.Log.Logger.LogInfo(typeof(PluginTests), "through the VMS log");
            }
            finally
            {
                Console.SetOut(console);
                TORDABEX.Utils.Log.Logger.LogInMilestone(false, null);
            }
            Assert.Contains($"DetNovDevices: {typeof(PluginTests)} - through the VMS log", output.ToString());

            Assert.False(DetNovLicenseManager.Instance.IsValid(out string reason));
            Assert.Contains(MonitorDetNovDefinition.MonitorDetNovPluginId.ToString(), reason);
        }
    }
}
