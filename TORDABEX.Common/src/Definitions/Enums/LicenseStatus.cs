/*
 * License states numbered from 0, so an unset value reads Unknown.
 */
namespace TORDABEX.Common.Definitions.Enums
{
	public enum LicenseStatus
	{
		Unknown,
		Error,
		Valid,
		Invalid
	}
}
