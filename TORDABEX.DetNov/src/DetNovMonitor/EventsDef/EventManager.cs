using System;
using System.Linq;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;

namespace TORDABEX.DetNovMonitor.EventsDef
{
    /// <summary>
    /// Sends the plug-in's notifications to the VMS: the device's state (its icon), the event and
    /// the alarm.
    /// </summary>
    public static class EventManager
    {
        public const string StateAlarm = "Alarm";
        public const string StateFault = "Fault";
        public const string StateDisabled = "Disabled";
        public const string StateDisconnected = "Disconnected";
        public const string StateNormal = "Normal";

        private static readonly DetNovEvents[] AlarmEvents =
        {
            DetNovEvents.ZoneMCPAlarm, DetNovEvents.ZoneDetectorAlarm, DetNovEvents.ZoneMCPAlarmTestMode, DetNovEvents.ZoneDetectorAlarmTestMode,
            DetNovEvents.SounderOn, DetNovEvents.SounderOnDelayed, DetNovEvents.SounderOnActivated, DetNovEvents.SounderOnMuted,
            DetNovEvents.AuxiliarInputActivated,
        };

        private static readonly DetNovEvents[] FaultEvents =
        {
            DetNovEvents.ZoneShortCircuit, DetNovEvents.ZoneOpenCircuit, DetNovEvents.ZoneShortCircuitTestMode, DetNovEvents.ZoneOpenCircuitTestMode,
            DetNovEvents.SounderOpenCircuit, DetNovEvents.SounderShortCircuit, DetNovEvents.SounderOpenCircuitDelayed, DetNovEvents.SounderShortCircuitDelayed,
            DetNovEvents.SounderOpenCircuitActivated, DetNovEvents.SounderShortCircuitActivated, DetNovEvents.SounderOpenCircuitMuted, DetNovEvents.SounderShortCircuitMuted,
            DetNovEvents.FaultRelayFault, DetNovEvents.AlarmRelayFault, DetNovEvents.MainSupplyFault, DetNovEvents.Fuse24VBroken,
            DetNovEvents.SystemVoltageFailure, DetNovEvents.BatteryFailure, DetNovEvents.BatteryCableFail, DetNovEvents.LowBattery,
        };

        private static readonly DetNovEvents[] DisconnectedEvents =
        {
            DetNovEvents.ExpansionDisconnected, DetNovEvents.SounderDisconnected, DetNovEvents.DeviceDisconnected,
        };

        /// <summary>
        /// The state that the device's icon shows for an event.
        /// </summary>
        public static string StateOf(DetNovEvents eventId)
        {
            if (AlarmEvents.Contains(eventId)) return StateAlarm;
            if (FaultEvents.Contains(eventId)) return StateFault;
            if (DisconnectedEvents.Contains(eventId)) return StateDisconnected;
            if (eventId == DetNovEvents.ZoneDisabled) return StateDisabled;
            return StateNormal;
        }

        public static void UpdateIconFromEvent(NotificationEvent ne)
        {
            EnvironmentManager.Instance.SendMessage(new Message(MessageId.Server.ChangeItemStateCommand, StateOf(ne.Event)) { RelatedFQID = ne.Device.FQID });
        }

        /// <summary>
        /// Raises the event at the device, for the panel item.
        /// </summary>
        public static void SendToMilestone(Item panel, NotificationEvent ne)
        {
            EnvironmentManager.Instance.SendMessage(new Message(MessageId.Server.NewEventCommand, DataOf(ne)) { RelatedFQID = panel.FQID });
        }

        /// <summary>
        /// Raises the alarm of the event's definition at the device, for the panel item.
        /// </summary>
        public static void SendAlarmToMilestone(Item panel, NotificationEvent ne)
        {
            EnvironmentManager.Instance.SendMessage(new Message(MessageId.Server.NewAlarmCommand, DataOf(ne)) { RelatedFQID = panel.FQID });
        }

        private static EventData DataOf(NotificationEvent ne)
        {
            return new EventData { Name = ne.AlarmDefinition, Message = ne.Description, Source = ne.Device.FQID, SourceName = ne.Device.Name, Time = DateTime.Now };
        }
    }
}
