using System;
using TORDABEX.Common.Entities.Notifications;

namespace TORDABEX.Common.VideoAndPhoto
{
    /// <summary>
    /// Captures evidence for an alarm. The three photo sources are separate fallbacks. Only the
    /// second and third take retry attempts and a delay, which gives the recorder time to generate
    /// the image. The image out parameter is meaningful only when the call returns true.
    /// </summary>
    public interface IPhotoVideoTaker : IDisposable
    {
        /// <summary>
        /// Try to take a photo from 1st source
        /// </summary>
        /// <param name="alarmNotification"> photo configuration</param>
        /// <param name="image">photo array of bytes </param>
        /// <returns>True if success, otherwise false</returns>
        bool TakePhotoFrom_1stSource(AlarmNotification alarmNotification, out byte[] image);

        /// <summary>
        /// Try to take a photo from 2nd source
        /// </summary>
        /// <param name="alarmNotification">photo configuration</param>
        /// <param name="attempts">attempts to handle exceptions</param>
        /// <param name="delay">Time to wait until the DVR generate the photo</param>
        /// <param name="image">photo array of bytes</param>
        /// <returns></returns>
        bool TakePhotoFrom_2ndSource(AlarmNotification alarmNotification, int attempts, TimeSpan delay, out byte[] image);

        /// <summary>
        /// Try to take a photo from 3rd source
        /// </summary>
        /// <param name="alarmNotification">photo configuration</param>
        /// <param name="attempts">attempts to handle exceptions</param>
        /// <param name="delay">Time to wait until the DVR generate the photo</param>
        /// <param name="image">photo array of bytes</param>
        /// <returns></returns>
        bool TakePhotoFrom_3rdSource(AlarmNotification alarmNotification, int attempts, TimeSpan delay, out byte[] image);

        /// <summary>
        /// Generates the video that contains the pre and pre-event related to an alarm
        /// </summary>
        /// <param name="alarmNotification">Alarm Notification with all the parameters related to the alarm</param>
        /// <param name="path"> Folder to write the video</param>
        /// <param name="videoFileName">Video Filename</param>
        /// <param name="videoFullName">Video Full Name</param>
        /// <param name="videoExportFileType"></param>
        /// <param name="finishedCallback">Called once the video file is written</param>
        /// <returns></returns>
        bool CreateVideo(AlarmNotification alarmNotification, string path, string videoFileName, string videoFullName, Definitions.FILE_TYPE videoExportFileType, Action<AlarmNotification> finishedCallback);
    }
}
