/*
 * A protocol action made of an editable Code and Description, keyed by Id and linked to its owning
 * GeneralConfiguration by GeneralConfigurationId; both numeric fields are hidden and read-only in
 * the metadata.
 */
using Newtonsoft.Json;
using TORDABEX.Common.Configuration.Attributes;
using TORDABEX.Common.Interfaces.EntitiesInterfaces;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace TORDABEX.Common.Configuration
{
    [Serializable]
    [DataContract]
    [JsonObject]
    public class ProtocolAction : IConfigurationEntity
    {
        public ProtocolAction()
        {
        }

        [DataMember]
        [JsonProperty]
        [Visible(false)]
        [ReadOnly(true)]
        public int Id { get; set; }

        [DataMember]
        [JsonProperty]
        [Visible(true)]
        [ReadOnly(false)]
        public string Code { get; set; }

        [DataMember]
        [JsonProperty]
        [Visible(true)]
        [ReadOnly(false)]
        public string Description { get; set; }




        /// <summary>
        /// GeneralConfiguration keeps these in its ProtocolActions list; this value points back to
        /// that owner.
        /// </summary>
        [DataMember]
        [JsonProperty]
        [Visible(false)]
        [ReadOnly(true)]
        public int GeneralConfigurationId { get; set; }
    }
}
