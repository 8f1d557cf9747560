/*
 * Source system connection states numbered from 1; 0 has no name.
 */
namespace TORDABEX.Common.Definitions
{
    public enum SourceSystemStatus
    {
        NotLoaded = 1,
        Loading = 2,
        Connected = 3,
        Listening = 4,
        Disconnected = 5,
        Disabled = 6
    }
}
