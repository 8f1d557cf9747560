using System;
using System.Collections.Generic;
using System.IO;
using TORDABEX.Common.Entities.Communications;
using TORDABEX.Common.Entities.Detached;
using TORDABEX.Common.Entities.Notifications;
using TORDABEX.Common.Entities.Users;
using Xunit;

namespace TORDABEX.Tests
{
    public class UsersAndAlarmDataTests
    {
        [Fact]
        public void PasswordsAreStoredHashedAndTravelOnlyAsTheirHash()
        {
            var user = new User { Password_Plain = "secret" };
            user.Encrypt();
            Assert.Equal("K7gNU3sdo+OL0wNhqoVWhr3g6s1xYv72ol/pe/Unols=", user.Password);
            Assert.Equal(User.EncryptOneWay("secret"), user.Password);

            string json = Newtonsoft.Json.JsonConvert.SerializeObject(user);
            Assert.DoesNotContain("\"secret\"", json);
            Assert.Equal(user.Password, Newtonsoft.Json.JsonConvert.DeserializeObject<User>(json).Password);
        }

        [Fact]
        public void APrincipalHoldsTheFunctionalitiesOfItsRoles()
        {
            var role = new Role { Name = "Operator" };
            role.FunctionalityAccessRoles.Add(new FunctionalityAccessRole { FunctionalityAccess = new FunctionalityAccess { Code = "Alarms_Read" } });
            role.FunctionalityAccessRoles.Add(new FunctionalityAccessRole { FunctionalityAccess = new FunctionalityAccess { Code = "Alarms_Read" } });
            var user = new User { UserName = "op1" };
            user.UserRoles.Add(new UserRole { Role = role });

            var principal = new GenericPrincipal(user, true);

            Assert.True(principal.IsInRole("Alarms", AccessType.Read));
            Assert.False(principal.IsInRole("Alarms", AccessType.Delete));
            Assert.True(((User)principal.Identity).IsAuthenticated);
            Assert.Throws<ArgumentException>(() => new GenericPrincipal(null, true));
        }

        [Fact]
        public void AlarmDataNamesDevicesAndEventsByFacility()
        {
            AlarmData.Devices["*|12"] = "Any hall";
            AlarmData.Devices["North|12"] = "North hall";
            AlarmData.AlarmEvents["North|3"] = "Fire";
            var notification = new NotificationBase { Id = Guid.NewGuid(), DeviceId = 12, EventId = 3, Facility = "North" };

            var alarm = new AlarmData(notification) { AlarmState = AlarmState.InProgress };
            Assert.Equal("North hall", alarm.Device);
            Assert.Equal("Fire", alarm.Event);
            alarm.InProgressUser = null;
            Assert.Equal("", alarm.InProgressUser);

            var other = new AlarmData(new NotificationBase { DeviceId = 12, EventId = 3 });
            Assert.Equal("Any hall", other.Device);
            Assert.Equal("TORDABEX|3", other.Event);

            AlarmStateData state = AlarmStateData.Basic(alarm, 7);
            Assert.Equal(notification.Id, state.AlarmNotificationId);
            Assert.Equal(AlarmState.InProgress, state.AlarmState);
            Assert.Equal(7, state.OperatorId);
            Assert.Equal(0, AlarmStateData.Basic(alarm).OperatorId);
        }

        [Fact]
        public void AnArchivedAlarmShowsItsLatestRecord()
        {
            var notification = new NotificationBase { DeviceId = 1, EventId = 2 };
            notification.StateDatas.Add(new ProtocolResult { ProtocolName = "General", User = "op1", RecordDate = DateTime.UtcNow.AddMinutes(-5) });
            notification.StateDatas.Add(new ProtocolResult { ProtocolName = "General", User = "op2", RecordDate = DateTime.UtcNow });

            var archived = new ArchivedAlarm(notification);

            Assert.Equal("op2", archived.User);
            Assert.Equal(AlarmState.Archived, archived.GetAlarm().AlarmState);
            Assert.Same(notification, ((ArchivedAlarm)archived.Clone()).GetNotification());
        }

        [Fact]
        public void OperationResultsListTheirMessages()
        {
            var result = new OperationResult<int>(false, "Panel unreachable");
            result.Messages.Add("Retry later");

            Assert.Equal("Mensajes: " + Environment.NewLine + "Panel unreachable" + Environment.NewLine + "Retry later" + Environment.NewLine, result.GetReadeableMessages());
            Assert.Equal("Errors" + Environment.NewLine, new VoidOperationResult(true).GetReadeableMessages("Errors"));
            Assert.Equal(5, new OperationResult<int>(true, 5).Result);
        }

        [Fact]
        public void ANotificationMustRetryUntilItsVideoIsOnTheNas()
        {
            string nas = TestSupport.NewFolder();
            var notification = new NotificationBase { Id = Guid.NewGuid(), DeviceId = 1, EventDate = DateTime.Now.AddMinutes(-1) };
            using (new Setting("NAS", nas))
            {
                Assert.True(notification.MustRetry);
                File.WriteAllText(notification.VideoFile, "");
                Assert.False(notification.MustRetry);
            }
            Assert.False(new NotificationBase { DeviceId = -1, EventDate = DateTime.Now.AddMinutes(-1) }.MustRetry);
        }
    }
}
