using TORDABEX.DetNovMonitor.MonitorDetNov;
using VideoOS.Platform;

namespace TORDABEX.DetNovMonitor.License
{
    /// <summary>
    /// Asks the VMS licence service whether this plug-in is licensed.
    /// </summary>
    public class DetNovLicenseManager
    {
        public static DetNovLicenseManager Instance { get; } = new DetNovLicenseManager();

        /// <summary>
        /// False, with the service's reason, when the plug-in has no licence.
        /// </summary>
        public bool IsValid(out string message)
        {
            return LicenseManager.Instance.IsLicensed(MonitorDetNovDefinition.MonitorDetNovPluginId, out message);
        }
    }
}
