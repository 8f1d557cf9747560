/*
 * Presents an archived notification for display. It wraps the notification in an AlarmData set to
 * Archived, reads the reception time and the event and device labels from that wrapper, and takes
 * user, protocol, reason and summary from the newest protocol record.
 */
using TORDABEX.Common.Entities.Notifications;
using System;
using System.Linq;

namespace TORDABEX.Common.Entities.Detached
{
    public class ArchivedAlarm : ICloneable
    {
        AlarmData Alarm;

        public DateTime ReceptionDate => Alarm.ReceivedDateTime;
        /// <summary>
        /// Latest RecordDate among StateDatas, converted to local time; Max throws on an empty
        /// list, so an archived notification needs at least one record.
        /// </summary>
        public DateTime TreatedDate => Alarm.Notification.StateDatas.Select(p => p.RecordDate).Max().ToLocalTime();
        public string FacilityName => Alarm.FacilityName;
        public string Event => Alarm.Event;
        public string Device => Alarm.Device + "[" + Alarm.SourceSystemIP + "]";
        public string User => LastRecord.User;
        public string Protocol => LastRecord.ProtocolName;
        public string Reason => LastRecord.Reason;
        public string Summary => LastRecord.StringedRecords;
        public string Observations => LastRecord.Observations;

        /// <summary>
        /// Matches records against TreatedDate in local time; if two records share the newest date,
        /// the first in list order wins.
        /// </summary>
        ProtocolResult LastRecord =>
            Alarm
                .Notification
                .StateDatas
                .Where(p => p.RecordDate.ToLocalTime() == TreatedDate)
                .FirstOrDefault()
            ;

        public AlarmData GetAlarm() => Alarm;
        public NotificationBase GetNotification() => Alarm.Notification;

        /// <summary>
        /// The copy wraps the same NotificationBase object, so changes made through either one show
        /// in both.
        /// </summary>
        public object Clone() => new ArchivedAlarm(GetNotification());

        public ArchivedAlarm(NotificationBase notification)
        {
            Alarm = new AlarmData(notification);
            Alarm.AlarmState = AlarmState.Archived;
        }
    }
}
