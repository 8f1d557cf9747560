/*
 * Holds the settings used to obtain photos or videos: a TakerType plus three prefixed groups of
 * fields, FS_ (a folder and a file name format), DB_ (a connection string, an SQL command and an
 * image column index) and WS_ (address, port, URL format, user and password). Each record is
 * linked to its source system through SourceSystemConfigurationId.
 */
using Newtonsoft.Json;
using TORDABEX.Common.Configuration.Attributes;
using TORDABEX.Common.Interfaces.EntitiesInterfaces;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TORDABEX.Common.Configuration
{
    [Serializable]
    [DataContract(IsReference = true)]
    [ComplexConfigurationType]
    public class PhotoVideoTakerConfiguration : IEntity
    {
        [DataMember]
        [XmlAttribute]
        [ReadOnly(true)]
        [Visible(false)]
        public int Id { get; set; }

        /// <summary>
        /// Editable and visible like the FS_, DB_ and WS_ groups below; only the two identifier
        /// fields are hidden.
        /// </summary>
        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public PhotoVideoTakerType TakerType { get; set; }



        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public string FS_FolderToSearchFile { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public string FS_FileNameFormatToSearch { get; set; }








        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public string DB_ConnectionString { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public string DB_SQLCommand { get; set; }
        /// <summary>
        /// No constructor sets it, so it is 0 until assigned or deserialized.
        /// </summary>
        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public int DB_ImageColumnIndex { get; set; }


        



        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public string WS_IP { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public int WS_PORT { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public string WS_URLFormat { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public string WS_User { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public string WS_Password { get; set; }












        /// <summary>
        /// JsonIgnore keeps this out of JSON, while DataContract and XML serialization still write
        /// it; hidden and read-only in the metadata.
        /// </summary>
        [DataMember]
        [XmlElement]
        [JsonIgnore]
        [ReadOnly(true)]
        [Visible(false)]
        public int SourceSystemConfigurationId { get; set; }
    }
}
