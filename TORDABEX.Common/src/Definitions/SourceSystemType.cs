/*
 * Source system kinds numbered from 1; RemoteItem.CreateId accepts only Milestone, Uniview and
 * Xtralis.
 */
namespace TORDABEX.Common.Definitions
{
	public enum SourceSystemType
	{
		Onvif = 1,
		Milestone = 2,
		Uniview = 3,
		Xtralis = 4,
		AEOS = 5
	}
}
