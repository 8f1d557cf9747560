using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Recorder;
using TORDABEX.Common.Definitions;
using TORDABEX.Common.Entities.Notifications;
using TORDABEX.Common.Entities.PhotoVideo;
using TORDABEX.Common.Interfaces.Communication;
using TORDABEX.Common.VideoAndPhoto;
using Xunit;

namespace TORDABEX.Tests
{
    /// <summary>
    /// The host's side of the interprocess channel: it records what the sender hands it.
    /// </summary>
    internal class RecordingCommunicator : IInterprocessCommunicator
    {
        public readonly ConcurrentQueue<string> Calls = new ConcurrentQueue<string>();
        public readonly ConcurrentQueue<AlarmNotification> Enqueued = new ConcurrentQueue<AlarmNotification>();
        public bool AlarmsQueueIsEmpty => Enqueued.IsEmpty;
        public bool EventsQueueIsEmpty => true;
        public List<GatewayNotification> GetAllNotifications() => Enqueued.Cast<GatewayNotification>().ToList();
        public void SaveAlarm(AlarmNotification alarmNotification) => Calls.Enqueue("SaveAlarm");
        public void EnqueueAlarm(AlarmNotification alarmNotification) { Calls.Enqueue("EnqueueAlarm"); Enqueued.Enqueue(alarmNotification); }
        public bool TryDequeueAlarm(out AlarmNotification notif) => Enqueued.TryDequeue(out notif);
        public void WaitForAlarms(TimeSpan timeSpan) { }
        public bool TryDequeueEvent(out EventNotification notif) { notif = null; return false; }
        public void EnqueueEvent(EventNotification eventNotification) { }
        public void SavePhotos(AlarmNotification alarmNotification) => Calls.Enqueue("SavePhotos");
        public void SaveVideo(AlarmNotification alarmNotification, VideoData videoData) => Calls.Enqueue("SaveVideo " + videoData.FileLength);
    }

    public class AlarmSenderTests : IDisposable
    {
        private readonly string _recorded = TestSupport.NewFolder();
        private readonly string _evidence = TestSupport.NewFolder();
        private readonly int _port = TestSupport.FreePort();
        private readonly RecorderServer _recorder;
        private readonly RecordingCommunicator _host = new RecordingCommunicator();
        private readonly BasicAlarmSender _sender = new BasicAlarmSender();

        public AlarmSenderTests()
        {
            _recorder = new RecorderServer(_port, _recorded);
            _sender.Initialize("127.0.0.1:1", "127.0.0.1", _port, "A1", _evidence, 2, 10, true, _evidence,
                TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(1), TimeSpan.Zero, _host, TimeSpan.FromSeconds(10), true);
        }

        public void Dispose()
        {
            _recorder.Dispose();
            _sender.Dispose();
        }

        private static byte[] Jpeg(Color color)
        {
            using (var bitmap = new Bitmap(4, 4))
            using (var stream = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(color);
                bitmap.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }

        private static AlarmNotification Alarm(string source)
        {
            return new AlarmNotification { AlarmId = Guid.NewGuid(), SourceName = source, SourceSystemTimeStamp = DateTime.Now.AddSeconds(-2) };
        }

        [Fact]
        public void AnAlarmGetsItsPhotoAndThenItsClipFromTheRecorder()
        {
            byte[] picture = Jpeg(Color.Red);
            File.WriteAllBytes(Path.Combine(_recorded, "Hall.jpg"), picture);
            File.WriteAllBytes(Path.Combine(_recorded, "Hall.mp4"), new byte[] { 1, 2, 3, 4, 5 });
            AlarmNotification alarm = Alarm("Hall");

            var log = new ConcurrentQueue<string>();
            TORDABEX.Utils.Log.Logger.LogInMilestone(true, (error, where, text) => log.Enqueue(text));
            try
            {
                _sender.SendFirstAlarmWithPhotoAsync(alarm);
                Assert.True(TestSupport.WaitFor(() => log.Any(l => l.EndsWith("Alarm with photo sent ok") || l.EndsWith("Alarm with photo sent with errors"))));
                Assert.Contains(log, l => l.EndsWith("Alarm with photo sent ok"));
            }
            finally
            {
                TORDABEX.Utils.Log.Logger.LogInMilestone(false, null);
            }
            Assert.True(TestSupport.WaitFor(() => _host.Enqueued.Count == 1));
            Assert.Equal(picture, alarm.GetFirstPhoto().FileBytes);
            Assert.True(File.Exists(alarm.GetFirstPhoto().FileName));
            Assert.Equal(FILE_TYPE.JPG, alarm.GetFirstPhoto().FileType);

            _sender.SendSecondAlarmWithVideoAsync(alarm, FILE_TYPE.MP4);
            Assert.True(TestSupport.WaitFor(() => _host.Enqueued.Count == 2));
            VideoData video = alarm.Videos.Single();
            Assert.True(video.VideoProcessEndedOk);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, File.ReadAllBytes(video.FileName));
            Assert.Equal(new[] { "SaveAlarm", "SavePhotos", "EnqueueAlarm", "SaveVideo 5", "EnqueueAlarm" }, _host.Calls);
        }

