// Stand-in for the TFS client libraries (not served here): credentials are carried, not checked.
using System.Net;

namespace Microsoft.VisualStudio.Services.Common
{
    public class WindowsCredential
    {
        public WindowsCredential(NetworkCredential credential)
        {
            Credential = credential;
        }

        public NetworkCredential Credential { get; }
    }

    public class VssCredentials
    {
        public VssCredentials(WindowsCredential windows)
        {
            Windows = windows;
        }

        public WindowsCredential Windows { get; }
    }
}
