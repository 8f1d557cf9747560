/*
 * AMS kinds; UNKNOWN is -1, and 0 has no name.
 */
namespace TORDABEX.Common.Definitions
{
	public enum AMSTypes
	{
		UNKNOWN = -1,
		SBN = 1,
		Manitou = 2,
		Milestone = 3
	}
}
