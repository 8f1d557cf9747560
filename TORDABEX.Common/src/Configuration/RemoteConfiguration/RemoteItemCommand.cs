/*
 * Per-item commands; they are the keys of RemoteItem.CommandsConfiguration, mapped to strings.
 */
namespace TORDABEX.Common.Configuration.RemoteConfiguration
{
	public enum RemoteItemCommand
	{
		Panel_Arm,
		Panel_Disarm,
		Group_Arm,
		Group_Disarm,
		Zone_Enable,
		Zone_Disable,
		Output_On,
		Output_Off
	}
}