        [Fact]
        public void TwoAlarmsAtOnceKeepTheirOwnPhotoAndClipFiles()
        {
            File.WriteAllBytes(Path.Combine(_recorded, "Hall.jpg"), Jpeg(Color.Red));
            File.WriteAllBytes(Path.Combine(_recorded, "Hall.mp4"), new byte[] { 1, 2, 3 });
            AlarmNotification first = Alarm("Hall"), second = Alarm("Hall");

            _sender.SendFirstAlarmWithPhotoAsync(first);
            _sender.SendFirstAlarmWithPhotoAsync(second);
            Assert.True(TestSupport.WaitFor(() => _host.Enqueued.Count == 2));
            _sender.SendSecondAlarmWithVideoAsync(first, FILE_TYPE.MP4);
            _sender.SendSecondAlarmWithVideoAsync(second, FILE_TYPE.MP4);
            Assert.True(TestSupport.WaitFor(() => _host.Enqueued.Count == 4));

            foreach (AlarmNotification alarm in new[] { first, second })
            {
                Assert.Contains(alarm.AlarmId.ToString(), alarm.GetFirstPhoto().FileName);
                Assert.Contains(alarm.AlarmId.ToString(), alarm.Videos.Single().FileName);
            }
        }

        [Fact]
        public void ARelatedSourceGivesThePhotoWhenThePrimaryHasNone()
        {
            byte[] related = Jpeg(Color.Blue);
            File.WriteAllBytes(Path.Combine(_recorded, "Door.Cam2.jpg"), related);
            AlarmNotification alarm = Alarm("Door");

            _sender.SendFirstAlarmWithPhotoAsync(alarm);

            Assert.True(TestSupport.WaitFor(() => _host.Enqueued.Count == 1));
            Assert.Equal(related, alarm.GetFirstPhoto().FileBytes);
        }

        [Fact]
        public void AnAttachedPhotoIsKeptAndAnAlarmWithoutAnyPhotoIsStillSent()
        {
            byte[] attached = Jpeg(Color.Green);
            AlarmNotification withPhoto = Alarm("Nowhere");
            withPhoto.AddPhoto(DateTime.Now, new PhotoData { FileBytes = attached });
            _sender.SendFirstAlarmWithPhotoAsync(withPhoto);
            Assert.True(TestSupport.WaitFor(() => _host.Enqueued.Count == 1));
            Assert.Equal(attached, withPhoto.GetFirstPhoto().FileBytes);

            AlarmNotification without = Alarm("Nowhere");
            _sender.SendFirstAlarmWithPhotoAsync(without);
            Assert.True(TestSupport.WaitFor(() => _host.Enqueued.Count == 2));
            Assert.False(without.HasPhoto);

            _sender.SendFirstAlarmWithoutPhoto(Alarm("Nowhere"));
            Assert.Equal(3, _host.Enqueued.Count);
        }

        [Fact]
        public void AMissingClipMarksTheAlarmWithTheErrorVideo()
        {
            string nas = TestSupport.NewFolder() + Path.DirectorySeparatorChar;
            File.WriteAllBytes(nas + "videoerror.hbox", new byte[7]);
            AlarmNotification alarm = Alarm("Hall");
            using (new Setting("NAS", nas))
            {
                _sender.SendSecondAlarmWithVideoAsync(alarm, FILE_TYPE.MP4);
                Assert.True(TestSupport.WaitFor(() => _host.Enqueued.Count == 1));
            }

            VideoData video = alarm.Videos.Single();
            Assert.False(video.VideoProcessEndedOk);
            Assert.Equal(FILE_TYPE.HBOX, video.FileType);
            Assert.Equal(7, video.FileLength);
        }
    }
}
