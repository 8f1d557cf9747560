namespace TORDABEX.DetNovMonitor.Definitions
{
    /// <summary>
    /// Property keys of the plug-in's items.
    /// </summary>
    public static class DetNovSettingsKey
    {
        public const string IPAddress = "IPAddress";
        public const string Port = "Port";
        /// <summary>
        /// The register a child item stands for.
        /// </summary>
        public const string RecordNumber = "RecordNumber";
        /// <summary>
        /// The last event raised at the item, as the number of its DetNovEvents value.
        /// </summary>
        public const string EventId = "EventId";
    }
}
