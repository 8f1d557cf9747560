/*
 * Two viewer colour skins numbered 1 and 2; 0 has no name.
 */
namespace TORDABEX.Common.Definitions.ViewersDefinitions
{
	public enum LookAndFeelSkin
	{
		BlackWhite = 1,
		WhiteBlack = 2
	}
}
