/*
 * Reads the gateway web service connection and display settings from a string dictionary whose
 * keys are PluginItemPropertyKeys names. From is the only way to build an instance, since the
 * constructor and every property setter are private. It calls the static GetProperty helpers,
 * which fall back to a default whenever the dictionary is null or the key is absent.
 */
using TORDABEX.Common.Definitions;
using MilestoneAMS.Definitions;
using System;
using System.Collections.Generic;

namespace TORDABEX.Common.Configuration.Milestone
{
    public class GatewayItemConfiguration                                                               
    {
        #region Properties
        public string WebServiceIP { get; private set; }
        public int WebServicePort { get; private set; }
        /// <summary>
        /// Built on each read as an http address from the current IP, the port and a fixed service
        /// path; no scheme other than http is produced.
        /// </summary>
        public string WebServiceURI { get { return string.Format("http://{0}:{1}/{2}", this.WebServiceIP, this.WebServicePort, "TORDABEX_GatewayWindowsService_WCFServices"); } }
        public string WebServiceUserName { get; private set; }
        public string WebServicePassword { get; private set; }        
        public AuthenticationType WebServiceAuthentication { get; private set; }
        public string SobjectFullPath { get; private set; }
        public int SobjectLookAndFeelSkinId { get; private set; }
        #endregion

        private GatewayItemConfiguration()
        {

        }

        #region Static Helpers
        /// <summary>
        /// Writes through the indexer, so an existing entry for the key is overwritten rather than
        /// rejected.
        /// </summary>
        public static void SetProperty(Dictionary<string, string> properties, PluginItemPropertyKeys key, string value)
        {
            properties[key.ToString()] = value;
        }
        public static string GetProperty(Dictionary<string, string> properties, PluginItemPropertyKeys key)
        {
            if (properties == null)
                return null;

            if (properties.ContainsKey(key.ToString()))
                return properties[key.ToString()];
            else
                return null;
        }
        public static string GetProperty(Dictionary<string, string> properties, PluginItemPropertyKeys key, string defaultValue)
        {
            if (properties == null)
                return defaultValue;

            if (properties.ContainsKey(key.ToString()))
                return properties[key.ToString()];
            else
                return defaultValue;
        }
        /// <summary>
        /// Enum.TryParse is case-sensitive here and also accepts numeric strings, so text such as
        /// "7" yields that number cast to E even if no member has it; empty or unparsable text
        /// gives defaultValue.
        /// </summary>
        public static E GetProperty<E>(Dictionary<string, string> properties, PluginItemPropertyKeys key, E defaultValue)
            where E : struct
        {
            string value = GetProperty(properties, key);

            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            if (Enum.TryParse<E>(value, out var result))
            {
                return result;
            }
            
            return defaultValue;
        }
        /// <summary>
        /// Unlike the string overloads, a present key whose text is non-numeric or null makes
        /// int.Parse throw instead of falling back to defaultValue.
        /// </summary>
        public static int GetPropertyAsInt(Dictionary<string, string> properties, PluginItemPropertyKeys key, int defaultValue)
        {
            if (properties == null)
                return defaultValue;

            if (properties.ContainsKey(key.ToString()))
                return int.Parse(properties[key.ToString()]);
            else
                return defaultValue;
        }
        #endregion

        public static GatewayItemConfiguration From(Dictionary<string, string> values)
        {
            // Each missing key takes its default. The authentication value is read from the
            // SourceSystemAuthentication key, the same key
            // SourceSystemConfiguration.GetSobjectParameters writes. SobjectFullPath stays null
            // when absent, and the skin id uses TryParse, so missing or non-numeric text gives 1.
            return new GatewayItemConfiguration()
            {
                WebServiceIP = GetProperty(values, PluginItemPropertyKeys.GatewayWebServiceIPKey, "tordabex_server"),
                WebServicePort = GetPropertyAsInt(values, PluginItemPropertyKeys.GatewayWebServicePortKey, 33444),
                WebServiceUserName = GetProperty(values, PluginItemPropertyKeys.GatewayWebServiceUserNameKey, "admin"),
                WebServicePassword = GetProperty(values, PluginItemPropertyKeys.GatewayWebServicePasswordKey, "<gateway-password>"),                
                WebServiceAuthentication = GetProperty<AuthenticationType>(values, PluginItemPropertyKeys.SourceSystemAuthentication, AuthenticationType.Basic),
                SobjectFullPath = GetProperty(values, PluginItemPropertyKeys.SobjectFullPath),
                SobjectLookAndFeelSkinId = int.TryParse(GetProperty(values, PluginItemPropertyKeys.SobjectLookAndFeelSkin), out var skinId) ? skinId : 1,
            };
        }
    }
}
