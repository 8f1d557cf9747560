/*
 * Registers a net.tcp client binding and endpoint named NetTcpBinding_ISubscriptorService in the
 * running executable's configuration file, then saves the file. Each part is added only when no
 * entry of that name exists, so repeated calls add nothing more, and existing entries are kept
 * unchanged even if their settings differ. The endpoint refers to the binding through
 * BindingConfiguration, so the two names must match.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace TORDABEX.Services
{
        public class SubscriptorConfig
        {
        public static void Add()
        {
            System.Configuration.Configuration cfg = System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            System.ServiceModel.Configuration.ServiceModelSectionGroup srvSectionGroup = System.ServiceModel.Configuration.ServiceModelSectionGroup.GetSectionGroup(cfg);
            System.ServiceModel.Configuration.NetTcpBindingCollectionElement tcpBindingSection = srvSectionGroup.Bindings.NetTcpBinding;
            if (!tcpBindingSection.ContainsKey("NetTcpBinding_ISubscriptorService"))
            {
                System.ServiceModel.Configuration.NetTcpBindingElement tcpBinding = new System.ServiceModel.Configuration.NetTcpBindingElement("NetTcpBinding_ISubscriptorService");
                // The five-argument TimeSpan is days, hours, minutes, seconds, milliseconds, so
                // close allows 10 minutes; the three-argument timeouts below are 1 minute each.
                tcpBinding.CloseTimeout = new TimeSpan(0, 0, 10, 0, 0);
                tcpBinding.OpenTimeout = new TimeSpan(0, 1, 0);
                tcpBinding.ReceiveTimeout = new TimeSpan(0, 1, 0);
                tcpBinding.SendTimeout = new TimeSpan(0, 1, 0);
                // Both size limits are raised to Int32.MaxValue so large messages are not rejected
                // for size.
                tcpBinding.MaxBufferPoolSize = Int32.MaxValue;
                tcpBinding.MaxReceivedMessageSize = Int32.MaxValue;
                tcpBindingSection.Bindings.Add(tcpBinding);
            }
            System.ServiceModel.Configuration.ChannelEndpointElementCollection endPoints = srvSectionGroup.Client.Endpoints;
            List<string> endpointNames = new List<string>();
            // Endpoint names are gathered from the collection first so the check below can match
            // by name.
            foreach (System.ServiceModel.Configuration.ChannelEndpointElement endpoint in endPoints)
                endpointNames.Add(endpoint.Name);
            if (!endpointNames.Contains("NetTcpBinding_ISubscriptorService"))
            {
                System.ServiceModel.Configuration.ChannelEndpointElement endpoint = new System.ServiceModel.Configuration.ChannelEndpointElement(new System.ServiceModel.EndpointAddress("net.tcp://central-host.example/Services/SubscriptorService.svc"), "Subscriptor.ISubscriptorService");
                endpoint.Name = "NetTcpBinding_ISubscriptorService";
                endpoint.Binding = "netTcpBinding";
                endpoint.BindingConfiguration = "NetTcpBinding_ISubscriptorService";
                // Sets the user principal name the client expects the service to run as.
                endpoint.Identity.UserPrincipalName.Value = "central-host\\serviceuser";
                endPoints.Add(endpoint);
            }
            // Saves even when nothing was added; the changes go to the executable's own
            // configuration file.
            cfg.Save();       
        }     
    }
}
