using System;
using TORDABEX.Common.Entities.Notifications;
using TORDABEX.Common.Interfaces.Communication;

namespace TORDABEX.Common.VideoAndPhoto
{
    /// <summary>
    /// Base alarm sender. Initialize supplies every setting the sender uses, so it must run before
    /// any send call. preAlarm and posAlarm set the video window around the alarm.
    /// safetyMarginToDownloadVideoFromRecorder adds more waiting before the download.
    /// timeoutToSendAlarm limits each send. amsIsEnabled tells the sender whether the AMS is in
    /// use.
    /// </summary>
    public interface ISimpleAlarmSender : IDisposable
    {
        /// <summary>
        /// Initialize the object with needed contextual data
        /// </summary>
        /// <param name="serverId"></param>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="accountNumber"></param>
        /// <param name="folderToSavePhotos"></param>
        /// <param name="attemptsToGetPhoto"></param>
        /// <param name="millisecondsToTryAgainToGetPhoto"></param>
        /// <param name="sendVideo"></param>
        /// <param name="folderToSaveVideos"></param>
        /// <param name="preAlarm"></param>
        /// <param name="posAlarm"></param>
        /// <param name="safetyMarginToDownloadVideoFromRecorder"></param>
        /// <param name="interprocessCommunicator"></param>
        /// <param name="timeoutToSendAlarm"></param>
        /// <param name="amsIsEnabled"></param>
        void Initialize(string serverId, string ip, int port, string accountNumber, string folderToSavePhotos, int attemptsToGetPhoto, int millisecondsToTryAgainToGetPhoto, bool sendVideo, string folderToSaveVideos, TimeSpan preAlarm, TimeSpan posAlarm, TimeSpan safetyMarginToDownloadVideoFromRecorder, IInterprocessCommunicator interprocessCommunicator, TimeSpan timeoutToSendAlarm, bool amsIsEnabled);

        /// <summary>
        /// Sends first alarm to the AMS only, without photo inside
        /// </summary>
        void SendFirstAlarmWithoutPhoto(AlarmNotification alarmNotification);
    }
}
