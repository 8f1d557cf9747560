/*
 * Converts an AlarmNotification to and from JSON with Json.NET's default settings, as extension
 * methods callable on the alarm or on the JSON string.
 */
using Newtonsoft.Json;
using TORDABEX.Common.Entities.Notifications;

namespace TORDABEX.Common.Extensions
{
    public static class NotificationsExtensions
    {
        public static string SerializeObject(this AlarmNotification alarm)
        {
            return JsonConvert.SerializeObject(alarm);
        }

        public static AlarmNotification DeserializeObject(this string json)
        {
            return JsonConvert.DeserializeObject<AlarmNotification>(json);
        }
    }
}
