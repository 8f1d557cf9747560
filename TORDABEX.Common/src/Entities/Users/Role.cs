/*
 * Configuration entity for a role: a name, an ADGroup string, the functionality links that
 * GenericPrincipal reads to grant access, and the user links. IsReference keeps the shared
 * references between roles, users and functionalities intact under DataContract serialization.
 */
using System;
using System.Collections.Generic;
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
    public class Role : IEntity
    {
        [DataMember]
        [JsonProperty]
        [Visible(true)]
        [ReadOnly(true)]
        public int Id { get; set; }
        
        [DataMember]
        [JsonProperty]
        [Visible(true)]
        [ReadOnly(false)]
        public string Name { get; set; }
        
        [DataMember]
        [JsonProperty]
        [Visible(true)]
        [ReadOnly(false)]
        public string ADGroup { get; set; }

        /// <summary>
        /// Read by GenericPrincipal to collect the codes this role grants.
        /// </summary>
        [DataMember]
        [JsonProperty]
        [Visible(true)]
        [ReadOnly(false)]
        public List<FunctionalityAccessRole> FunctionalityAccessRoles { get; set; }

        
        [DataMember]
        [JsonProperty]
        [Visible(true)]
        [ReadOnly(true)]
        public List<UserRole> UserRoles { get; set; }
        
	    [DataMember]
        [JsonProperty]
        [Visible(false)]
        [ReadOnly(true)]
        public int GeneralConfigurationId { get; set; }
	    
	    
        /// <summary>
        /// Both lists start empty, so a new role contributes no codes instead of failing with null
        /// during GenericPrincipal's walk.
        /// </summary>
        public Role()
        {
            FunctionalityAccessRoles = new List<FunctionalityAccessRole>();
            UserRoles = new List<UserRole>();
        }
    }
}
