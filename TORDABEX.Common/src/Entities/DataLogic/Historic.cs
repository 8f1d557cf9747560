/*
 * Serializable record with the same Id, OperationId, DataType, RecordDate, Raw and Tags members as
 * RawData, plus a HistorificationDate. A RawData's values can be copied across with one extra
 * timestamp. Every member is opted in for both DataContract and Json.NET serialization.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace TORDABEX.Common.Entities.DataLogic
{
    [Serializable]
    [DataContract]
    [JsonObject]
    public class Historic
    {
        [DataMember]
        [JsonProperty]
        public Guid Id { get; set; }
        [DataMember]
        [JsonProperty]
        public Guid OperationId { get; set; }
        [DataMember]
        [JsonProperty]
        public string DataType { get; set; }
        [DataMember]
        [JsonProperty]
        public DateTime RecordDate { get; set; }
        [DataMember]
        [JsonProperty]
        public byte[] Raw { get; set; }
        [DataMember]
        [JsonProperty]
        public string Tags { get; set; }
        [DataMember]
        [JsonProperty]
        public DateTime HistorificationDate { get; set; }
    }
}
