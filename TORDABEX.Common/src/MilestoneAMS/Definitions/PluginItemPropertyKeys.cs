/*
 * Plugin item property keys numbered implicitly from 0 in declared order, so reordering changes
 * their numbers; the gateway web service keys come first, then the source system keys.
 */
namespace MilestoneAMS.Definitions
{
	public enum PluginItemPropertyKeys
	{
		IdPropertyKey,
		GatewayWebServiceIPKey,
		GatewayWebServicePortKey,
		GatewayWebServiceURLKey,
		GatewayWebServiceUserNameKey,
		GatewayWebServicePasswordKey,
		GatewayWebServiceAuthenticationTypeKey,
		SobjectFullPath,
		SobjectLookAndFeelSkin,
		SourceSystemIP,
		SourceSystemPort,
		SourceSystemPassword,
		SourceSystemUsername,
		SourceSystemAuthentication,
		SourceSystemType
	}
}
