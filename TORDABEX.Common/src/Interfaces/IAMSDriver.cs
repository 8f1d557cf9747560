/*
 * Contract for a driver that builds outgoing AMS messages from events, file objects, file
 * references and keepalives. Its members create a message container, add these items, clear
 * objects and produce the string to send. Each item can be passed as raw fields, or built first
 * with a Create method and then passed to the matching Add overload. It also maps file types to
 * codes and classifies alarm notifications.
 */
using TORDABEX.Common.Entities.Notifications;
using TORDABEX.Common.Entities.AMS;
using TORDABEX.Common.Definitions;

namespace TORDABEX.Common.Interfaces
{
	public interface IAMSDriver
    {
        bool AddTag_Tag
        {
            get;
            set;
        }

        bool AddTag_Area
        {
            get;
            set;
        }

        /// <summary>
        /// Read-only here, so the implementation alone decides whether one message may hold several
        /// objects.
        /// </summary>
        bool AllowMultipleObjectsInTheSameMessage
        {
            get;
        }

        void CreateMessageContainer();

        string GenerateStringToSend();

        /// <summary>
        /// This form takes the event code as a string, whereas CreateEvent takes an ALARM_MESSAGES
        /// value plus a separate otherCode.
        /// </summary>
        void AddEvent(uint id, PROTOCOLS proto, string account, string code, string zone, string area, string message);

        /// <summary>
        /// Content is text here and bytes in the next overload; eventId is null when omitted.
        /// </summary>
        void AddObject(uint id, FILE_TYPE type, string account, string deviceId, string content, string eventId = null);

        void AddObject(uint id, FILE_TYPE type, string account, string deviceId, byte[] content, string eventId = null);

        void AddReference(uint id, FILE_TYPE type, string account, string deviceId, string content, string eventId = null);

        void AddKeepalive();

        /// <summary>
        /// These overloads take items already built, such as those returned by the Create methods,
        /// instead of raw fields.
        /// </summary>
        void AddReference(uint id, ReferenceBase reference);

        void AddEvent(uint id, EventBase ev);

        void AddObject(uint id, ObjectBase obj);

        EventBase CreateEvent(uint id, PROTOCOLS protocol, string account, ALARM_MESSAGES code, string zone, string area, string message, string otherCode);

        ObjectBase CreateObject(uint id, FILE_TYPE type, string account, string deviceId, string content, string eventId = null);

        ObjectBase CreateObject(uint id, FILE_TYPE type, string account, string deviceId, byte[] content, string eventId = null);

        ReferenceBase CreateReference(uint id, FILE_TYPE type, string account, string deviceId, string content, string eventId = null);

        string GetFileTypeCode(FILE_TYPE filetype);

        void ClearObjects();

        bool IsRemoteConciergeEvent(AlarmNotification alarm);

        bool IsLocalAlarmOnly(AlarmNotification alarm);
    }
}
