// Stand-in for the TFS client libraries (not served here): the collection URL names a local
// folder (file:///...) that plays the server.
using System;
using Microsoft.TeamFoundation.VersionControl.Client;
using Microsoft.VisualStudio.Services.Common;

namespace Microsoft.TeamFoundation.Client
{
    public class TfsTeamProjectCollection : IDisposable
    {
        private readonly VersionControlServer _versionControl;

        public TfsTeamProjectCollection(Uri uri, VssCredentials credentials)
        {
            _versionControl = new VersionControlServer(uri.LocalPath, credentials.Windows.Credential.UserName);
        }

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(VersionControlServer) ? _versionControl : null;
        }

        public void Dispose()
        {
        }
    }
}
