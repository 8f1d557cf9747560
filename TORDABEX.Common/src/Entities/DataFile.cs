/*
 * Data source given by a connection string and a route path, defaulting to a local file.
 */
namespace TORDABEX.Common.Entities
{
    public class DataFile : Guidable
    {
        public string ConnectionString = "";
        public RepositorySourceType SourceType = RepositorySourceType.LocalFile;
        public string RoutePath = "";
    }
}
