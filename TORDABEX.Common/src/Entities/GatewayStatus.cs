/*
 * Serializable snapshot of gateway health that holds the status of each source system and the AMS
 * server status, both exposed as data members for data contract serialization.
 */
using System;
using System.Collections.Generic;
using TORDABEX.Common.Configuration;
using TORDABEX.Common.Definitions;
using TORDABEX.Common.Interfaces;

namespace TORDABEX.Common.Entities
{
    [System.Serializable]
    [System.Runtime.Serialization.DataContract]
    public class GatewayStatus
    {
        [System.Runtime.Serialization.DataMember]
        public List<SourceSystem> SourceSystemStatus { get; set; }
        [System.Runtime.Serialization.DataMember]
        public Definitions.SourceSystemStatus AMSServerStatus { get; set; }
    }
}
