/*
 * Abstract base for photo and video payloads: an id, an optional FILE_TYPE, a length, a name, raw
 * bytes and a notification Guid. Only subclasses can be created.
 */
using TORDABEX.Common.Definitions;
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace TORDABEX.Common.Entities.PhotoVideo
{
    [Serializable]
    [DataContract]
    [JsonObject]
    public abstract class FileData
    {
        [DataMember]
        [JsonProperty]
        public Guid Id { get; set; }
        [DataMember]
        [JsonProperty]
        public FILE_TYPE? FileType { get; set; }
        /// <summary>
        /// Set independently of FileBytes; nothing here keeps the two in agreement.
        /// </summary>
        [DataMember]
        [JsonProperty]
        public long FileLength { get; set; }
        [DataMember]
        [JsonProperty]
        public string FileName { get; set; }
        [DataMember]
        [JsonProperty]
        public byte[] FileBytes { get; set; }
        [DataMember]
        [JsonProperty]
        public Guid NotificationId { get; set; }
    }
}
