/*
 * A user entity that also serves as the IIdentity of GenericPrincipal. It holds name parts, ADUser
 * and UserName, a stored password hash, role links and a configuration id. Encrypt turns
 * Password_Plain into the stored Password through EncryptOneWay. AuthenticationType and
 * IsAuthenticated satisfy IIdentity but are NotMapped; GenericPrincipal sets IsAuthenticated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using Newtonsoft.Json;
using TORDABEX.Common.Configuration.Attributes;
using TORDABEX.Common.Interfaces.EntitiesInterfaces;

namespace TORDABEX.Common.Entities.Users
{
    [Serializable]
    [DataContract(IsReference = true)]
    [JsonObject]
    public class User : IEntity, IIdentity
    {
        [DataMember]
        [JsonProperty]
        [Visible(false)]
        [ReadOnly(true)]
        public int Id { get; set; }
        
        [Required]
        [DataMember]
        [JsonProperty]
        [Visible(true)]
        [ReadOnly(false)]
        public string Name { get; set; }
        
        [DataMember]
        [JsonProperty]
        [Visible(true)]
        [ReadOnly(false)]
        public string LastName_First { get; set; }
        
        [DataMember]
        [JsonProperty]
        [Visible(true)]
        [ReadOnly(false)]
        public string LastName_Second { get; set; }

        [DataMember]
        [JsonProperty]
        [Visible(true)]
        [ReadOnly(false)]
        public string ADUser { get; set; }
        
        [Required]
        [DataMember]
        [JsonProperty]
        [Visible(true)]
        [ReadOnly(false)]
        public string UserName { get; set; }
        
        private string _password;
        /// <summary>
        /// Holds the Base64 SHA-256 value that Encrypt produces, and every serializer here includes
        /// it.
        /// </summary>
        [DataMember]
        [JsonProperty]
        [Visible(true)]
        [ReadOnly(false)]
        public string Password
        {
            get => _password;
            set => _password = value;
        }

        /// <summary>
        /// Plain text input for Encrypt. NotMapped keeps it out of the mapped model, JsonIgnore
        /// keeps it out of JSON, and without DataMember the DataContract serializer skips it too.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        [Visible(false)]
        [ReadOnly(true)]
        public string Password_Plain { get; set; }

        /// <summary>
        /// Walked by GenericPrincipal. The constructor starts it empty so a user without roles gets
        /// no codes.
        /// </summary>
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
	    
        [NotMapped]
        public string AuthenticationType { get; set; }
        /// <summary>
        /// Overwritten by the GenericPrincipal constructor on each wrap.
        /// </summary>
        [NotMapped]
        public bool IsAuthenticated { get; set; }
        
        public User()
        {
            UserRoles = new List<UserRole>();
        }
        
        /// <summary>
        /// Hashes the UTF-8 bytes with SHA-256 and Base64-encodes the 32-byte digest, so the result
        /// is always 44 characters. The same input always gives the same output. A null argument
        /// makes GetBytes throw ArgumentNullException.
        /// </summary>
        public static string EncryptOneWay(string plainPassword)
        {
            using (HashAlgorithm algorithm = SHA256.Create())
            {
                var plainBytes = Encoding.UTF8.GetBytes(plainPassword);
                var hashedBytes = algorithm.ComputeHash(plainBytes);
                algorithm.Clear();

                return Convert.ToBase64String(hashedBytes);
            }
        }

        /// <summary>
        /// A null Password_Plain is hashed as "", so Password becomes the 44-character hash of the
        /// empty string rather than null.
        /// </summary>
        public void Encrypt()
        {
            Password = EncryptOneWay(Password_Plain ?? "");
        }
    }
}
