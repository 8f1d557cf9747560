using System;
using TORDABEX.Common.Entities.Notifications;

namespace TORDABEX.Common.VideoAndPhoto
{
    /// <summary>
    /// Sends alarms with evidence. The photo alarm goes first and the video alarm second, because
    /// the second one only starts a check that decides whether to send it. Call DumpLog before
    /// Dispose so that log entries still in memory are not lost.
    /// </summary>
    public interface IPhotoVideoSender : ISimpleAlarmSender, IDisposable
    {
        /// <summary>
        /// Takes photo and alarm mesage and decides what to do, according with the results.
        /// </summary>
        void SendFirstAlarmWithPhotoAsync(AlarmNotification alarmNotification);

        /// <summary>
        /// Starts a thread that will verify if needs to send second alarm, and send it
        /// </summary>
        void SendSecondAlarmWithVideoAsync(AlarmNotification alarmNotification, Definitions.FILE_TYPE videoExportFileType);

        /// <summary>
        /// Sends log that exists in memory first before dispose.
        /// </summary>
        void DumpLog();
    }
}
