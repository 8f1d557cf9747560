using System.Collections.Generic;
using TORDABEX.DetNov.Resources;

namespace TORDABEX.DetNovMonitor.EventsDef
{
    /// <summary>
    /// Names of the events, from the EventNames resources.
    /// </summary>
    public static class EventTranslator
    {
        /// <summary>
        /// Events whose resource stands under another name.
        /// </summary>
        private static readonly Dictionary<DetNovEvents, string> ResourceNames = new Dictionary<DetNovEvents, string>
        {
            { DetNovEvents.EverythingOK, nameof(EventNames.EverythingOk) },
            { DetNovEvents.SounderOpenCircuitActivated, nameof(EventNames.SounderOpenCicuitActivated) },
        };

        /// <summary>
        /// The event's resource text, or the event's own name when it has none.
        /// </summary>
        public static string GetEventName(DetNovEvents eventId)
        {
            string name = ResourceNames.ContainsKey(eventId) ? ResourceNames[eventId] : eventId.ToString();
            return EventNames.ResourceManager.GetString(name, EventNames.Culture) ?? eventId.ToString();
        }
    }
}
