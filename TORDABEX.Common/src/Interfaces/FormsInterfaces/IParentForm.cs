/*
 * Services a parent form offers: OpenViewer by server id or by SourceSystem, where the remote item
 * is optional and defaults to null, and ShowMaps.
 */
using TORDABEX.Common.Entities;
using TORDABEX.Common.Configuration.RemoteConfiguration;

namespace TORDABEX.Common.Interfaces.FormsInterfaces
{
	public interface IParentForm
	{
		void OpenViewer(string sourceSystemServerId, RemoteItem remoteItem);

		void OpenViewer(SourceSystem sourceSystem, RemoteItem remoteItem = null);

		void ShowMaps();
	}
}
