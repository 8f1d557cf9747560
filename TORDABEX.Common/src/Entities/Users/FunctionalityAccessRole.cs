/*
 * Link entity that joins a Role to a FunctionalityAccess, holding both navigation objects and
 * their integer keys. Every member is marked read-only for display.
 */
using Newtonsoft.Json;
using TORDABEX.Common.Configuration.Attributes;
using TORDABEX.Common.Interfaces.EntitiesInterfaces;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace TORDABEX.Common.Entities.Users
{
    /// <summary>
    /// IsReference keeps object identity, so a Role or FunctionalityAccess shared across the graph
    /// is serialized once and referenced afterwards.
    /// </summary>
    [Serializable(), DataContract(IsReference = true), JsonObject]
    public class FunctionalityAccessRole : IEntity
    {
        [DataMember, JsonProperty]
        [Visible(false)]
        [ReadOnly(true)]
        public int Id { get; set; }
        [DataMember, JsonProperty]
        [Visible(true)]
        [ReadOnly(true)]
        public Role Role { get; set; }
        [DataMember, JsonProperty]
        [Visible(true)]
        [ReadOnly(true)]
        public int RoleId { get; set; }
        [DataMember, JsonProperty]
        [Visible(true)]
        [ReadOnly(true)]
        public FunctionalityAccess FunctionalityAccess { get; set; }
        [DataMember, JsonProperty]
        [Visible(true)]
        [ReadOnly(true)]
        public int FunctionalityAccessId { get; set; }
    }
}
