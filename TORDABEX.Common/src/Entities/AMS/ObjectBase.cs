/*
 * Abstract base for AMS objects whose content is tied to an account and a device, with an optional
 * link to an event.
 */
using System;

namespace TORDABEX.Common.Entities.AMS
{
    public abstract class ObjectBase
    {
        public uint Id { get; set; }
        public string Type { get; set; }
        public string Account { get; set; }
        public string DeviceId { get; set; }
        public string Content { get; set; }
        public string EventId { get; set; }
        public string FileLength { get; set; }

        public ObjectBase(uint id, string type, string account, string deviceId, string content, string eventId = null)
        {
            this.Id = id;
            this.Type = type;
            this.Account = account;
            this.DeviceId = deviceId;
            this.Content = content;
            this.EventId = eventId;
        }

        /// <summary>
        /// Byte content is stored as Base64 text, so Content always holds a string. For example,
        /// bytes {1,2,3} become "AQID".
        /// </summary>
        public ObjectBase(uint id, string type, string account, string deviceId, byte[] content, string eventId = null) : this(id, type, account, deviceId, Convert.ToBase64String(content), eventId)
        {
        }

        public virtual bool IsReady()
        {
            // Only empty strings fail this check; null fields still pass. EventId and FileLength
            // are not checked.
            return (this.Type != string.Empty &&
                    this.Account != string.Empty &&
                    this.DeviceId != string.Empty &&
                    this.Content != string.Empty);
        }

        /// <summary>
        /// Links the object to its event after construction and overwrites any id passed to the
        /// constructor.
        /// </summary>
        public virtual void SetRelatedEventId(string eventId)
        {
            this.EventId = eventId;
        }
    }
}
