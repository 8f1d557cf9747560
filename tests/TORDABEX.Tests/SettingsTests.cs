using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Xml.Serialization;
using MilestoneAMS.Definitions;
using TORDABEX.Common.Configuration;
using TORDABEX.Common.Configuration.Milestone;
using TORDABEX.Common.Configuration.RemoteConfiguration;
using TORDABEX.Common.Definitions;
using TORDABEX.Common.Entities.Notifications;
using TORDABEX.Common.Extensions;
using Xunit;

namespace TORDABEX.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void ADictionaryTravelsAsXmlAndBack()
        {
            var item = new RemoteItem("srv1");
            item.CommandsConfiguration.Add(RemoteItemCommand.Zone_Enable, "ZE1");
            item.CommandsConfiguration.Add(RemoteItemCommand.Output_Off, "OFF");

            var copy = new RemoteItem { CommandsConfigurationAsXML = item.CommandsConfigurationAsXML };

            Assert.Equal("OFF", copy.CommandsConfiguration[RemoteItemCommand.Output_Off]);
            Assert.Equal(2, copy.CommandsConfiguration.Count);
            Assert.Throws<ArgumentException>(() => new RemoteItem { CommandsConfigurationAsXML = item.CommandsConfigurationAsXML.Replace("Output_Off", "Zone_Enable") });
        }

        [Fact]
        public void SettingRowsListEditableAndComplexPropertiesOfTheGeneralConfiguration()
        {
            var configuration = new GeneralConfiguration { AMSConfiguration = new AMSConfiguration { IpAddress = "127.0.0.1", Port = 9000 }, Facilities = null };
            var rows = new SettingRowList();
            foreach (string name in new[] { "Id", "PreAlarma_Seconds", "AMSConfiguration", "Users", "Facilities" })
                rows.AddSetting(configuration, typeof(GeneralConfiguration).GetProperty(name), typeof(GeneralConfiguration).GetProperty(name).GetValue(configuration));

            SettingRow preAlarm = rows.Single(r => r.PropertyName == nameof(GeneralConfiguration.PreAlarma_Seconds));
            Assert.Equal(10, preAlarm.PropertyValue);
            Assert.False(preAlarm.IsReadOnly);
            preAlarm.UpdateSetting("12");
            Assert.Equal(12, configuration.PreAlarma_Seconds);

            SettingRow ams = rows.Single(r => r.PropertyName == nameof(GeneralConfiguration.AMSConfiguration));
            Assert.True(ams.IsComplex);
            Assert.Equal("127.0.0.1", ams.Children.Single(r => r.PropertyName == "IpAddress").PropertyValue);
            Assert.False(rows.Single(r => r.PropertyName == nameof(GeneralConfiguration.Id)).Visible);
            Assert.DoesNotContain(rows, r => r.PropertyName == nameof(GeneralConfiguration.Facilities));
            Assert.Throws<ArgumentException>(() => preAlarm.AddSetting("PreAlarma_Seconds", 1));
        }

        [Fact]
        public void TheGeneralConfigurationFoldersHangFromMyFolder()
        {
            using (new Setting("MyFolder", "/srv/detnov/"))
            {
                var configuration = new GeneralConfiguration();
                Assert.Equal("/srv/detnov/Img", configuration.FolderToSavePhotos);
                Assert.Equal("/srv/detnov/Config", configuration.SourceSystemsConfigPath);
            }
            Assert.Equal(AppDomain.CurrentDomain.BaseDirectory + "Vids", new GeneralConfiguration().FolderToSaveVideos);
            Assert.False(GeneralConfiguration.GetDefaultEvents(SourceSystemType.Onvif)["BandwidthChange"]);
        }

        public class Timed
        {
            public XmlTimeSpan Delay { get; set; }
        }

        [Fact]
        public void AnXmlTimeSpanIsWrittenInWholeMilliseconds()
        {
            var writer = new StringWriter();
            new XmlSerializer(typeof(Timed)).Serialize(writer, new Timed { Delay = TimeSpan.FromTicks(15000) + TimeSpan.FromSeconds(2) });
            Assert.Contains("<Delay>2001</Delay>", writer.ToString());

            var read = (Timed)new XmlSerializer(typeof(Timed)).Deserialize(new StringReader(writer.ToString()));
            Assert.Equal(TimeSpan.FromMilliseconds(2001), (TimeSpan)read.Delay);
            Assert.Null((XmlTimeSpan)TimeSpan.Zero);
            Assert.Equal(TimeSpan.Zero, (TimeSpan)(XmlTimeSpan)null);
        }

        [Fact]
        public void AGatewayItemReadsItsPropertiesWithDefaults()
        {
            var values = new Dictionary<string, string>();
            GatewayItemConfiguration.SetProperty(values, PluginItemPropertyKeys.GatewayWebServiceIPKey, "127.0.0.1");
            GatewayItemConfiguration.SetProperty(values, PluginItemPropertyKeys.SourceSystemAuthentication, "Negotiate");
            GatewayItemConfiguration.SetProperty(values, PluginItemPropertyKeys.SobjectLookAndFeelSkin, "x");

            GatewayItemConfiguration item = GatewayItemConfiguration.From(values);

            Assert.Equal("http://127.0.0.1:33444/TORDABEX_GatewayWindowsService_WCFServices", item.WebServiceURI);
            Assert.Equal(AuthenticationType.Negotiate, item.WebServiceAuthentication);
            Assert.Equal(1, item.SobjectLookAndFeelSkinId);
            Assert.Equal("admin", item.WebServiceUserName);
            GatewayItemConfiguration.SetProperty(values, PluginItemPropertyKeys.GatewayWebServicePortKey, "port");
            Assert.Throws<FormatException>(() => GatewayItemConfiguration.From(values));
        }

        [Fact]
        public void RemoteItemIdsDependOnTheSourceSystem()
        {
            Guid guid = Guid.NewGuid();
            Assert.Equal(guid.ToString(), RemoteItem.CreateId(SourceSystemType.Milestone, "srv1", 5, guid));
            Assert.Equal("srv1_5", RemoteItem.CreateId(SourceSystemType.Uniview, "srv1", 5));
            Assert.Equal("srv1", RemoteItem.CreateId(SourceSystemType.Xtralis, "srv1"));
            Assert.Throws<NotImplementedException>(() => RemoteItem.CreateId(SourceSystemType.Onvif, "srv1"));
        }

        [Fact]
        public void AnAlarmNotificationTravelsAsJson()
        {
            var alarm = new AlarmNotification { AlarmId = Guid.NewGuid(), AlarmName = "Fire", SourceName = "Hall" };

            AlarmNotification copy = alarm.SerializeObject().DeserializeObject();

            Assert.Equal(alarm.AlarmId, copy.AlarmId);
            Assert.Equal("Hall", copy.SourceName);

            var sent = new EventNotification("127.0.0.1:1", "A1", SourceSystemType.Milestone) { EventId = Guid.NewGuid(), ChannelId = 3 };
            var serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(GatewayNotification));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, sent);
                stream.Position = 0;
                var received = (EventNotification)serializer.ReadObject(stream);
                Assert.Equal(sent.NotificationId, received.NotificationId);
                Assert.Equal(3, received.ChannelId);
            }
        }

        [Fact]
        public void WcfBindingsFollowTheAuthenticationWanted()
        {
            var basic = (BasicHttpBinding)WCFDefinitions.GetBinding(true);
            Assert.Equal(HttpClientCredentialType.Basic, basic.Security.Transport.ClientCredentialType);
            Assert.Equal(BasicHttpSecurityMode.Transport, basic.Security.Mode);
            Assert.Equal(int.MaxValue, basic.MaxReceivedMessageSize);
            Assert.IsType<WSHttpBinding>(WCFDefinitions.GetBinding(false));
        }
    }
}
