/*
 * Commands for a remote system; TriggerEvent is the only value.
 */
namespace TORDABEX.Common.Configuration.RemoteConfiguration
{
	public enum RemoteCommands
	{
		TriggerEvent
	}
}
