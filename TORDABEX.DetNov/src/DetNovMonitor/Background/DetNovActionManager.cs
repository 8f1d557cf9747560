namespace TORDABEX.DetNovMonitor.Background
{
    /// <summary>
    /// Log source of the commands sent to the panels.
    /// </summary>
    public class DetNovActionManager
    {
    }
}
