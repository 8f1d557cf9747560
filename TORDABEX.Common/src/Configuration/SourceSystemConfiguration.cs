/*
 * Holds the settings of one source system: connection details, what to send, timing, polling, and
 * photo and video taker settings. It is persisted by DataContract and XML serialization and edited
 * through SettingRowList, which reads each member's ReadOnly and Visible attributes. Time values
 * are stored as int milliseconds, with TimeSpan wrappers kept out of serialization. The
 * events-to-alarms dictionary is persisted only through its XML string form. GetSobjectParameters
 * exports the connection fields into a string dictionary keyed by PluginItemPropertyKeys names,
 * the form GatewayItemConfiguration's GetProperty helpers read, and XmlTimeSpan lets XML carry a
 * TimeSpan as whole milliseconds.
 */
using Newtonsoft.Json;
using TORDABEX.Common.Configuration.Attributes;
using TORDABEX.Common.Definitions;
using TORDABEX.Common.Entities.Notifications;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using TORDABEX.Common.Configuration.RemoteConfiguration;
using System.Windows.Forms;
using TORDABEX.Utils;
using MilestoneAMS.Definitions;

namespace TORDABEX.Common.Configuration
{
    /// <summary>
    /// Source System Configuration Class
    /// This configuration is the one that represents an Source System
    /// with all the configurations for this source system
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [ComplexConfigurationType]
    public class SourceSystemConfiguration
    {
        #region Properties
        [DataMember]
        [XmlAttribute]
        [ReadOnly(true)]
        [Visible(false)]
        public int Id { get; set; }


        [DataMember]
        [XmlAttribute()]
        [ReadOnly(false)]
        [Visible(true)]
        public string Name { get; set; }

        [DataMember]
        [XmlAttribute()]
        [ReadOnly(false)]
        [Visible(true)]
        public SourceSystemType SourceSystemType
        {
            get;
            set;
        }

        /// <summary>
        /// Neither constructor creates this list, so it is null until assigned or deserialized.
        /// </summary>
        [DataMember]
        [XmlElement()]
        [ReadOnly(true)]
        [Visible(false)]
        public List<AlarmNotification> AlarmNotifications { get; set; }

        /// <summary>
        /// If the source system allow clients to enter a specific account number
        /// this property refers to that account number.
        /// If the source system has no account conscept and receive real time alarm bassed on ip address
        /// set this field as 0
        /// </summary>
        [DataMember]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        public string AccountNumber { get; set; }

        [DataMember]
        [XmlElement()]
        [ReadOnly(true)]
        [Visible(true)]
        public string IP { get; set; }

        [DataMember]
        [XmlElement()]
        [ReadOnly(true)]
        [Visible(true)]
        public int Port { get; set; }

        [IgnoreDataMember]
        [Visible(false)]
        public string ServerId
        {
            get
            {
                // Joins IP and Port with a colon; with IP unset and the default port it reads
                // ":80".
                return string.Format("{0}:{1}", this.IP, this.Port);
            }
        }

        [DataMember]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        public string Username { get; set; }

        [DataMember]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        public string Password { get; set; }

        [DataMember]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        public AuthenticationType Authentication { get; set; }

        [DataMember]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        public bool Enable { get; set; }

        [DataMember]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        public bool SendEvents { get; set; }

        [DataMember]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        public bool SendVideo { get; set; }

        [DataMember]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        public FILE_TYPE VideoExportFileType { get; set; }

        [DataMember]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        public bool SendAnimation { get; set; }

        /// <summary>
        /// Wrapper over PreAlarmMilliseconds, kept out of serialization and the mapped schema.
        /// Setting it truncates fractional milliseconds, and a span longer than int.MaxValue
        /// milliseconds, about 24.8 days, does not fit the int.
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        [NotMapped]
        [ReadOnly(true)]
        [Visible(false)]
        public TimeSpan PreAlarm
        {
            get
            {
                return TimeSpan.FromMilliseconds(PreAlarmMilliseconds);
            }
            set
            {
                PreAlarmMilliseconds = (int)value.TotalMilliseconds;
            }
        }
        [DataMember]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        public int PreAlarmMilliseconds { get; set; }

        /// <summary>
        /// Same millisecond wrapper as PreAlarm, over PosAlarmMilliseconds, with the same
        /// truncation and range.
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        [NotMapped]
        [ReadOnly(true)]
        [Visible(false)]
        public TimeSpan PosAlarm
        {
            get
            {
                return TimeSpan.FromMilliseconds(PosAlarmMilliseconds);
            }
            set
            {
                PosAlarmMilliseconds = (int)value.TotalMilliseconds;
            }
        }
        [DataMember]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        public int PosAlarmMilliseconds { get; set; }

