/*
 * Child form contract: the parent form can be read and set, while the configuration and service
 * client can only be set.
 */
using TORDABEX.Common.Configuration;
using TORDABEX.Common.Interfaces.Communication;

namespace TORDABEX.Common.Interfaces.FormsInterfaces
{
	public interface IChildForm
	{
		IParentForm MainForm { get; set; }
		GeneralConfiguration GeneralConfiguration { set; }
		IGatewayWCFService GatewayWSClient { set; }
	}
}
