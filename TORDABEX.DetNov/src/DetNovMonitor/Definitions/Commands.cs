namespace TORDABEX.DetNovMonitor.Definitions
{
    /// <summary>
    /// Trigger commands that send a key to a panel.
    /// </summary>
    public enum Commands
    {
        MuteSounder,
        ActivateSounder,
        PSUMute,
        ResetDetNov
    }
}
