/*
 * Configuration entry of the code-and-description kind, tied to a general configuration through
 * GeneralConfigurationId. Serializable, DataContract and JsonObject let one instance pass through
 * binary, WCF or Json.NET serialization. Visible and ReadOnly mark Id and GeneralConfigurationId
 * as hidden and fixed, while Code and Description are shown and editable.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using TORDABEX.Common.Entities.Notifications;
using TORDABEX.Common.Configuration.Attributes;
using TORDABEX.Common.Entities.Communications;
using Newtonsoft.Json;
using TORDABEX.Common.Interfaces.EntitiesInterfaces;

namespace TORDABEX.Common.Configuration.Protocol
{
	[Serializable]
	[DataContract]
	[JsonObject]
	public class AlarmResult : IConfigurationEntity
	{
		[DataMember]
		[JsonProperty]
		[Visible(false)]
		[ReadOnly(true)]
		public int Id { get; set; }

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

		[DataMember]
		[JsonProperty]
		[Visible(false)]
		[ReadOnly(true)]
		public int GeneralConfigurationId { get; set; }

		public AlarmResult()
		{
		}
	}
}
