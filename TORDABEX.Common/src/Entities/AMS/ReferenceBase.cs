/*
 * Abstract base for AMS references, shaped like ObjectBase but with no byte-content constructor
 * and no FileLength.
 */
using System;

namespace TORDABEX.Common.Entities.AMS
{
    public abstract class ReferenceBase
    {
        public uint Id { get; set; }
        public string Type { get; set; }
        public string Account { get; set; }
        public string DeviceId { get; set; }
        public string Content { get; set; }
        public string EventId { get; set; }

        public ReferenceBase(uint id, string type, string account, string deviceId, string content, string eventId = null)
        {
            this.Id = id;
            this.Type = type;
            this.Account = account;
            this.DeviceId = deviceId;
            this.Content = content;
            this.EventId = eventId;
        }

        public virtual bool IsReady()
        {
            // Ready when Type, Account, DeviceId and Content are not the empty string. Null values
            // pass, and EventId is not checked.
            return (this.Type != string.Empty &&
                    this.Account != string.Empty &&
                    this.DeviceId != string.Empty &&
                    this.Content != string.Empty);
        }
    }
}
