using TORDABEX.Common.Entities;
using TORDABEX.Common.Entities.Notifications;
using TORDABEX.Common.Definitions;
using System.Collections.Concurrent;
using System.IO.Compression;
using TORDABEX.Common.Extensions;
using TORDABEX.Common;
using TORDABEX.Common.Entities.PhotoVideo;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace TORDABEX.Common.VideoAndPhoto
{
    /// <summary>
    /// Takes the alarm's evidence from the recorder at the ip and port given to Initialize, over
    /// HTTP: GET picture?source=S&amp;time=T (related=1 for a source related to S), and
    /// GET clip?source=S&amp;from=T1&amp;to=T2&amp;format=F. Times are ISO 8601 (UTC).
    /// </summary>
    public class BasicAlarmSender : PhotoVideoSenderBase
    {
        /// <summary>
        /// A photo already attached to the alarm.
        /// </summary>
        public override bool TakePhotoFrom_1stSource(AlarmNotification alarmNotification, out byte[] image)
        {
            image = alarmNotification.GetAllPhotos().FirstOrDefault(p => p.HasPhoto)?.FileBytes;
            return image != null;
        }

        /// <summary>
        /// The recorder's picture of the alarm's source at the alarm's time.
        /// </summary>
        public override bool TakePhotoFrom_2ndSource(AlarmNotification alarmNotification, int attempts, TimeSpan delay, out byte[] image)
        {
            return TakePhotoFromRecorder(alarmNotification, "", attempts, delay, out image);
        }

        /// <summary>
        /// The recorder's picture of a source related to the alarm's source.
        /// </summary>
        public override bool TakePhotoFrom_3rdSource(AlarmNotification alarmNotification, int attempts, TimeSpan delay, out byte[] image)
        {
            return TakePhotoFromRecorder(alarmNotification, "&related=1", attempts, delay, out image);
        }

        /// <summary>
        /// Waits until the recorder holds the whole clip (posAlarm and the safety margin after the
        /// alarm), writes it to the video file and calls finishedCallback.
        /// </summary>
        public override bool CreateVideo(AlarmNotification alarmNotification, string path, string videoFileName, string videoFullName, FILE_TYPE videoExportFileType, Action<AlarmNotification> finishedCallback)
        {
            DateTime alarmTime = alarmNotification.SourceSystemTimeStamp.ToUniversalTime();
            TimeSpan wait = alarmTime + _posAlarm + _safetyMarginToDownloadVideoFromRecorder - DateTime.UtcNow;
            if (wait > TimeSpan.Zero)
                Thread.Sleep(wait);

            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(RecorderUrl("clip", alarmNotification.SourceName)
                        + "&from=" + Uri.EscapeDataString((alarmTime - _preAlarm).ToString("o"))
                        + "&to=" + Uri.EscapeDataString((alarmTime + _posAlarm).ToString("o"))
                        + "&format=" + videoExportFileType, videoFullName);
                }
            }
            catch (Exception ex)
            {
                LogException(ex, $"No clip from the recorder for AlarmId={alarmNotification.AlarmId}");
                return false;
            }
            finishedCallback(alarmNotification);
            return true;
        }

        private bool TakePhotoFromRecorder(AlarmNotification alarmNotification, string query, int attempts, TimeSpan delay, out byte[] image)
        {
            string url = RecorderUrl("picture", alarmNotification.SourceName)
                + "&time=" + Uri.EscapeDataString(alarmNotification.SourceSystemTimeStamp.ToUniversalTime().ToString("o")) + query;
            for (int attempt = 0; attempt < attempts; attempt++)
            {
                if (attempt > 0)
                    Thread.Sleep(delay);
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        image = client.DownloadData(url);
                    }
                    alarmNotification.AddPhoto(DateTime.Now, new PhotoData { AlarmId = alarmNotification.AlarmId, FileBytes = image });
                    return true;
                }
                catch (WebException ex)
                {
                    LogError($"Attempt {attempt + 1} of {attempts}: {url}: {ex.Message}");
                }
            }
            image = null;
            return false;
        }

        private string RecorderUrl(string route, string source)
        {
            return $"http://{_ip}:{_port}/{route}?source={Uri.EscapeDataString(source ?? "")}";
        }
    }
}
