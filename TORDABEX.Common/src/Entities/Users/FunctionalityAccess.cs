/*
 * Configuration entity for one permission. It has an editable Code and Description, links to
 * roles, and a parent/child tree. IsReference lets DataContract serialization keep shared and
 * cyclic references. JSON and XML skip the navigation properties, so there the tree is carried
 * only by ParentFunctionalityAccessId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Newtonsoft.Json;
using TORDABEX.Common.Configuration.Attributes;
using TORDABEX.Common.Interfaces.EntitiesInterfaces;

namespace TORDABEX.Common.Entities.Users
{
    [Serializable]
    [DataContract(IsReference = true)]
    [JsonObject]
    public class FunctionalityAccess : IConfigurationEntity
    {
        [DataMember]
        [JsonProperty]
        [Visible(true)]
        [ReadOnly(true)]
        public int Id { get; set; }


        /// <summary>
        /// GenericPrincipal keys permissions by this value, and IsInRole checks it exactly. The
        /// IsInRole(code, accessType) extension looks for code + "_" + accessType, so only codes in
        /// that form match it.
        /// </summary>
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
        /// Not initialized by the constructor, so it stays null unless it is assigned or loaded.
        /// </summary>
        [DataMember]
        [JsonProperty]
        [Visible(true)]
        [ReadOnly(false)]
        public List<FunctionalityAccessRole> FunctionalityAccessRoles { get; set; }

        [DataMember]
        [XmlIgnore]
        [JsonIgnore]
        [Visible(false)]
        [ReadOnly(true)]
        public FunctionalityAccess ParentFunctionalityAccess { get; set; }

        /// <summary>
        /// The only parent link that JSON carries, because ParentFunctionalityAccess is JSON- and
        /// XML-ignored.
        /// </summary>
        [DataMember]
        [JsonProperty]
        [Visible(false)]
        [ReadOnly(true)]
        public int? ParentFunctionalityAccessId { get; set; }

        [DataMember]
        [XmlIgnore]
        [JsonIgnore]
        [Visible(false)]
        [ReadOnly(true)]
        public List<FunctionalityAccess> ChildrenFunctionalityAccesses { get; set; }
        
	    [DataMember]
        [JsonProperty]
        [Visible(false)]
        [ReadOnly(true)]
        public int GeneralConfigurationId { get; set; }
	    
	    
        /// <summary>
        /// Only the children list is created; the role links remain null.
        /// </summary>
        public FunctionalityAccess()
        {
            ChildrenFunctionalityAccesses = new List<FunctionalityAccess>();
        }
    }
}
