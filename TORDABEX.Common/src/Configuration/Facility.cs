/*
 * Serializable configuration entity that groups a named facility with its source system
 * configurations and a protocol template. DataContract with IsReference keeps shared object
 * references intact when serialized. Because the class carries ComplexConfigurationType,
 * SettingRowList expands it into child rows and reads each member's ReadOnly and Visible
 * attributes. Only Name and Observations are marked editable and visible.
 */
using TORDABEX.Common.Configuration.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Newtonsoft.Json;
using TORDABEX.Common.Interfaces.EntitiesInterfaces;
using TORDABEX.Common.Configuration.Protocol;

namespace TORDABEX.Common.Configuration
{
    [Serializable]
    [DataContract(IsReference = true)]
    [ComplexConfigurationType]
    public class Facility : IEntity
    {
        [DataMember]
        [Visible(false)]
        [ReadOnly(true)]
        public int Id { get; set; }
        [DataMember]
        [Visible(false)]
        [ReadOnly(true)]
        public List<SourceSystemConfiguration> SourceSystemsConfigurations { get; set; }
        [DataMember]
        [JsonProperty]
        [Visible(false)]
        [ReadOnly(true)]
        public ProtocolTemplate ProtocolTemplate { get; set; }

        [DataMember]
        [Required]
        [Visible(true)]
        [ReadOnly(false)]
        public string Name { get; set; }
        [DataMember]
        [Visible(true)]
        [ReadOnly(false)]
        public string Observations { get; set; }
        [DataMember]
        [Visible(false)]
        [ReadOnly(true)]
        public int GeneralConfigurationId { get; set; }

        #region Constructor
        public Facility()
        {
            // DataContract deserialization does not run constructors, so a deserialized instance
            // can still hold null in this list.
            SourceSystemsConfigurations = new List<SourceSystemConfiguration>();
        }
        #endregion
    }
}