        /// <summary>
        /// Lacks IgnoreDataMember, but DataContract serializes only DataMember members, so this
        /// wrapper still stays out; conversion truncates as PreAlarm does.
        /// </summary>
        [XmlIgnore]
        [NotMapped]
        [ReadOnly(true)]
        [Visible(false)]
        public TimeSpan SafetyMarginToDownloadVideoFromRecorder
        {
            get { return TimeSpan.FromMilliseconds(SafetyMarginToDownloadVideoFromRecorderInMilliseconds); }
            set { SafetyMarginToDownloadVideoFromRecorderInMilliseconds = (int)value.TotalMilliseconds; }
        }
        /// <summary>
        /// Marked editable but not visible, the reverse of the read-only, visible IP and Port.
        /// </summary>
        [DataMember]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(false)]
        public int SafetyMarginToDownloadVideoFromRecorderInMilliseconds { get; set; }

        [DataMember]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        public int AttemptsToGetPhoto { get; set; }

        [DataMember]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        public int MillisecondsToTryAgainToGetPhoto { get; set; }

        [DataMember]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        public int MillisecondsToCheckConnection { get; set; }
        /// <summary>
        /// Neither binding list is created by the constructors. Without ComplexConfigurationType,
        /// SettingRowList turns each whole list into a single leaf row.
        /// </summary>
        [DataMember]
        [XmlArray]
        [ReadOnly(true)]
        [Visible(true)]
        public List<InputChannelBinding> InputCameraBindings { get; set; }
        [DataMember]
        [XmlArray]
        [ReadOnly(true)]
        [Visible(true)]
        public List<ChannelSpeakerBinding> ChannelSpeakerBindings { get; set; }

        /// <summary>
        /// Time in seconds to send an alarm after the arrival on TORDABEX Gateway. It is necessary to wait a time to guarantee that the complete
        /// sequence of events will be on TORDABEX Gateway before it sends the all events and video of an alarm.
        /// </summary>
        [DataMember()]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        public int SecondsForTimeoutToSendAlarm { get; set; }
        [DataMember()]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        public bool UsePollingForAlarms { get; set; }

        /// <summary>
        /// Polling interval in milliseconds to fetch new alarms
        /// </summary>
        [DataMember()]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        public int Polling_Milliseconds { get; set; }

        /// <summary>
        /// Polling amount of events to retrieve
        /// </summary>
        [DataMember()]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        public int Polling_AlarmsCount { get; set; }

        /// <summary>
        /// When the application restarts it needs to read the events to check if we have already sent to the monitoring station.
        /// </summary>
        [DataMember()]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        public int Polling_PreviousMinutesToDiscardOldAlarms { get; set; }

        /// <summary>
        /// No shown serializer writes this property; its contents are persisted through
        /// EventsAlarmsConfigurationAsXML. SettingRowList expands it as a complex value into rows
        /// for the properties the dictionary type itself declares.
        /// </summary>
        [ComplexConfigurationType]
        [ReadOnly(false)]
        [Visible(true)]
        [IgnoreDataMember]
        [XmlIgnore]
        [NotMapped]
        public SerializableDictionary<string, bool> EventsAlarmsConfiguration { get; set; }
        /// <summary>
        /// Each read converts the current dictionary to XML and each write replaces the dictionary
        /// with one parsed from the text, so the two properties never hold separate state.
        /// </summary>
        [ReadOnly(true)]
        [Visible(false)]
        [DataMember]
        public string EventsAlarmsConfigurationAsXML
        {
            get { return SerializableDictionary<string, bool>.ToXml(EventsAlarmsConfiguration); }
            set
            {
                EventsAlarmsConfiguration = SerializableDictionary<string, bool>.FromXml(value);
            }
        }
        /// <summary>
        /// Both taker configurations start null, and AddSetting adds no row for a null complex
        /// value, so they appear in the settings tree only once assigned.
        /// </summary>
        [DataMember]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        [ComplexConfigurationType]
        public PhotoVideoTakerConfiguration TakerConfiguration_Photo { get; set; }

        [DataMember]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        [ComplexConfigurationType]
        public PhotoVideoTakerConfiguration TakerConfiguration_Video { get; set; }

        [DataMember]
        [XmlElement()]
        [ReadOnly(false)]
        [Visible(true)]
        public string URLFormatForWSConnection { get; set; }

        [DataMember]
        [XmlElement()]
        [ReadOnly(true)]
        [Visible(false)]
        public int FacilityId { get; set; }

        /// <summary>
        /// AddComplexSetting builds complex rows as visible whatever the property says, so once
        /// AlarmType is set its row is visible despite Visible(false).
        /// </summary>
        [DataMember]
        [XmlElement()]
        [ComplexConfigurationType]
        [ReadOnly(true)]
        [Visible(false)]
        public AlarmType AlarmType { get; set; }

        [DataMember]
        [XmlElement()]
        [ReadOnly(true)]
        [Visible(false)]
        public int AlarmTypeId { get; set; }

