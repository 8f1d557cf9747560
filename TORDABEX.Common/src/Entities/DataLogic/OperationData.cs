/*
 * Serializable record of one operation: Guid keys for a command data, a thread and a client, the
 * queued and resolved timestamps, and a result string. Every member carries both DataMember and
 * JsonProperty, so both serializers include it.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace TORDABEX.Common.Entities.DataLogic
{
    [Serializable]
    [DataContract]
    [JsonObject]
    public class OperationData
    {
        [DataMember]
        [JsonProperty]
        public Guid Id { get; set; }
        [DataMember]
        [JsonProperty]
        public Guid CommandDataId { get; set; }
        [DataMember]
        [JsonProperty]
        public Guid ThreadId { get; set; }
        [DataMember]
        [JsonProperty]
        public Guid ClientId { get; set; }
        [DataMember]
        [JsonProperty]
        public DateTime QeuedDateTime { get; set; }
        [DataMember]
        [JsonProperty]
        public DateTime ResolvedDateTime { get; set; }
        [DataMember]
        [JsonProperty]
        public string Result { get; set; }
    }
}
