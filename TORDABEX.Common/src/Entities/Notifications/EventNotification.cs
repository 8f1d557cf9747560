/*
 * A non-alarm notification whose NotificationId is its EventId. It adds an event type string and
 * an optional channel. Its only constructor passes serverId to the base check, which requires
 * "IP:Port".
 */
using Newtonsoft.Json;
using TORDABEX.Common.Definitions;
using System;
using System.Runtime.Serialization;

namespace TORDABEX.Common.Entities.Notifications
{
    [DataContract]
    public class EventNotification : GatewayNotification
    {
        [IgnoreDataMember]
        [JsonProperty]
        public override Guid NotificationId { get { return EventId; } }

        [DataMember]
        public string EventType { get; set; }

        [DataMember]
        public int? ChannelId { get; set; }

        [DataMember]
        public Guid EventId { get; set; }

        public EventNotification(string serverId, string accountNumber, SourceSystemType sourceSystemType) :
            base(serverId, accountNumber, sourceSystemType)
        {}
    }
}
