/*
 * Adapts a NotificationBase for display and state tracking. Device and event labels come from
 * static lookup tables keyed "facility|id", and timestamps are converted to local time. Most
 * properties return a fallback when the notification is null. The in-progress user is stored in
 * the notification's ExtendedData, so it travels with the notification, while video presence is
 * cached on this wrapper.
 */
using TORDABEX.Common.Configuration.Attributes;
using TORDABEX.Common.Entities.Detached;
using TORDABEX.Common.Interfaces.EntitiesInterfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Security.Claims;
using Collection = Newtonsoft.Json.JsonObjectAttribute;
using FieldName = Newtonsoft.Json.JsonPropertyAttribute;
using System.IO;

namespace TORDABEX.Common.Entities.Notifications
{
    [Serializable]
    public class AlarmData
    {
        /// <summary>
        /// Cached result of the first HasVideo check; null until then.
        /// </summary>
        private bool? _hasvideo;
        /// <summary>
        /// Event labels keyed "facility|eventId", shared by every instance; Devices below uses the
        /// same key form plus a "*|deviceId" wildcard.
        /// </summary>
        public static Dictionary<string, string> AlarmEvents = new Dictionary<string, string>();
        public static Dictionary<string, string> Devices = new Dictionary<string, string>();

        public NotificationBase Notification { get; set; }
        public Guid NotificationId => Notification?.Id ?? Guid.Empty;

        /// <summary>
        /// Label lookup tries "facility|deviceId" first, then the wildcard "*|deviceId", and
        /// otherwise falls back to the raw key, e.g. "TORDABEX|12".
        /// </summary>
        public string Device => Devices.ContainsKey(FacilityName + "|" + Notification.DeviceId.ToString()) ? Devices[FacilityName + "|" + Notification.DeviceId.ToString()] :
            Devices.ContainsKey("*|" + Notification.DeviceId.ToString()) ? Devices["*|" + Notification.DeviceId.ToString()] :
            FacilityName + "|" + Notification.DeviceId.ToString();


        /// <summary>
        /// Unlike Device there is no "*" wildcard lookup, so an unknown event shows as the raw key.
        /// </summary>
        public string Event => AlarmEvents.ContainsKey(FacilityName + "|" + Notification.EventId.ToString())
            ? AlarmEvents[FacilityName + "|" + Notification.EventId.ToString()]
            : FacilityName + "|" + Notification.EventId.ToString();

        public static string DefaultFacility = "TORDABEX";

        /// <summary>
        /// A null notification, or a null or empty Facility, both yield DefaultFacility.
        /// </summary>
        public string FacilityName => Notification == null || (Notification.Facility ?? "") == "" ? DefaultFacility : Notification.Facility;
        public int Priority => Notification?.Priority ?? -1;
        public DateTime SourceSystemTimeStamp => Notification?.EventDate.ToLocalTime() ?? DateTime.MinValue;
        public DateTime ReceivedDateTime => Notification?.ReceivedDateTime.ToLocalTime() ?? DateTime.MinValue;
        /// <summary>
        /// Returns an empty string when there is no notification or no "message" entry in
        /// ExtendedData.
        /// </summary>
        public string Message => Notification == null || !Notification.ExtendedData.ContainsKey("message") ? "" : (string)Notification.ExtendedData.Get("message", "");
        public string SourceSystemIP => Notification?.SourceSystemIP ?? "IP empty";

        public AlarmState AlarmState { get; set; }

        public string InProgressUser { get=>Notification.ExtendedData.Get("InProgressUser","")?.ToString()??""; set => Notification.ExtendedData.Set("InProgressUser",value??""); }

        /// <summary>
        /// Checked once per instance: true if "&lt;VideoFile&gt;.mp4" exists or VideoFile is a
        /// directory; files created later are not seen by this instance.
        /// </summary>
        public bool HasVideo => _hasvideo.HasValue ? _hasvideo.Value : (_hasvideo = Globals.FileExists(Notification.VideoFile +".mp4") || Directory.Exists(Notification.VideoFile)).Value;
        
        /// <summary>
        /// True if the first photo "pic&lt;Id&gt;_1.jpg" exists in the NAS Photos folder, otherwise
        /// true only when ImageId is positive.
        /// </summary>
        public bool HasPhoto 
            => (File.Exists(Globals.MySetting("NAS") + ("\\Photos\\pic" + Notification.Id.ToString("N") + "_1.jpg")))
            ?true:(Notification.ImageId>0);

        public AlarmData(NotificationBase notification)
        { Notification = notification; }

    }

}
