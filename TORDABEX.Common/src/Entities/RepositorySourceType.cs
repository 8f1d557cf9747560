/*
 * Repository source kinds numbered from 0, so WebService is the default.
 */
namespace TORDABEX.Common.Entities
{
	public enum RepositorySourceType
	{
		WebService,
		TeamFoundationService,
		Subversion,
		SQLServer,
		TCP,
		FTP,
		LocalFile
	}
}
