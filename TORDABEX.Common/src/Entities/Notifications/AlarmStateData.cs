/*
 * One handling record for an alarm: when it was treated, its result, the protocol applied, the
 * contact, technician and authority statuses, observations, operator and order. Each related
 * entity is paired with an integer id. Basic sets only the ids, so its records have the entity
 * references left null.
 */
using Newtonsoft.Json;
using TORDABEX.Common.Configuration.Protocol;
using TORDABEX.Common.Entities.Users;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace TORDABEX.Common.Entities.Notifications
{
    [Serializable]
    [DataContract]
    [JsonObject]
    public class AlarmStateData 
    {
        [DataMember]
        [JsonProperty]
        public int Id { get; set; }

        [DataMember]
        [JsonProperty]
        public DateTime TreatedDate { get; set; }
        
        [DataMember]
        [JsonProperty]
        public AlarmResult AlarmResult { get; set; }

        [DataMember]
        [JsonProperty]
        public int AlarmResultId { get; set; }

        [DataMember]
        [JsonProperty]
        public ProtocolTemplate ProtocolImplemented { get; set; }

        [DataMember]
        [JsonProperty]
        public int ProtocolImplementedId { get; set; }

        [DataMember]
        [JsonProperty]
        public ContactStatus Contact1Status { get; set; }

        [DataMember]
        [JsonProperty]
        public int Contact1StatusId { get; set; }

        [DataMember]
        [JsonProperty]
        public ContactStatus Contact2Status { get; set; }

        [DataMember]
        [JsonProperty]
        public int Contact2StatusId { get; set; }

        [DataMember]
        [JsonProperty]
        public ContactStatus Contact3Status { get; set; }

        [DataMember]
        [JsonProperty]
        public int Contact3StatusId { get; set; }

        [DataMember]
        [JsonProperty]
        public ContactStatus TechnicianStatus { get; set; }

        [DataMember]
        [JsonProperty]
        public int TechnicianStatusId { get; set; }

        [DataMember]
        [JsonProperty]
        public ContactStatus AuthorityStatus { get; set; }

        [DataMember]
        [JsonProperty]
        public int AuthorityStatusId { get; set; }

        [DataMember]
        [JsonProperty]
        public string Observations { get; set; }

        /// <summary>
        /// Basic copies this value from the alarm's NotificationId.
        /// </summary>
        [DataMember]
        [JsonProperty]
        public Guid AlarmNotificationId { get; set; }

        [DataMember]
        [JsonProperty]
        [Required]
        public User Operator { get; set; }

        [DataMember]
        [JsonProperty]
        [Required]
        public int OperatorId { get; set; }

        /// <summary>
        /// Basic leaves Order at 0 and Observations null.
        /// </summary>
        [DataMember]
        [JsonProperty]
        public int Order { get; set; }

        [DataMember]
        [JsonProperty]
        public AlarmState AlarmState { get; set; }

        /// <summary>
        /// TreatedDate takes local time when the record is created.
        /// </summary>
        public AlarmStateData()
        {
            TreatedDate = DateTime.Now;
        }

        /// <summary>
        /// Sets fixed ids: result 3, each status 2, protocol 1. It also copies the alarm's
        /// NotificationId and AlarmState; alarm must not be null. OperatorId is set only when
        /// operatorId is above -1. Basic(a, 5) gives 5, while Basic(a) leaves the default 0, the
        /// same as Basic(a, 0).
        /// </summary>
        public static AlarmStateData Basic(AlarmData alarm, int operatorId = -1)
        {
            AlarmStateData stAlarm = new AlarmStateData();
            stAlarm.TreatedDate = DateTime.Now;
            stAlarm.AlarmResultId = 3;
            stAlarm.AuthorityStatusId = 2;
            stAlarm.Contact1StatusId = 2;
            stAlarm.Contact2StatusId = 2;
            stAlarm.Contact3StatusId = 2;
            stAlarm.TechnicianStatusId = 2;
            stAlarm.ProtocolImplementedId = 1;
            stAlarm.AlarmNotificationId = alarm.NotificationId;
            stAlarm.AlarmState = alarm.AlarmState;

            if (operatorId > -1)
            {
                stAlarm.OperatorId = operatorId;
            }

            return stAlarm;
        }
    }
}
