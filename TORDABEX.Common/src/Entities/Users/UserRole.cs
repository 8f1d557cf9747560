/*
 * Join entity linking one User to one Role, holding both navigation properties and both
 * foreign-key ids; GenericPrincipal reaches each role through it.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TORDABEX.Common.Configuration.Attributes;
using TORDABEX.Common.Interfaces.EntitiesInterfaces;

namespace TORDABEX.Common.Entities.Users
{
    [Serializable]
    [DataContract(IsReference = true)]
    [JsonObject]
    public class UserRole : IEntity
    {
        [DataMember]
        [JsonProperty]
        [Visible(false)]
        [ReadOnly(true)]
        public int Id { get; set; }

        [DataMember]
        [JsonProperty]
        [Visible(true)]
        [ReadOnly(true)]
        public Role Role { get; set; }

        /// <summary>
        /// Kept beside the Role navigation; nothing here keeps the two in agreement.
        /// </summary>
        [DataMember]
        [JsonProperty]
        [Visible(true)]
        [ReadOnly(true)]
        public int RoleId { get; set; }
        
        /// <summary>
        /// IgnoreDataMember drops this back-reference from DataContract output, while JsonProperty
        /// still includes it in JSON.
        /// </summary>
        [IgnoreDataMember]
        [JsonProperty]
        [Visible(true)]
        [ReadOnly(true)]
        public User User { get; set; }

        [DataMember]
        [JsonProperty]
        [Visible(true)]
        [ReadOnly(true)]
        public int UserId { get; set; }
    }
}
