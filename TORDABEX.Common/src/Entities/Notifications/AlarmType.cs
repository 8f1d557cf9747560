/*
 * Configuration entity for an alarm type, serialized by DataContract and Json.NET (through the
 * Collection and FieldName aliases) and annotated with Required, Visible and ReadOnly for editing.
 */
using TORDABEX.Common.Configuration.Attributes;
using TORDABEX.Common.Entities.Detached;
using TORDABEX.Common.Interfaces.EntitiesInterfaces;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Security.Claims;
using Collection = Newtonsoft.Json.JsonObjectAttribute;
using FieldName = Newtonsoft.Json.JsonPropertyAttribute;

namespace TORDABEX.Common.Entities.Notifications
{
    [Serializable]
    [DataContract]
    [Collection]
    public class AlarmType : IConfigurationEntity
    {
        public const string GenericAlarmTypeCode = "GenericAlarmType";

        /// <summary>
        /// ReadOnly(true) here and on Priority; only Code and Description carry ReadOnly(false).
        /// </summary>
        [DataMember]
        [FieldName]
        [Visible(true)]
        [ReadOnly(true)]
        public int Id { get ; set ; }

        [Required]
        [DataMember]
        [FieldName]
        [Visible(true)]
        [ReadOnly(false)]
        public String Code { get; set; }

        [DataMember]
        [FieldName]
        [Visible(true)]
        [ReadOnly(false)]
        public String Description { get; set; }

        [Required]
        [DataMember]
        [FieldName]
        [Visible(true)]
        [ReadOnly(true)]
        public int Priority { get; set; }


        /// <summary>
        /// The only member without FieldName and the only one marked Visible(false).
        /// </summary>
        [Required]
        [DataMember]
        [Visible(false)]
        [ReadOnly(true)]
        public int GeneralConfigurationId { get; set; }
    }
}
