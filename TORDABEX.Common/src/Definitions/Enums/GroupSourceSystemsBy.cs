/*
 * Ways to group source systems; IP is 0 and the default.
 */
namespace TORDABEX.Common.Definitions.Enums
{
	public enum GroupSourceSystemsBy
	{
        IP, AccountNumber
	}
}
