/*
 * Sends alarm notifications through an IInterprocessCommunicator: first with a photo from one of
 * three sources that subclasses supply, then again with a video that a subclass creates.
 * Initialize must run first, because it stores the folders, retry counts, timeout and communicator
 * that every send method reads. SendFirstAlarmWithPhotoAsync builds a photo path, saves the alarm,
 * and then on a background task runs photo-taking against a timeout, so the alarm is enqueued with
 * or without a photo. SendSecondAlarmWithVideoAsync builds a video path and hands CreateVideo a
 * callback that records the finished video. The Photo* and Video* properties are instance state
 * that each call overwrites.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TORDABEX.Utils.Configuration;
using TORDABEX.Common.Definitions;
using TORDABEX.Common.Interfaces.Communication;
using TORDABEX.Common.Entities.Notifications;
using TORDABEX.Common.Entities.PhotoVideo;
using TORDABEX.Utils;

namespace TORDABEX.Common.VideoAndPhoto
{
    /// <summary>
    /// General methods to be used to organize photo and video sending involving alarms. 
    /// </summary>
    public abstract class PhotoVideoSenderBase : IPhotoVideoSender, ISimpleAlarmSender, IDisposable, IPhotoVideoTaker
    {
        /// <summary>
        /// Attempt count for the second photo round in SendMessageWithOrWithoutPhotoASAP. It is
        /// read through the virtual MaxAttemptsToTakePhoto, so a subclass can change either the
        /// field or the property.
        /// </summary>
        private protected int MAX_ATTEMPTS_TO_TAKE_PHOTO = 5;

        /// <summary>
        /// Initialize the properties needed to send alarm photo by AMS.
        /// </summary>        
        public virtual void Initialize(
            string serverId,
            string ip, int port, string accountNumber,
            string folderToSavePhotos, int attemptsToGetPhoto, int millisecondsToTryAgainToGetPhoto,
            bool sendVideo, string folderToSaveVideos, TimeSpan preAlarm, TimeSpan posAlarm, TimeSpan safetyMarginToDownloadVideoFromRecorder,
            IInterprocessCommunicator interprocessCommunicator, TimeSpan timeoutToSendAlarm, bool amsIsEnabled)
        {
            // Only stores the values and checks none of them. Every send method reads these
            // fields, so calling a send method before Initialize works on nulls and zeros.
            _serverId = serverId;

            _ip = ip;
            _port = port;
            _accountNumber = accountNumber;

            _folderToSavePhotos = folderToSavePhotos;
            _attemptsToGetPhoto = attemptsToGetPhoto;
            // This delay goes to the second and third photo sources. It is separate from the fixed
            // one-second pause that TryTakePhoto makes between its own attempts.
            _delayToTryAgainToGetPhoto = TimeSpan.FromMilliseconds(millisecondsToTryAgainToGetPhoto);

            _sendVideo = sendVideo;
            _folderToSaveVideos = folderToSaveVideos;
            _preAlarm = preAlarm;
            _posAlarm = posAlarm;
            _safetyMarginToDownloadVideoFromRecorder = safetyMarginToDownloadVideoFromRecorder;

            _interprocessCommunicator = interprocessCommunicator;
            // Bounds how long the fallback task waits for the photo task before it enqueues the
            // alarm without a photo.
            _timeoutToSendAlarm = timeoutToSendAlarm;
            // When false, the video callbacks still add the video to the notification but do not
            // enqueue the alarm again.
            _amsIsEnabled = amsIsEnabled;
        }

        /// <summary>
        /// Save the notification as provided and send it right away.
        /// This call doesn't check alarm values at all.
        /// Use only for alarms that doesn't need extra information in it.
        /// Use SendFirstAlarmWithPhotoAsync or SendSecondAlarmWithVideoAsync for alarms with video or photo stored in memory.
        /// </summary>
        public void SendFirstAlarmWithoutPhoto(AlarmNotification alarmNotification)
        {
            // Saving comes before enqueueing. An exception from SaveAlarm reaches the caller, and
            // the alarm is then not enqueued.
            _interprocessCommunicator.SaveAlarm(alarmNotification);
            LogInfo("Alarm saved ok.");
            _interprocessCommunicator.EnqueueAlarm(alarmNotification);
            LogInfo("Alarm enqueued without photo.");
        }

        /// <summary>
        /// Take a photo related to the alarms and send it.
        /// after that, another call will be made to SendSecondAlarmWithVideoAsync to have alarm with video as well.
        /// </summary>
        public void SendFirstAlarmWithPhotoAsync(AlarmNotification alarmNotification)
        {
            // Out parameters write straight into this local. If GetPhotoFileParameters throws
            // while creating the directory, fullName already holds the computed path, and the
            // background task below still uses it.
            string fullName = "";
            // get the file name to write the photo on local file system
            try
            {
                // If this throws, the Photo* properties keep the values set by the previous call,
                // this alarm's photo takes fullName as it stands, and the alarm is still saved and
                // sent below.
                GetPhotoFileParameters(
                    alarmNotification,
                    out string photoFolder, out string photoFileName, out fullName, out string photoFullNameWithoutExtension);
                // These properties hold the values of the most recent call on this instance.
                // SavePhotoTask, and TryTakePhoto when it gets no path, read PhotoFullName from
                // here.
                PhotoFolder = photoFolder;
                PhotoFileName = photoFileName;
                PhotoFullName = fullName;
                PhotoFullNameWithoutExtension = photoFullNameWithoutExtension;
            }
            catch (Exception ex)
            {
                LogException(ex,
                    string.Format("Failed to create directory or to create name for the PHOTO: AlarmId={0}, FullName=[{1}]",
                        alarmNotification.AlarmId, fullName));
            }

            // save and not wait 
            try
            {
                // A failed save is only logged; the photo task below still starts and enqueues the
                // alarm.
                _interprocessCommunicator.SaveAlarm(alarmNotification);
            }
            catch (Exception ex)
            {
                LogException(ex, string.Format("FAILED TO SAVE ALARM: Server={0}, AlarmId={1}, AlarmName={2}, Source={3}, Source={4}",
                    _serverId, alarmNotification.AlarmId, alarmNotification.AlarmName, alarmNotification.SourceName, alarmNotification.AlarmMessage));
            }

            // Fire-and-forget: the method returns before the photo is taken or the alarm is
            // enqueued, and failures show up only in the log.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // try to take a photo, no wait for complete it
                    bool resultOk = SendMessageWithOrWithoutPhotoASAP(alarmNotification, fullName);
                    // notice the success or fail
                    if (resultOk)
                    {
                        LogInfo("Alarm with photo sent ok");
                    }
                    else
                    {
                        LogInfo("Alarm with photo sent with errors");
                    }
                }
                catch (Exception ex)
                {
                    LogException(ex, string.Format("FAILED TO SEND PHOTO ALARM!!! - AlarmId: {0}", alarmNotification.AlarmId));
                }
            });
        }

        /// <summary>
        /// Builds
        /// &lt;folderToSavePhotos&gt;\&lt;accountNumber&gt;\&lt;yyyyMMdd_HHmmss&gt;__AlarmId-&lt;id&gt;.jpg
        /// with literal backslashes. The stamp has one-second resolution, so two alarms with the
        /// same id in the same second get the same name.
        /// </summary>
        protected virtual void GetPhotoFileParameters(AlarmNotification alarmNotification, out string folder, out string fileName, out string fullName, out string fullNameWithoutExtension)
        {
            string accountFolder = _folderToSavePhotos + "\\" + _accountNumber;
            string photoFileName = string.Format("{0}__AlarmId-{1}", DateTime.Now.ToString("yyyyMMdd_HHmmss"), alarmNotification.AlarmId);
            string photoFullName = accountFolder + "\\" + photoFileName;
            folder = accountFolder;
            fileName = photoFileName;
            fullNameWithoutExtension = photoFullName;
            // The .jpg extension matches the JPEG format that TryTakePhoto uses when it writes
            // photo bytes.
            fullName = fullNameWithoutExtension + ".jpg";

            // Runs after every out value is assigned, so if this fails the caller still has a
            // complete name but no folder.
            if (!Directory.Exists(accountFolder))
                Directory.CreateDirectory(accountFolder);
        }

        /// <summary>
        /// Runs two tasks in parallel. One takes the photo and enqueues; the other waits up to
        /// _timeoutToSendAlarm and enqueues without a photo if nothing was sent by then. Returns
        /// whether the photo was taken, once the photo task has ended.
        /// </summary>
        private bool SendMessageWithOrWithoutPhotoASAP(AlarmNotification alarmNotification, string photoFullName)
        {
            // sent is shared by both tasks and changed only inside sentLock, so the check and the
            // enqueue happen as one step.
            bool sent = false;
            object sentLock = new object();
            bool photoTaken = false;
            string messageTemp = "<unassigned>";

            // take photo task begins
            Task tPhotoTask = Task.Factory.StartNew(() =>
            {
                // Settings are read on every alarm. With the retry setting off, only one TakePhoto
                // pass runs. With it on and the default of 5, a photo that never appears costs up
                // to 6 TakePhoto passes with 4 one-second pauses, plus whatever time the sources
                // spend.
                bool tryAgain = AppSettingsFile.FromAssembly<PhotoVideoSenderBase>().TryToTakePhotoAgainIfFirstAttemptFails;
                // 1st try
                photoTaken = TryTakePhoto(alarmNotification, 1, out messageTemp, photoFullName);
                // 2nd try with more attempts
                if (!photoTaken && tryAgain)
                {
                    photoTaken = TryTakePhoto(alarmNotification, MaxAttemptsToTakePhoto, out messageTemp, photoFullName);
                }

                // This is the same as "!sent || photoTaken". If the timeout task already sent the
                // alarm without a photo and a photo arrives later, the alarm is enqueued a second
                // time, now with the photo.
                lock (sentLock)
                {
                    if (!sent || (sent && photoTaken))
                    {
                        // Enqueueing while holding the lock means the timeout task cannot slip in
                        // its own enqueue between this check and the flag.
                        _interprocessCommunicator.EnqueueAlarm(alarmNotification);

                        sent = true;
                        LogInfo("AlarmEvent sent with photo.");
                    }
                }
            });

            Task.Factory.StartNew(() =>
            {
                // sender task begins 
                bool workDoneOnTime = Task.WaitAll(new Task[] { tPhotoTask }, _timeoutToSendAlarm);
                // WaitAll returns false on timeout but does not stop the photo task. sent is read
                // here without the lock, only to build the log text.
                string result = string.Format("SendPhoto(): Sent={0} ExecutedOnTime={1}, TimeOut={2}", sent, workDoneOnTime, _timeoutToSendAlarm);
                if (workDoneOnTime)
                {
                    LogInfo(result);
                }
                else
                {
                    LogError(result);
                }

                // If the photo task already enqueued, sent is true and nothing more happens here;
                // otherwise the alarm goes out without a photo.
                lock (sentLock)
                {
                    if (!sent)
                    {
                        _interprocessCommunicator.EnqueueAlarm(alarmNotification);
                        sent = true;

                        LogInfo("AlarmEvent enqueued without photo.");
                    }
                }
            });

            // Blocks this background task until photo-taking ends, however long past the timeout.
            // A fault in the photo task is rethrown here as an AggregateException and is caught by
            // the caller's task.
            tPhotoTask.Wait();
            // Reports only whether a photo was taken, not whether or when the alarm was enqueued.
            return photoTaken;
        }

        /// <summary>
        /// A photo without a file name is saved as photoFullName, or as PhotoFullName when none is
        /// given.
        /// </summary>
        protected bool TryTakePhoto(AlarmNotification alarmNotification, int attempts, out string message, string photoFullName = null)
        {
            // Any exception becomes a false result, with the exception text in message, after it
            // is logged.
            try
            {
                int tries = 0;
                bool ok = false;
                message = "Trying to take photo";
                byte[] image = null;

                // Worked example: with attempts 5 and every pass failing, there are 5 TakePhoto
                // calls with 4 one-second sleeps between them. With attempts 0 or below, nothing
                // runs, and the result is false with the initial message.
                while (!ok && tries < attempts)
                {
                    ok = TakePhoto(alarmNotification, out image, out message);
                    tries++;
                    if (!ok && tries < attempts)
                    {
                        Thread.Sleep(1000);
                    }
                }

                if (ok)
                {
                    LogInfo(string.Format("Photo added to alarm notification (AlarmId={0})", alarmNotification.AlarmId));
                    // Goes over every photo that GetAllPhotos returns, not just a new one. A
                    // failure on one photo is logged and does not stop the others.
                    foreach (var photo in alarmNotification.GetAllPhotos())
                    {
                        try
                        {
                            if(string.IsNullOrEmpty(photo.FileName))
                            {
                                photo.FileName = photoFullName ?? PhotoFullName;
                            }

                            // Bytes are decoded into a Bitmap and re-encoded as JPEG rather than
                            // written raw, so any format GDI+ can read is stored as JPEG. An
                            // existing file is never overwritten.
                            if (!File.Exists(photo.FileName) && photo.FileBytes != null && photo.FileBytes.Length > 0)
                            {
                                using (MemoryStream m = new MemoryStream())
                                {
                                    m.Write(photo.FileBytes, 0, Convert.ToInt32(photo.FileBytes.Length));
                                    using (Bitmap bmp = new Bitmap(m, false))
                                        bmp.Save(photo.FileName, ImageFormat.Jpeg);
                                }
                            }

                            // A FileLength of 0 means the size and type are still unknown, so both
                            // are read from the file on disk. If the file does not exist,
                            // FileInfo.Length throws into the per-photo catch.
                            if (photo.FileLength == 0)
                            {
                                FileInfo vFileInfo = new FileInfo(photo.FileName);
                                photo.FileLength = vFileInfo.Length;
                                // The extension ".jpg" becomes "jpg" and is matched
                                // case-insensitively against FILE_TYPE names. With no match,
                                // FileType keeps its previous value.
                                if (Enum.TryParse<FILE_TYPE>(vFileInfo.Extension.TrimStart('.'), true, out FILE_TYPE vFileType))
                                {
                                    photo.FileType = vFileType;
                                }
                            }
                        }
                        catch (Exception vEx)
                        {
                            LogException(vEx);
                        }
                    }

                    // Photos are saved once, after every photo's name, size and type has been
                    // filled in; a failed attempt saves nothing.
                    _interprocessCommunicator.SavePhotos(alarmNotification);
                }
                else
                {
                    LogError(string.Format("It failed to add photo to alarm notification (AlarmId={0})", alarmNotification.AlarmId));
                }
                return ok;
            }
            catch (Exception ex)
            {
                LogException(ex, string.Format("Failed TryTakePhoto: alarmId={0}", alarmNotification.AlarmId));
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Tries the sources in order: attached, primary, then related. The first that returns true
        /// wins, and later sources are not called. errorMessage carries the outcome text even on
        /// success.
        /// </summary>
        private bool TakePhoto(AlarmNotification alarmNotification, out byte[] image, out string errorMessage)
        {
            string preMessage = string.Format("Taking photo:{0}\tAlarmId={1}{0}\tSource='{2}'{0}\t", Environment.NewLine, alarmNotification.AlarmId, alarmNotification.SourceName);
            LogInfo(preMessage + "Looking for attached photo.");

            // attempt 1 - photo attached
            bool ok = TakePhotoFrom_1stSource(alarmNotification, out image);
            if (ok)
            {
                errorMessage = preMessage + "There is a photo attached.";
                LogInfo(errorMessage);
                return true;
            }

            LogError(preMessage + "There is no attached photo, looking for source.");
            // attempt 2 - primary source
            ok = TakePhotoFrom_2ndSource(alarmNotification, _attemptsToGetPhoto, _delayToTryAgainToGetPhoto, out image);
            if (ok)
            {
                errorMessage = preMessage + "Photo taken from primary source.";
                LogInfo(errorMessage);
                return true;
            }

            LogError(preMessage + "Primary source has no photo or it isn't a camera, looking for related sources.");
            // attempt 3 - related sources like partition, mappings, video layout grid, etc
            ok = TakePhotoFrom_3rdSource(alarmNotification, _attemptsToGetPhoto, _delayToTryAgainToGetPhoto, out image);
            if (ok)
            {
                errorMessage = preMessage + "Photo taken from related source.";
                LogInfo(errorMessage);
                return true;
            }

            errorMessage = preMessage + "Alarm will not have a photo, all attempts failed";
            LogError(errorMessage);
            return false;
        }

        /// <summary>
        /// The write runs on a pool task, but the method waits for it at once, so the call is
        /// synchronous. It returns PhotoFullName with its length, or with 0 when the write or
        /// FileInfo throws. An existing file is kept, and its length is what gets reported.
        /// </summary>
        private Tuple<string, long> SavePhotoTask(byte[] image)
        {
            long length = 0;
            Task t1 = Task.Factory.StartNew(() =>
            {
                try
                {
                    if (File.Exists(PhotoFullName))
                    {
                        LogInfo(string.Format("Photo '{0}' already exists.", PhotoFullName));
                    }
                    else
                    {
                        File.WriteAllBytes(PhotoFullName, image);
                        LogInfo(string.Format("Photo '{0}' saved successfuly.", PhotoFullName));
                    }

                    FileInfo vFileInfo = new FileInfo(PhotoFullName);
                    length = vFileInfo.Length;
                }
                catch (Exception vEx)
                {
                    LogException(vEx, string.Format("Failed to save photo: {0}", PhotoFullName));
                }
            });

            Task.WaitAll(new Task[] { t1 });

            return new Tuple<string, long>(PhotoFullName, length);
        }
        #region Video about alarm

        /// <summary>
        /// Create the video file and send the alarm again, with the video included. 
        /// In this case, the alarm will be saved twice, one without video and the second with the link to the video file.
        /// </summary>
        public void SendSecondAlarmWithVideoAsync(AlarmNotification alarmNotification, FILE_TYPE videoExportFileType)
        {
            // Out parameters write straight into these locals, so a failure in directory creation
            // leaves all three set; only an earlier failure leaves them empty.
            string fullName = "", videoFolder = "", videoFileName = "";
            // get the file name to write the video on local file system
            try
            {
                // If this throws, the video task below still starts with the names this call got
                // so far, and a failed CreateVideo marks the alarm.
                GetVideoFileParameters(
                    alarmNotification, videoExportFileType,
                    out videoFolder, out videoFileName, out fullName, out string videoFullNameWithoutExtension);
                // Like the photo properties, these hold the latest call's values. The task below
                // uses its own captured locals instead.
                VideoFolder = videoFolder;
                VideoFileName = videoFileName;
                VideoFullNameWithoutExtension = videoFullNameWithoutExtension;
                VideoFullName = fullName;
                VideoExportFileType = videoExportFileType;
            }
            catch (Exception ex)
            {
                LogException(ex,
                    string.Format("Failed to create directory or to create name for the VIDEO: AlarmId={0}, FullName=[{1}]",
                        alarmNotification.AlarmId, fullName));
            }

            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Capturing locals rather than the Video* properties keeps the callback tied
                    // to this call, even if a later call overwrites those properties.
                    Action<AlarmNotification> finishedCallback = a => VideoProcessFinishedCallback(a, fullName, videoExportFileType);
                    // A false return records a failed video right away. On true, when and whether
                    // finishedCallback runs is up to CreateVideo.
                    if (CreateVideo(alarmNotification, videoFolder, videoFileName, fullName, videoExportFileType, finishedCallback))
                    {
                        LogInfo("Process to send alarm with video called successfully.");
                    }
                    else
                    {
                        LogInfo("Call to process to send alarm with video failed.");
                        VideoProcessNotFinished(alarmNotification);
                    }
                }
                catch (Exception ex)
                {
                    LogException(ex, string.Format("FAILED TO SEND VIDEO ALARM!!! - AlarmId={0}", alarmNotification.AlarmId));
                }
            });
        }

        /// <summary>
        /// Takes the video file name and type of the SendSecondAlarmWithVideoAsync call that
        /// asked for this video.
        /// </summary>
        private void VideoProcessFinishedCallback(AlarmNotification alarmNotification, string videoFullName, FILE_TYPE videoExportFileType)
        {
            // FileInfo.Length throws if the file is missing, so the video must exist at
            // videoFullName by the time CreateVideo invokes this callback.
            FileInfo vFileInfo = new FileInfo(videoFullName);
            VideoData vVideoData = new VideoData()
            {
                FileName = videoFullName,
                FileType = videoExportFileType,
                FileLength = vFileInfo.Length,
                VideoProcessEndedOk = true,
            };

            // Added before SaveVideo and EnqueueAlarm, so both see the notification with this
            // video in its list.
            alarmNotification.Videos.Add(vVideoData);
            _interprocessCommunicator.SaveVideo(alarmNotification, vVideoData);
            if (_amsIsEnabled)
            {
                _interprocessCommunicator.EnqueueAlarm(alarmNotification);
            }
        }

        private void VideoProcessNotFinished(AlarmNotification alarmNotification)
        {
            // The NAS setting is joined to the file name without a separator, so the setting must
            // end with one. If the placeholder file is missing, Length throws; the caller's task
            // catches and logs that, and the alarm is then not enqueued.
            FileInfo vFileInfo = new FileInfo(Globals.MySetting("NAS", null) + "videoerror.hbox");
            // No FileName is set, and unlike the finished callback nothing goes through SaveVideo.
            // VideoProcessEndedOk false marks this entry as a failed video.
            VideoData vVideoData = new VideoData()
            {
                FileType = FILE_TYPE.HBOX,
                FileLength = vFileInfo.Length,
                VideoProcessEndedOk = false,
            };

            alarmNotification.Videos.Add(vVideoData);
            if (_amsIsEnabled)
            {
                _interprocessCommunicator.EnqueueAlarm(alarmNotification);
            }
        }

        /// <summary>
        /// Get the information about the video file that should be created.
        /// </summary>
        protected virtual void GetVideoFileParameters(AlarmNotification alarmNotification, FILE_TYPE videoExportFileType, out string folder, out string fileName, out string fullName, out string fullNameWithoutExtension)
        {
            // The stamp has millisecond resolution, unlike the photo stamp's one-second
            // resolution. The extension is the FILE_TYPE member name as written, so FILE_TYPE.HBOX
            // gives ".HBOX".
            string videoFileName = string.Format("{0}__AlarmId-{1}", DateTime.Now.ToString("yyyyMMdd_HHmmss_fff"), alarmNotification.AlarmId); 
            // Path.Combine joins the folder and account, but the file name is appended with a
            // literal backslash, as in the photo path.
            string videoFullName = Path.Combine(_folderToSaveVideos, _accountNumber) + "\\" + videoFileName;
            folder = Path.Combine(_folderToSaveVideos, _accountNumber);
            fileName = videoFileName;
            fullNameWithoutExtension = videoFullName;
            fullName = fullNameWithoutExtension + "." + videoExportFileType.ToString();

            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
        }
        #endregion

        #region Log
        /// <summary>
        /// Log at DEBUG level
        /// </summary>
        protected virtual void LogDebug(string message)
        {
            Utils.Log.Logger.LogDebug(GetType(), message);
        }

        /// <summary>
        /// Log at INFO level
        /// </summary>
        protected virtual void LogInfo(string message)
        {
            Utils.Log.Logger.LogInfo(GetType(), message);
        }

        /// <summary>
        /// Log at ERROR level
        /// </summary>
        /// <param name="message">Error message.</param>
        protected virtual void LogError(string message)
        {
            Utils.Log.Logger.LogError(GetType(), message);
        }

        /// <summary>
        /// Log at ERROR level
        /// </summary>
        /// <param name="ex">Generated exception.</param>
        /// <param name="message">Custom message.</param>
        protected virtual void LogException(Exception ex, string message = null)
        {
            // Worked example: message "Failed" with an IOException whose text is "Disk full" gives
            // "Failed - System.IO.IOException: Disk full". Without a message, the text starts at
            // the type name. The exception object is passed on as well.
            string fullMessage;
            if (string.IsNullOrEmpty(message))
            {
                fullMessage = string.Format("{0}: {1}", ex.GetType(), ex.Message);
            }
            else
            {
                fullMessage = string.Format("{0} - {1}: {2}", message, ex.GetType(), ex.Message);
            }
            Utils.Log.Logger.LogException(GetType(), fullMessage, ex);
        }
        #endregion

        #region Dispose
        /// <summary>
        /// The finalizer calls Dispose(false), so an override of Dispose(bool) has to skip touching
        /// managed objects when disposing is false.
        /// </summary>
        ~PhotoVideoSenderBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppresses finalization, since cleanup has already run through Dispose(true).
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // _disposed makes repeated calls do nothing. This base class releases nothing itself,
            // so subclasses do their cleanup in overrides.
            if (_disposed) return;

            _disposed = true;
        }
        #endregion

        /// <summary>
        /// Set only by Initialize in this class, and left protected so subclasses can use them, for
        /// example in the photo sources or CreateVideo.
        /// </summary>
        protected string _serverId;
        protected string _ip;
        protected int _port;
        protected string _accountNumber;
        private string _folderToSavePhotos;
        private int _attemptsToGetPhoto;
        private TimeSpan _delayToTryAgainToGetPhoto;
        private TimeSpan _timeoutToSendAlarm;

        protected string _folderToSaveVideos;

        /// <summary>
        /// The setters are private, so only this class's send methods change these values;
        /// subclasses can only read them.
        /// </summary>
        protected string PhotoFolder { get; private set; }
        protected string PhotoFileName { get; private set; }
        protected string PhotoFullName { get; private set; }
        protected string PhotoFullNameWithoutExtension { get; private set; }
        protected string VideoFolder { get; private set; }
        protected string VideoFileName { get; private set; }
        protected string VideoFullName { get; private set; }
        protected FILE_TYPE VideoExportFileType { get; private set; }
        protected string VideoFullNameWithoutExtension { get; private set; }

        protected bool _sendVideo;
        protected TimeSpan _preAlarm;
        protected TimeSpan _posAlarm;
        protected TimeSpan _safetyMarginToDownloadVideoFromRecorder;

        protected IInterprocessCommunicator _interprocessCommunicator;
        private bool _amsIsEnabled;

        private bool _disposed = false;

        /// <summary>
        /// Each source returns true when it found a photo. TryTakePhoto files and saves only the
        /// photos reachable through the notification's GetAllPhotos, so a successful source has to
        /// leave its photo there.
        /// </summary>
        public abstract bool TakePhotoFrom_1stSource(AlarmNotification alarmNotification, out byte[] image);
        public abstract bool TakePhotoFrom_2ndSource(AlarmNotification alarmNotification, int attempts, TimeSpan delay, out byte[] image);
        public abstract bool TakePhotoFrom_3rdSource(AlarmNotification alarmNotification, int attempts, TimeSpan delay, out byte[] image);

        /// <summary>
        /// Returns whether the video process started; false records a failed video. When invoked,
        /// finishedCallback records the file at videoFullName as a finished video.
        /// </summary>
        public abstract bool CreateVideo(AlarmNotification alarmNotification, string path, string videoFileName, string videoFullName, FILE_TYPE videoExportFileType, Action<AlarmNotification> finishedCallback);

        public virtual void DumpLog()
        {
        }

        /// <summary>
        /// Sets the attempt count for the second photo round; the base returns the field, which is
        /// 5 unless a subclass changes it.
        /// </summary>
        public virtual int MaxAttemptsToTakePhoto
        {
            get
            {
                return MAX_ATTEMPTS_TO_TAKE_PHOTO;
            }
        }
    }
}
