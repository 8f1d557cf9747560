/*
 * Numeric Windows service command codes, 200 and 210.
 */
namespace TORDABEX.Common.Definitions
{
	public enum WindowsServiceCommands
	{
		UpdateSourceSystemStatus = 200,
		CheckForNewSourceSystems = 210
	}
}
