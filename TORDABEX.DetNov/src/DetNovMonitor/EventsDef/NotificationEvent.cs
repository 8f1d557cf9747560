using VideoOS.Platform;

namespace TORDABEX.DetNovMonitor.EventsDef
{
    /// <summary>
    /// An event to raise in the VMS: the event, its name, its text and the item it happened at.
    /// </summary>
    public class NotificationEvent
    {
        public DetNovEvents Event { get; set; }
        public string AlarmDefinition { get; set; }
        public string Description { get; set; }
        public Item Device { get; set; }
    }
}
