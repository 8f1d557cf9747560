/*
 * Binds a channel number to a speaker name within one source system configuration. Id, Channel and
 * Speaker are written as XML attributes, and all four values are data contract members.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TORDABEX.Common.Configuration
{
    [DataContract]
    public class ChannelSpeakerBinding
    {
        [DataMember]
        [XmlAttribute]
        public int Id { get; set; }

        [DataMember]
        [XmlAttribute]
        public int Channel { get; set; }

        [DataMember]
        [XmlAttribute]
        public string Speaker { get; set; }

        [DataMember]
        public int SourceSystemConfigurationId { get; set; }
    }
}
