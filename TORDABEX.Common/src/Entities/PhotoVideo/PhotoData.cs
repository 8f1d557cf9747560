/*
 * A photo payload linked to an alarm Guid, with pixel size and timestamp added to the FileData
 * members.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace TORDABEX.Common.Entities.PhotoVideo
{
    [Serializable]
    [DataContract]
    [JsonObject]
    public class PhotoData : FileData
    {
        [DataMember]
        [JsonProperty]
        public Guid AlarmId { get; set; }
        
        /// <summary>
        /// Derived from FileBytes, so both serializers skip it. It is false for null bytes and for
        /// a zero-length array.
        /// </summary>
        [IgnoreDataMember]
        [JsonIgnore]
        public bool HasPhoto => FileBytes != null && FileBytes.Length > 0;

        [DataMember]
        [JsonProperty]
        public uint Width { get; set; }
        [DataMember]
        [JsonProperty]
        public uint Height { get; set; }
        [DataMember]
        [JsonProperty]
        public DateTime TimeStamp { get; set; }
        public PhotoData()
        {
        }

        /// <summary>
        /// Sets only the alarm link and timestamp; the file members stay at their defaults.
        /// </summary>
        public PhotoData(Guid alarmId, DateTime timeStamp) : this()
        {
            AlarmId = alarmId;
            TimeStamp = timeStamp;
        }
    }
}
