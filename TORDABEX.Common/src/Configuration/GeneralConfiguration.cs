/*
 * Holds the system-wide settings and the reference lists (facilities, contacts, alarm results,
 * users, roles, protocol actions and more) as one serializable entity, along with a small type
 * that pairs an input number with a channel. The constructor fills in default delays, retention
 * days, folders derived from the application folder, the web service endpoint and the viewer
 * executable path. The viewer path depends on IsDevEnvironment, which reads IS_DEVELOPMENT_ENV.
 * GetDefaultEvents needs no instance and returns, for each source system type, the event topics
 * that start enabled. Every property carries serializer attributes plus ReadOnly and Visible
 * metadata.
 */
using Newtonsoft.Json;
using TORDABEX.Common.Configuration.Attributes;
using TORDABEX.Common.Configuration.Protocol;
using TORDABEX.Common.Definitions;
using TORDABEX.Common.Definitions.Enums;
using TORDABEX.Common.Entities.Notifications;
using TORDABEX.Common.Entities.Users;
using TORDABEX.Common.Interfaces.EntitiesInterfaces;
using TORDABEX.Utils.Configuration;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TORDABEX.Common.Configuration
{
    [Serializable]
    [DataContract(IsReference = true)]
    [XmlRoot()]
    public class GeneralConfiguration : IEntity
    {
        /// <summary>
        /// These defaults apply only when this constructor runs, as it does with new, XmlSerializer
        /// and Json.NET; DataContractSerializer does not call it, so a contract-deserialized
        /// instance gets its values solely from the data.
        /// </summary>
        public GeneralConfiguration() { 
            // Each folder default below is this value with a suffix appended as is, so for folder
            // X the photo folder is X followed by "Img".
            var generalFolder = AppSettingsFile.MyFolder;
            // Defaults
            GatewayService_DefaultMillisecondsDelayFor_WaitingTheStop = 10 * 1000;
            // Counted in seconds per the property name, unlike the millisecond delays around it.
            GatewayService_SecondosToTryAgainToConnectToSourceSystem = 60;

            AMS_SendAlsoEventsToAMS = false;
            // 1 * 1000 = 1000, one second in milliseconds.
            AMS_DefaultMillisecondsDelayFor_WaitOne = 1 * 1000;

            // All three DevMode switches start false.
            DevMode_SendSmallPicture = false;
            DevMode_SendSmallVideo = false;
            DevMode_CanStayConnected = false;

            PreAlarma_Seconds = 10;
            PostAlarm_Seconds = 5;
            DiasAlmacenamientoVideosYFotos = 7;
            SourceSystemsConfigPath = generalFolder + "Config";
            FolderToSavePhotos = generalFolder + "Img";
            FolderToSaveVideos = generalFolder + "Vids";
            MaxAttemptsToValidateLicense = 5;

            WebServiceIP = "tordabex_server";
            WebServicePort = 33444;

            // A freshly built configuration starts marked as the current one; the property is
            // read-only and hidden in the metadata.
            IsTheCurrent = true;

            // Change paths if is developer environment
            EnableAMS = true;
            // IsDevEnvironment is read again on each access, so the viewer path is fixed by the
            // variable's value at the moment of construction.
            if (IsDevEnvironment)
            {
                // On development machines the default is the Debug build output of the viewer
                // project.
                ViewerPath = @"D:\TFS\TORDABEX_CRA\Main\TORDABEX_CRA_UNVtoSBN\TORDABEX.CRA.Windows.Viewers\bin\x64\Debug\TORDABEX.CRA.Windows.Viewers.exe";
            }
            else
            {
                // Otherwise the viewer is expected under a fixed folder on the C: drive.
                ViewerPath = @"C:\TORDABEX\Viewers\TORDABEX.CRA.Windows.Viewers.exe";
            }

            // All three source-system integrations start enabled.
            InitializeMilestone = true;
            InitializeUniview = true;
            InitializeXtralis = true;

            // Each list starts empty rather than null, so callers can add items right away.
            this.Facilities = new List<Facility>() {
            };

            this.Contacts = new List<Entities.Users.Contact>()
            { 
            };
            AlarmResults = new List<AlarmResult>()
            {
            };
            ContactStatuses = new List<Common.Configuration.Protocol.ContactStatus>()
            {
            };
            ProtocolActions = new List<ProtocolAction>()
            {
            };
            Users = new List<User>() { 
            };
            Roles = new List<Role>() {
            };
            FunctionalityAccesses = new List<FunctionalityAccess>()
            {
            };
        }

        /// <summary>
        /// Entity key required by IEntity; hidden and read-only in the metadata.
        /// </summary>
        [DataMember]
        [XmlElement]
        [ReadOnly(true)]
        [Visible(false)]
        public int Id { get; set; }

        /// <summary>
        /// Nested settings object marked ComplexConfigurationType; the constructor does not create
        /// it, so it is null until assigned or deserialized.
        /// </summary>
        [DataMember]
        [XmlElement]
        [ComplexConfigurationType]
        [Visible(true)]
        public AMSConfiguration AMSConfiguration { get; set; }



        [DataMember]
        [Visible(false)]
        [ReadOnly(true)]
        public List<Entities.Users.Contact> Contacts { get; set; }

        [DataMember]
        [JsonProperty]
        [Visible(false)]
        [ReadOnly(true)]
        public List<AlarmResult> AlarmResults { get; set; }

        [DataMember]
        [JsonProperty]
        [Visible(false)]
        [ReadOnly(true)]
        public List<ContactStatus> ContactStatuses { get; set; }

        [DataMember]
        [JsonProperty]
        [Visible(false)]
        [ReadOnly(true)]
        public List<ProtocolAction> ProtocolActions { get; set; }

        [DataMember]
        [JsonProperty]
        [Visible(false)]
        [ReadOnly(true)]
        public List<User> Users { get; set; }

        [DataMember]
        [JsonProperty]
        [Visible(false)]
        [ReadOnly(true)]
        public List<Role> Roles { get; set; }

        [DataMember]
        [JsonProperty]
        [Visible(false)]
        [ReadOnly(true)]
        public List<FunctionalityAccess> FunctionalityAccesses { get; set; }




        /// <summary>
        /// Facilities and AlarmTypes are the only lists here marked Visible(true), both tagged
        /// ListComplexConfigurationType; every other list is hidden.
        /// </summary>
        [DataMember]
        [XmlElement]
        [ListComplexConfigurationType]
        [Visible(true)]
        [ReadOnly(true)]
        public List<Facility> Facilities { get; set; }

        /// <summary>
        /// Not created by the constructor, so it is null until assigned or deserialized.
        /// </summary>
        [DataMember]
        [XmlElement]
        [ListComplexConfigurationType]
        [Visible(true)]
        [ReadOnly(true)]
        public List<AlarmType> AlarmTypes { get; set; }


        /// <summary>
        /// Gateway timing values are editable but hidden in the metadata.
        /// </summary>
        [DataMember]
        [XmlElement]
        [Visible(false)]
        [ReadOnly(false)]
        public int GatewayService_DefaultMillisecondsDelayFor_WaitingTheStop { get; set; }

        [DataMember]
        [XmlElement]
        [Visible(false)]
        [ReadOnly(false)]
        public int GatewayService_SecondosToTryAgainToConnectToSourceSystem { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(false)]
        public bool AMS_SendAlsoEventsToAMS { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(false)]
        public int AMS_DefaultMillisecondsDelayFor_WaitOne { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(false)]
        public bool DevMode_SendSmallPicture { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(false)]
        public bool DevMode_SendSmallVideo { get; set; }
        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(false)]
        public bool DevMode_CanStayConnected { get; set; }



        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public int PreAlarma_Seconds { get; set; }
        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public int PostAlarm_Seconds { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public int DiasAlmacenamientoVideosYFotos { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public string SourceSystemsConfigPath { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public string FolderToSavePhotos { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public string FolderToSaveVideos { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(false)]
        public int MaxAttemptsToValidateLicense { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public string WebServiceIP { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public int WebServicePort { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(true)]
        [Visible(false)]
        public bool IsTheCurrent { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public bool EnableAMS { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public string ViewerPath { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public bool InitializeMilestone { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public bool InitializeUniview { get; set; }

        [DataMember]
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
        public bool InitializeXtralis { get; set; }




        /// <summary>
        /// True only when IS_DEVELOPMENT_ENV holds "true" in any letter case, such as "TRUE"; an
        /// unset or empty variable, or values like "1" or " true", give false.
        /// </summary>
        public static bool IsDevEnvironment
        {
            get
            {
                // Any exception while reading the variable, such as a SecurityException, counts as
                // not development.
                try
                {
                    string isDev = Environment.GetEnvironmentVariable("IS_DEVELOPMENT_ENV");
                    // The empty check runs first, so ToLower is never called on a missing
                    // variable.
                    return !string.IsNullOrEmpty(isDev) && isDev.ToLower() == "true";
                }
                catch
                {
                    return false;
                }
            }
        }


        /// <summary>
        /// Builds a new dictionary on each call, keyed by OnvifNotificationTopic names, so callers
        /// may change the result without affecting other callers.
        /// </summary>
        static public SerializableDictionary<string, bool> GetDefaultEvents(SourceSystemType sourceSystemType)
        {
            switch (sourceSystemType)
            {
                // These three types start with no default events.
                case SourceSystemType.Xtralis:
                case SourceSystemType.AEOS:
                case SourceSystemType.Milestone:
                    return new SerializableDictionary<string, bool>();
                case SourceSystemType.Onvif:
                case SourceSystemType.Uniview:
                    // Onvif and Uniview share the same 13 topics: 12 start enabled and only
                    // BandwidthChange starts disabled.
                    return new SerializableDictionary<string, bool>()
                    {
                        { OnvifNotificationTopic.DigitalInput.ToString() , true },
                        { OnvifNotificationTopic.GlobalSceneChange.ToString(), true },
                        { OnvifNotificationTopic.ImageTooBlurry.ToString(), true },
                        { OnvifNotificationTopic.ImageTooBright.ToString(), true },
                        { OnvifNotificationTopic.ImageTooDark.ToString(), true },
                        { OnvifNotificationTopic.IntrusionEnded.ToString(), true },
                        { OnvifNotificationTopic.IntrusionStarted.ToString(), true},
                        { OnvifNotificationTopic.MotionAlarm.ToString(), true},
                        { OnvifNotificationTopic.ObjectsInside.ToString(), true},
                        { OnvifNotificationTopic.Unknown.ToString() , true},
                        { OnvifNotificationTopic.NetworkError.ToString() , true},
                        { OnvifNotificationTopic.Test.ToString() , true},
                        { OnvifNotificationTopic.BandwidthChange.ToString()  , false},
                    };
                // Any type not listed above throws, so a newly added SourceSystemType needs its
                // own case here.
                default:
                    throw new NotImplementedException($"SourceSystemType '{sourceSystemType.ToString()}' has no default events configured");
            }
        }
    }



    /// <summary>
    /// Links an input number to a channel number for one source system configuration.
    /// </summary>
    [DataContract]
    public class InputChannelBinding
    {
        [DataMember]
        [XmlAttribute]
        public int Id { get; set; }

        [DataMember]
        [XmlAttribute]
        public int Input { get; set; }

        [DataMember]
        [XmlAttribute]
        public int Channel { get; set; }

        /// <summary>
        /// Without an XmlAttribute, XmlSerializer writes this property as a child element, while
        /// Id, Input and Channel are written as attributes.
        /// </summary>
        [DataMember]
        public int SourceSystemConfigurationId { get; set; }
    }
}
