/*
 * An alarm raised through the gateway. It extends GatewayNotification with classification,
 * priority, category, source-system state, handling history in AlarmStateDatas, and attached
 * photos and videos. NotificationId returns AlarmId, so the base identifier is whatever AlarmId
 * holds. Both constructors start in AlarmState.AlarmNew with empty history, photo and video lists.
 * The second also runs the base ServerId check and sets GatewayTimeStamp. AddPhoto stamps and
 * stores images, which are read back with GetAllPhotos or GetFirstPhoto.
 */
using Newtonsoft.Json;
using TORDABEX.Common.Configuration.Protocol;
using TORDABEX.Common.Definitions;
using TORDABEX.Common.Entities.PhotoVideo;
using TORDABEX.Common.Entities.Users;
using TORDABEX.Common.Interfaces.EntitiesInterfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using TORDABEX.Common.Entities;
using TORDABEX.Common.Configuration.Attributes;

namespace TORDABEX.Common.Entities.Notifications
{
    [Serializable]
    [DataContract]
    [JsonObject]
    public class AlarmNotification : GatewayNotification, IEntity
    {
        [DataMember]
        [JsonProperty]
        public int Id { get; set; }

        /// <summary>
        /// Not a data member. A data contract receiver gets it back from the transferred AlarmId,
        /// while JSON output still includes it.
        /// </summary>
        [IgnoreDataMember]
        [JsonProperty]
        public override Guid NotificationId { get { return AlarmId; } }

        [DataMember]
        [JsonProperty]
        public int? ChannelId { get; set; }

        [DataMember]
        [JsonProperty]
        public Guid? MessageId { get; set; }

        [DataMember]
        [JsonProperty]
        public Guid AlarmId { get; set; }

        [DataMember]
        [JsonProperty]
        public GatewayEventType GatewayEventType { get; set; }

        [DataMember]
        [JsonProperty]
        public string AlarmName { get; set; }

        [DataMember]
        [JsonProperty]
        public ushort Priority { get; set; }

        [DataMember]
        [JsonProperty]
        public string PriorityName { get; set; }

        [DataMember]
        [JsonProperty]
        public string Source_FQID_XML { get; set; }

        [DataMember]
        [JsonProperty]
        public Guid Source_FQID_ObjectId { get; set; }
        
        [DataMember]
        [JsonProperty]
        public string XMLOnvifSOAPMessage { get; set; }

        [DataMember]
        [JsonProperty]
        public ALARM_MESSAGES AlarmMessage { get; set; }

        [DataMember]
        [JsonProperty]
        public ushort Category { get; set; }

        [DataMember]
        [JsonProperty]
        public string CategoryName { get; set; }

        [DataMember]
        [JsonProperty]
        public ushort AlarmStateInSourceSystem { get; set; }

        [DataMember]
        [JsonProperty]
        public string AlarmStateNameInSourceSystem { get; set; }

        [DataMember]
        [JsonProperty]
        public bool IsRemoteConcierge { get; set; }

        [DataMember]
        [JsonProperty]
        public bool IsLocalAlarmOnly { get; set; }

        [DataMember]
        [JsonProperty]
        public AlarmState AlarmState { get; set; }

        [DataMember]
        [JsonProperty]
        public List<AlarmStateData> AlarmStateDatas { get; set; }

        /// <summary>
        /// Goes through PhotosCount, so a null Photos list reads as no photo instead of throwing.
        /// </summary>
        [IgnoreDataMember]
        [JsonProperty]
        public bool HasPhoto { get { return PhotosCount > 0; } }

        /// <summary>
        /// Checks for null itself, so a null Videos list gives false.
        /// </summary>
        [IgnoreDataMember]
        [JsonProperty]
        public bool HasVideo { get { return (Videos != null && Videos.Count > 0); } }

        /// <summary>
        /// XmlIgnore keeps photos out of XML serialization, while DataMember and JsonProperty still
        /// carry them.
        /// </summary>
        [DataMember]
        [JsonProperty]
        [XmlIgnore]
        public List<PhotoData> Photos { get; set; }

        [IgnoreDataMember]
        [JsonProperty]
        public int PhotosCount
        {
            get
            {
                if (Photos == null)
                {
                    return 0;
                }

                return Photos.Count;
            }
        }

        [DataMember]
        [JsonProperty]
        public List<VideoData> Videos { get; set; }

        /// <summary>
        /// Marked read-only and not visible, like AMSConfiguration.Id.
        /// </summary>
        [DataMember]
        [XmlElement]
        [ReadOnly(true)]
        [Visible(false)]
        public int SourceSystemConfigurationId { get; set; }

        /// <summary>
        /// Required is a data-annotation rule enforced only by code that validates annotations. The
        /// constructor copies remoteItemId as given, null included.
        /// </summary>
        [DataMember]
        [JsonProperty]
        [System.ComponentModel.DataAnnotations.Required]
        public string RemoteItemId { get; set; }

        /// <summary>
        /// Bypasses the base constructor's checks, so ServerId stays null and GatewayTimeStamp
        /// keeps its default value.
        /// </summary>
        public AlarmNotification()
        {
            AlarmState = AlarmState.AlarmNew;
            AlarmStateDatas = new List<AlarmStateData>();

            Photos = new List<PhotoData>();
            Videos = new List<VideoData>();
        }

        /// <summary>
        /// serverId must split on ':' into exactly two parts, or the base constructor throws
        /// ArgumentException before anything here is assigned.
        /// </summary>
        public AlarmNotification(int sourceSystemConfigurationId, string serverId, GatewayEventType eventType, string accountNumber, SourceSystemType sourceSystemType, string remoteItemId) :
                base(serverId, accountNumber, sourceSystemType)
        {
            AlarmState = AlarmState.AlarmNew;
            AlarmStateDatas = new List<AlarmStateData>();

            Photos = new List<PhotoData>();
            Videos = new List<VideoData>();

            this.SourceSystemConfigurationId = sourceSystemConfigurationId;

            this.GatewayEventType = eventType;

            this.RemoteItemId = remoteItemId;
        }

        /// <summary>
        /// Replaces the image's own TimeStamp with timeStamp and then stores it. The image object
        /// is changed in place.
        /// </summary>
        public void AddPhoto(DateTime timeStamp, PhotoData image)
        {
            image.TimeStamp = timeStamp;
            Photos.Add(image);
        }

        public IList<PhotoData> GetAllPhotos()
        {
            return Photos;
        }

        /// <summary>
        /// Throws ArgumentException instead of returning null when there is no photo, so callers
        /// should check HasPhoto first.
        /// </summary>
        public PhotoData GetFirstPhoto()
        {
            if (HasPhoto)
            {
                return Photos.First();
            }

            throw new ArgumentException("Notification hasn't photos");
        }
    }
}
