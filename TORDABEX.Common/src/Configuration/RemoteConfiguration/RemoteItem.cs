/*
 * Describes one node of a remote source system's item tree and its XML and data-contract shape;
 * Children holds the sub-items. RemoteItemId is not stored but recomputed on every read from the
 * source system type, server id, channel and guid. Dictionary state reaches serializers through
 * surrogates: Properties through the PropertiesArray of SerializableKeyValuePair, and
 * CommandsConfiguration through an XML string.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Linq;
using System.ComponentModel;
using System.Diagnostics;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using TORDABEX.Common.Entities.Notifications;
using TORDABEX.Common.Entities.Communications;
using TORDABEX.Common.Definitions;
using TORDABEX.Common.Configuration.Attributes;
using TORDABEX.Common.Extensions;
using TORDABEX.Common.Interfaces.EntitiesInterfaces;

namespace TORDABEX.Common.Configuration.RemoteConfiguration
{
	[Serializable]
	[DataContract]
	public class RemoteItem : IEntity
	{
		[DataMember]
		[XmlElement]
		public int Id { get; set; }

		/// <summary>
		/// Each read calls CreateId with this item's fields, so it throws NotImplementedException
		/// for Onvif or AEOS items. Example: Uniview, ParentServerId "srvA" and ChannelId 3 give
		/// "srvA_3"; a Milestone item gives RemoteGuid as text.
		/// </summary>
		[NotMapped]
		[XmlIgnore]
		[IgnoreDataMember]
		public string RemoteItemId { get { return CreateId(ParentSourceSystemType, ParentServerId, ChannelId, RemoteGuid); } }

		/// <summary>
		/// Id of the parent server of this remote item
		/// </summary>
		[DataMember]
		[XmlElement]
		[Required]
		public string ParentServerId { get; set; }

		/// <summary>
		/// Name of this remote item
		/// </summary>
		[DataMember]
		[XmlElement]
		[Required]
		public string Name { get; set; }

		/// <summary>
		/// Kind of this remote item
		/// </summary>
		[DataMember]
		[XmlElement]
		public RemoteItemKind Kind { get; set; }

		/// <summary>
		/// FQID Xml Node of this remote item
		/// </summary>
		[DataMember]
		[XmlElement]
		public string FQID_XmlNode { get; set; }

		/// <summary>
		/// XmlSerializer cannot handle dictionaries, so XML carries these entries through
		/// PropertiesArray under the element name Properties, while DataContract serializes the
		/// dictionary itself.
		/// </summary>
		[DataMember]
		[XmlIgnore]
		public Dictionary<string, string> Properties { get; set; }

		/// <summary>
		/// Used by XmlSerializer and hidden from property grids, editors and the debugger. Each get
		/// builds a new array of new pairs, so editing those elements does not change Properties.
		/// </summary>
		[IgnoreDataMember]
		[XmlArray("Properties")]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public SerializableKeyValuePair<string, string>[] PropertiesArray
		{
			get
			{
				// A null Properties stays null; otherwise each entry is copied in the dictionary's
				// enumeration order.
				return Properties?.Select(p => p.ToSerializablePair()).ToArray();
			}
			set
			{
				// Replaces Properties as a whole. ToDictionary throws ArgumentException when two
				// pairs share a key and ArgumentNullException on a null key.
				Properties = value == null
								? null
								: value.ToDictionary(p => p.Key, p => p.Value);
			}
		}

		/// <summary>
		/// List of children of this remote item
		/// </summary>
		[DataMember]
		[XmlElement]
		public List<RemoteItem> Children { get; set; }

		[DataMember]
		[XmlElement]
		public int? RemoteItemParentId { get; set; }

		[DataMember]
		[XmlElement]
		public Guid RemoteGuid { get; set; }

		[DataMember]
		[XmlElement]
		public int? ChannelId { get; set; }

		[DataMember]
		[XmlElement]
		public SourceSystemType ParentSourceSystemType { get; set; }

		[DataMember]
		[XmlElement]
		public bool Enabled { get; set; }

		[DataMember]
		[XmlElement]
		public string RTSPConnStringFormat { get; set; }

		[DataMember]
		[XmlElement]
		public string ZoneOrContextOrSupportDevice { get; set; }

		/// <summary>
		/// Kept out of DataContract, XML and the database mapping; serializers see it only as the
		/// string in CommandsConfigurationAsXML.
		/// </summary>
		[ComplexConfigurationType]
		[ReadOnly(false)]
		[Visible(true)]
		[IgnoreDataMember, XmlIgnore, NotMapped]
		public SerializableDictionary<RemoteItemCommand, string> CommandsConfiguration { get; set; }

		/// <summary>
		/// Null maps to null in both directions. Otherwise the whole dictionary is converted to and
		/// from one XML string, so assigning this property replaces CommandsConfiguration.
		/// </summary>
		[ReadOnly(true)]
		[Visible(false)]
		[DataMember]
		public string CommandsConfigurationAsXML
		{
			get => CommandsConfiguration == null ? null : SerializableDictionary<RemoteItemCommand, string>.ToXml(CommandsConfiguration);
			set => CommandsConfiguration = value == null ? null : SerializableDictionary<RemoteItemCommand, string>.FromXml(value);
		}

		[DataMember]
		[XmlElement]
		[ComplexConfigurationType]
		[ReadOnly(true)]
		[Visible(false)]
		public AlarmType AlarmType { get; set; }

		[DataMember]
		[XmlElement]
		[ReadOnly(true)]
		[Visible(false)]
		public int AlarmTypeId { get; set; }

		[DataMember]
		[XmlElement]
		[ReadOnly(true)]
		[Visible(false)]
		public int SourceSystemConfigurationId { get; set; }

		/// <summary>
		/// Children and CommandsConfiguration start empty, not null. DataContractSerializer does
		/// not run constructors, so objects it creates get only what the stream supplies.
		/// </summary>
		public RemoteItem()
		{
			Children = new List<RemoteItem>();
			CommandsConfiguration = new SerializableDictionary<RemoteItemCommand, string>();
		}

		public RemoteItem(string serverId)
			: this()
		{
			ParentServerId = serverId;
		}

		/// <summary>
		/// The public overloads all pass into the private four-argument CreateId. Guid arguments
		/// become text through Guid.ToString(), the lowercase hyphenated form.
		/// </summary>
		public static string CreateId(SourceSystemType sourceSystemType, string serverId)
		{
			return CreateId(sourceSystemType, serverId, null, null);
		}

		public static string CreateId(SourceSystemType sourceSystemType, string serverId, int? channelId)
		{
			return CreateId(sourceSystemType, serverId, channelId, (string)null);
		}

		public static string CreateId(SourceSystemType sourceSystemType, string serverId, int? channelId, Guid remoteGuid)
		{
			return CreateId(sourceSystemType, serverId, channelId, remoteGuid.ToString());
		}

		public static string CreateId(SourceSystemType sourceSystemType, string serverId, string remoteGuid)
		{
			return CreateId(sourceSystemType, serverId, null, remoteGuid);
		}

		public static string CreateId(SourceSystemType sourceSystemType, string serverId, Guid remoteGuid)
		{
			return CreateId(sourceSystemType, serverId, null, remoteGuid.ToString());
		}

		private static string CreateId(SourceSystemType parentSourceSystemType, string parentServerId, int? channelId, string remoteGuid)
		{
			switch (parentSourceSystemType)
			{
				// Milestone ids are the guid text alone; server and channel are ignored. The
				// overloads that pass no guid therefore return null here.
				case SourceSystemType.Milestone:
					return remoteGuid;

				// Uniview and Xtralis ignore the guid. With server "srvA" and channel 2 the id is
				// "srvA_2"; with no channel it is the server id, or "" if that is null. A null
				// server with channel 2 gives "_2".
				case SourceSystemType.Uniview:
				case SourceSystemType.Xtralis:

					if (channelId != null)
						return parentServerId + "_" + channelId.Value.ToString();
					else
						return parentServerId ?? "";

				default:
					// Onvif, AEOS and any value outside the enum reach this branch and throw.
					throw new NotImplementedException("Value of RemoteItemId not implemented for SourceSystemType=" + parentSourceSystemType.ToString() + ".");
			}
		}
	}

	/// <summary>
	/// Mutable key/value pair for XmlSerializer, which cannot fill KeyValuePair's read-only Key and
	/// Value. Elements and roots are named KeyValue.
	/// </summary>
	[XmlType("KeyValue")]
	[XmlRoot("KeyValue")]
	public class SerializableKeyValuePair<TKey, TValue> : ISerializableKeyValuePair<TKey, TValue>
	{
		public TKey Key { get; set; }
		public TValue Value { get; set; }

		/// <summary>
		/// XmlSerializer needs this public parameterless constructor to create elements before
		/// setting Key and Value.
		/// </summary>
		public SerializableKeyValuePair()
		{
		}
	}

	public interface ISerializableKeyValuePair<K, V>
	{
		K Key { get; set; }

		V Value { get; set; }
	}

	public static class SerializableKeyValuePairExtensions
	{
		/// <summary>
		/// Copies key and value into a new pair; a reference-type value is shared, not cloned.
		/// </summary>
		public static SerializableKeyValuePair<TKey, TValue> ToSerializablePair<TKey, TValue>(this KeyValuePair<TKey, TValue> pair)
		{
			return new SerializableKeyValuePair<TKey, TValue> { Key = pair.Key, Value = pair.Value };
		}
	}
}
