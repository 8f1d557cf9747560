/*
 * Protocol template that links one ProtocolAction with three contacts, a technician and an
 * authority. Each reference is paired with an int id property, and both members of every pair are
 * serialized, so a receiver may get ids, objects or both. Nothing here keeps an object and its id
 * in step.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using TORDABEX.Common.Entities.Notifications;
using TORDABEX.Common.Configuration.Attributes;
using TORDABEX.Common.Entities.Communications;
using TORDABEX.Common.Entities.Users;
using Newtonsoft.Json;
using TORDABEX.Common.Interfaces.EntitiesInterfaces;

namespace TORDABEX.Common.Configuration.Protocol
{
	[Serializable]
	[DataContract]
	[JsonObject]
	public class ProtocolTemplate : IEntity
	{
		[DataMember]
		[JsonProperty]
		[Visible(false)]
		[ReadOnly(true)]
		public int Id { get; set; }

		[DataMember]
		[JsonProperty]
		public ProtocolAction ProtocolAction { get; set; }

		[DataMember]
		[JsonProperty]
		public int ProtocolActionId { get; set; }

		[DataMember]
		[JsonProperty]
		public Contact Contact1 { get; set; }

		[DataMember]
		[JsonProperty]
		public int Contact1Id { get; set; }

		[DataMember]
		[JsonProperty]
		public Contact Contact2 { get; set; }

		[DataMember]
		[JsonProperty]
		public int Contact2Id { get; set; }

		[DataMember]
		[JsonProperty]
		public Contact Contact3 { get; set; }

		[DataMember]
		[JsonProperty]
		public int Contact3Id { get; set; }

		[DataMember]
		[JsonProperty]
		public Contact Technician { get; set; }

		[DataMember]
		[JsonProperty]
		public int TechnicianId { get; set; }

		[DataMember]
		[JsonProperty]
		public Contact Authority { get; set; }

		[DataMember]
		[JsonProperty]
		public int AuthorityId { get; set; }

		/// <summary>
		/// Excluded from DataContract, XML and JSON output, so a deserialized template has a null
		/// Facility and holds no facility id of its own.
		/// </summary>
		[IgnoreDataMember, XmlIgnore, JsonIgnore]
		[Visible(false)]
		[ReadOnly(true)]
		public Facility Facility { get; set; }

		public ProtocolTemplate()
		{
		}
	}
}
