/*
 * Serializable description of a routine: its id, the Guid of its main command data, an input
 * string, a name, a description, an availability text and an integer concurrency. It holds data
 * only and has no behavior.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace TORDABEX.Common.Entities.DataLogic
{
    [Serializable]
    [DataContract]
    [JsonObject]
    public class Routine
    {
        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public Guid MainCommandDataId { get; set; }
        [DataMember]
        public string Input { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string Availability { get; set; }
        [DataMember]
        public int Concurrency { get; set; }
    }
}
