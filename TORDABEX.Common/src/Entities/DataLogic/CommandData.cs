/*
 * Serializable record for one command, with its id, precondition, alias, timeout, tags and snippet
 * name, plus two pipe-separated lists of Guid strings. Nextings merges both lists into one Guid
 * list, normal successors first and error successors after.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace TORDABEX.Common.Entities.DataLogic
{
    [Serializable]
    [DataContract]
    [JsonObject]
    public class CommandData
    {
        [DataMember]
        [JsonProperty]
        public Guid Id { get; set; }
        [DataMember]
        [JsonProperty]
        public string Precondition { get; set; }
        [DataMember]
        [JsonProperty]
        public string NextCommands { get; set; }
        [DataMember]
        [JsonProperty]
        public string OnErrorCommands { get; set; }
        public List<Guid> Nextings
        {   get
            {
                var result = new List<Guid>();
                // Stray pipes are trimmed so that empty or missing lists add no empty segments.
                // For example, "a|b|" plus null gives "a|b|", which trims to "a|b"; two empty
                // lists give "|", which trims to "". Each remaining segment must parse as a Guid,
                // or the Guid constructor throws.
                var str = ((NextCommands ?? "").TrimEnd('|') + "|" + (OnErrorCommands ?? "").TrimEnd('|')).TrimEnd('|').TrimStart('|');
                if (string.IsNullOrEmpty(str))
                    return result;
                return str.Split('|').Select(r => new Guid(r)).ToList(); 
            }
        }

        [DataMember]
        [JsonProperty]
        public string Alias { get; set; }
        [DataMember]
        [JsonProperty]
        public int Timeout { get; set; }
        [DataMember]
        [JsonProperty]
        public string Tags { get; set; }
        [DataMember]
        [JsonProperty]
        public string SnippetName { get; set; }
    }
}
