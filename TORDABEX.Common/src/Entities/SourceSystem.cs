/*
 * Serializable runtime view of a source system. It is built either empty or from a
 * SourceSystemConfiguration whose settings it copies into its own properties.
 */
using System;
using System.Runtime.Serialization;
using TORDABEX.Common.Configuration;
using TORDABEX.Common.Definitions;
using TORDABEX.Common.Definitions.Enums;

namespace TORDABEX.Common.Entities
{
    [Serializable]
    [DataContract]
    public class SourceSystem
    {
        [DataMember]
        public int FacilityId { get; set; }
        /// <summary>
        /// SystemStatus and LicenseStatus are not set by the configuration constructor and keep
        /// their default values.
        /// </summary>
        [DataMember]
        public Definitions.SourceSystemStatus SystemStatus { get; set; }
        [DataMember]
        public bool Enable { get; set; }
        [DataMember]
        public SourceSystemConfiguration Configuration { get; set; }
        [DataMember]
        public int ConfigurationId { get; set; }
        [DataMember]
        public string AccountNumber { get; set; }
        [DataMember]
        public SourceSystemType SystemType { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string ServerId { get; set; }
        [DataMember]
        public LicenseStatus LicenseStatus { get; set; }

        /// <summary>
        /// Leaves every property at its default value, including a null Configuration.
        /// </summary>
        public SourceSystem()
        {

        }

        /// <summary>
        /// Copies the configuration values once, so later changes to the configuration are not
        /// reflected in Enable, Name and the other copied properties, although Configuration keeps
        /// the reference. A null configuration throws NullReferenceException at the first field
        /// read.
        /// </summary>
        public SourceSystem(SourceSystemConfiguration configuration)
        {
            this.Configuration = configuration;
            Enable = configuration.Enable;
            ConfigurationId = configuration.Id;
            AccountNumber = configuration.AccountNumber;
            SystemType = configuration.SourceSystemType;
            Name = configuration.Name;
            ServerId = configuration.ServerId;
            FacilityId = configuration.FacilityId;
        }
    }
}
