/*
 * Abstract base for source-system notifications. The KnownType attributes let data contract
 * serialization carry AlarmNotification and EventNotification where GatewayNotification is
 * declared. ServerId holds "IP:Port": the parameterized constructor checks it, and SourceSystemIP
 * and SourceSystemPort split it back. AccountNumber and GatewayTimeStamp can be set only here or
 * by derived types.
 */
using Newtonsoft.Json;
using TORDABEX.Common.Definitions;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TORDABEX.Common.Entities.Notifications
{
    [DataContract]
    [KnownType(typeof(AlarmNotification))]
    [KnownType(typeof(EventNotification))]
    public abstract class GatewayNotification
    {
        [IgnoreDataMember]
        [JsonProperty]
        public abstract Guid NotificationId { get; }

        [DataMember]
        public string AccountNumber { get; protected set; }

        [DataMember]
        public string SourceName { get; set; }

        [DataMember]
        public DateTime SourceSystemTimeStamp { get; set; }

        [DataMember]
        public DateTime GatewayTimeStamp { get; protected set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string CustomTag { get; set; }

        [DataMember]
        public string ServerId { get; set; }

        [IgnoreDataMember]
        [NotMapped]
        [XmlIgnore]
        public string SourceSystemIP
        {
            get
            {
                if (string.IsNullOrEmpty(ServerId))
                {
                    return ServerId;
                }

                return ServerId.Split(':')[0];
            }
        }

        [IgnoreDataMember]
        [NotMapped]
        [XmlIgnore]
        public int SourceSystemPort
        {
            get
            {
                if (string.IsNullOrEmpty(ServerId))
                {
                    return 0;
                }

                return int.Parse(ServerId.Split(':')[1]);
            }
        }

        [DataMember]
        public SourceSystemType SourceSystemType { get; set; }

        [DataMember]
        [JsonProperty]
        public string EventName { get; set; }

        public GatewayNotification()
        { }


        public GatewayNotification(string serverId, string accountNumber, SourceSystemType sourceSystemType)
        {
            if (string.IsNullOrEmpty(serverId))
            {
                throw new ArgumentException("ServerId can't be null neither empty");
            }

            if (serverId.Split(':').Length != 2)
            {
                throw new ArgumentException("ServerId has to have the format: 'IP:Port'");
            }

            ServerId = serverId;
            AccountNumber = accountNumber;
            // Local time at construction, kept apart from SourceSystemTimeStamp, which the caller
            // supplies.
            GatewayTimeStamp = DateTime.Now;
            SourceSystemType = sourceSystemType;
        }
    }
}
