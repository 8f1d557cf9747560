using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;
using TORDABEX.Utils.Log;

namespace TORDABEX.Common.Definitions
{
    //Definitions for WCF Services
    public class WCFDefinitions
    {
        public const string GATEWAY_WEBSERVICE_PATH = "TORDABEX_GatewayWindowsService_WCFServices";
        public const string PHOTOVIDEOTAKER_WEBSERVICE_PATH = "TORDABEX_PhotoVideoTakerWindowsService_WCFServices";

        /// <summary>
        /// Get a binding
        /// </summary>
        /// <param name="basicUser"> True if you want to authenticate with name and password, false if you want to authenticate with Windows Authentication</param>
        /// <returns>The binding</returns>
        public static Binding GetBinding(bool basicUser)
        {
			if (basicUser)
			{
				var result = new BasicHttpBinding();
				BasicHttpSecurityMode mode;
				string httpOrHttps;

				GetSecurityParameters(out mode, out httpOrHttps);

				result.Security.Mode = mode;
				result.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
				result.MaxBufferPoolSize = Int32.MaxValue;
				result.MaxReceivedMessageSize = Int32.MaxValue;
				result.BypassProxyOnLocal = false;
				result.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
				result.MessageEncoding = WSMessageEncoding.Text;
				result.TextEncoding = Encoding.UTF8;
				result.UseDefaultWebProxy = true;
				result.AllowCookies = false;
				result.ReaderQuotas = XmlDictionaryReaderQuotas.Max;

				return result;
			}
			else
			{
				var result = new WSHttpBinding();
				result.Security.Message.ClientCredentialType = MessageCredentialType.Windows;
				result.MaxBufferPoolSize = Int32.MaxValue;
				result.MaxReceivedMessageSize = Int32.MaxValue;
				result.BypassProxyOnLocal = false;
				result.TransactionFlow = false;
				result.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
				result.MessageEncoding = WSMessageEncoding.Text;
				result.TextEncoding = Encoding.UTF8;
				result.UseDefaultWebProxy = true;
				result.AllowCookies = false;
				result.ReaderQuotas = XmlDictionaryReaderQuotas.Max;

				return result;
			}
        }

        /// <summary>
        /// Determine if SSL or HTTP will be used within Hosting Service and its Consumers.
        /// </summary>
        public static void GetSecurityParameters(out BasicHttpSecurityMode mode, out string urlPrefix)
        {
            //The SOAP messages, and the basic credentials with them, travel inside secure transport
            //packets.
            mode = BasicHttpSecurityMode.Transport;
            if (mode == BasicHttpSecurityMode.Transport)
                urlPrefix = "https";
            else
                urlPrefix = "http";
        }

		/// <summary>
		/// Callback for validating the server certificate.
		/// Logs the certificate hash and accepts it only when no SSL policy errors were reported.
		/// </summary>
		static bool RemoteCertificateValidationCallback(object sender,X509Certificate certificate,X509Chain chain,SslPolicyErrors sslPolicyErrors)
		{
			Logger.LogInfo(typeof(WCFDefinitions), $"RemoteCertificateValidationCallback - CertHashString={certificate.GetCertHashString()}");

			return sslPolicyErrors == SslPolicyErrors.None;
		}

		public static void InitializeRemoteCertificateValidationCallback<T>()
		{
			if (ServicePointManager.ServerCertificateValidationCallback == null)
			{
				Logger.LogInfo(typeof(T), "RemoteCertificateValidationCallback is null");

				ServicePointManager.ServerCertificateValidationCallback = RemoteCertificateValidationCallback;

				Logger.LogInfo(typeof(T), "RemoteCertificateValidationCallback setted");
			}
			else
			{
				Logger.LogInfo(typeof(T), "RemoteCertificateValidationCallback is already setted");
			}
		}
    }
}
