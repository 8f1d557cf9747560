/*
 * Protocol identifiers with explicit, sparse numbers; 0 has no name.
 */
namespace TORDABEX.Common.Definitions
{
	public enum PROTOCOLS
	{
		CID = 1,
		SIA = 2,
		SBN = 3,
		SYS = 4,
		TORDABEX = 100,
		Other = 1000,
		RemoteConcierge = 10000
	}
}
