/*
 * Contact entity for data contract serialization whose attributes control how it is displayed.
 * Visible and ReadOnly flag each field, and Required marks Name, TelephoneNumber and
 * GeneralConfigurationId.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using TORDABEX.Common.Configuration.Attributes;
using TORDABEX.Common.Interfaces.EntitiesInterfaces;

namespace TORDABEX.Common.Entities.Users
{
    [Serializable]
    [DataContract]
    public class Contact : IEntity
    {
        [DataMember]
        [Visible(false)]
        [ReadOnly(true)]
        public int Id { get; set; }
        [DataMember]
        [Required]
        [Visible(true)]
        [ReadOnly(false)]
        public string Name { get; set; }
        [DataMember]
        [Visible(true)]
        [ReadOnly(false)]
        public string LastName_First { get; set; }
        [DataMember]
        [Visible(true)]
        [ReadOnly(false)]
        public string LastName_Second { get; set; }
        [DataMember]
        [Required]
        [Visible(true)]
        [ReadOnly(false)]
        public string TelephoneNumber { get; set; }
        [DataMember]
        [Visible(true)]
        [ReadOnly(false)]
        public string Observations { get; set; }
        /// <summary>
        /// Required on an int is always satisfied because an int can never be null, so a zero id
        /// passes validation.
        /// </summary>
        [DataMember]
        [Required]
        [Visible(false)]
        [ReadOnly(true)]
        public int GeneralConfigurationId { get; set; }
    }
}