        /// <summary>
        /// Without ComplexConfigurationType the whole list becomes one leaf row, not one row per
        /// item.
        /// </summary>
        [DataMember]
        [JsonProperty]
        [Visible(true)]
        [ReadOnly(false)]
        public List<RemoteItem> RemoteItems { get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Defaults: pre-alarm 10000 ms, post-alarm and download margin 5000 ms each, connection
        /// check every 60000 ms, and polling every 500 ms for 10 alarms. The lists and both taker
        /// configurations are left null.
        /// </summary>
        public SourceSystemConfiguration()
        {
            Port = 80;
            Enable = true;

            Authentication = AuthenticationType.Basic;
            
            SendEvents = false;
            SendVideo = true;
            VideoExportFileType = FILE_TYPE.MKV;
            SendAnimation = true;
            
            PreAlarmMilliseconds = (int)TimeSpan.FromSeconds(10).TotalMilliseconds;
            PosAlarmMilliseconds = (int)TimeSpan.FromSeconds(5).TotalMilliseconds;
            SafetyMarginToDownloadVideoFromRecorderInMilliseconds = (int)TimeSpan.FromSeconds(5).TotalMilliseconds;
            AttemptsToGetPhoto = 5;
            MillisecondsToTryAgainToGetPhoto = 200;
            MillisecondsToCheckConnection = 60000;
            SecondsForTimeoutToSendAlarm = 10;
            UsePollingForAlarms = true;
            Polling_Milliseconds = 500;
            Polling_AlarmsCount = 10;
            Polling_PreviousMinutesToDiscardOldAlarms = 5;
            EventsAlarmsConfiguration = new SerializableDictionary<string, bool>();
            // Composite format string with the two placeholders {0} and {1}.
            URLFormatForWSConnection = "https://{0}:{1}/dashboard";            
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so every default is set before these
        /// three values overwrite theirs.
        /// </summary>
        public SourceSystemConfiguration(string name, string accountNumber, SourceSystemType sourceSystemType)
            : this()
        {
            Name = name;
            AccountNumber = accountNumber;
            SourceSystemType = sourceSystemType;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Enum values are written by name through ToString, which Enum.TryParse in
        /// GatewayItemConfiguration.GetProperty&lt;E&gt; can read back. A null IP, Username or
        /// Password is stored as a null value, not skipped.
        /// </summary>
        public Dictionary<string, string> GetSobjectParameters()
        {
            var result = new Dictionary<string, string>();
            result.Add(MilestoneAMS.Definitions.PluginItemPropertyKeys.SourceSystemIP.ToString(), this.IP);
            result.Add(MilestoneAMS.Definitions.PluginItemPropertyKeys.SourceSystemPort.ToString(), this.Port.ToString());
            result.Add(MilestoneAMS.Definitions.PluginItemPropertyKeys.SourceSystemUsername.ToString(), this.Username);
            result.Add(MilestoneAMS.Definitions.PluginItemPropertyKeys.SourceSystemPassword.ToString(), this.Password);
            result.Add(MilestoneAMS.Definitions.PluginItemPropertyKeys.SourceSystemAuthentication.ToString(), this.Authentication.ToString());
            result.Add(MilestoneAMS.Definitions.PluginItemPropertyKeys.SourceSystemType.ToString(), this.SourceSystemType.ToString());           

            return result;
        }
        #endregion
    }
    /// <summary>
    /// Wraps a TimeSpan so XmlSerializer writes it as element text holding whole milliseconds. The
    /// implicit operators convert to and from TimeSpan and TimeSpan?, mapping null and zero between
    /// them.
    /// </summary>
    public class XmlTimeSpan
    {
        /// <summary>
        /// TimeSpan counts 100-nanosecond ticks, so one millisecond is 10000 ticks.
        /// </summary>
        private const long TICKS_PER_MS = 10000;

        private TimeSpan m_value = TimeSpan.Zero;

        public XmlTimeSpan()
        {

        }
        public XmlTimeSpan(TimeSpan source)
        {
            m_value = source;
        }

        public static implicit operator TimeSpan?(XmlTimeSpan o)
        {
            // A null wrapper gives a null TimeSpan? rather than zero, unlike the non-nullable
            // operator below.
            return (o == null)
                ? (TimeSpan?)null
                : o.m_value;
        }
        public static implicit operator XmlTimeSpan(TimeSpan? o)
        {
            // A nullable with no value gives a null wrapper, not a wrapper around zero.
            return o.HasValue
                ? new XmlTimeSpan(o.Value)
                : (XmlTimeSpan)null;
        }

        public static implicit operator TimeSpan(XmlTimeSpan o)
        {
            // A null wrapper converts to TimeSpan.Zero.
            return o == null
                ? (TimeSpan)default
                : o.m_value;
        }
        public static implicit operator XmlTimeSpan(TimeSpan o)
        {
            // A zero span becomes null, so Zero round-trips through null and back to Zero via the
            // operator above.
            return o == default(TimeSpan)
                ? (XmlTimeSpan)null
                : new XmlTimeSpan(o);
        }

        [XmlText]
        public long Default
        {
            get
            {
                // Integer division drops sub-millisecond ticks: 1.5 ms is 15000 ticks and is
                // written as 1.
                return m_value.Ticks / TICKS_PER_MS;
            }
            set
            {
                // Reverses the scale, so text 250 becomes 2500000 ticks, that is 250 ms.
                m_value = new TimeSpan(value * TICKS_PER_MS);
            }
        }
    }
}
