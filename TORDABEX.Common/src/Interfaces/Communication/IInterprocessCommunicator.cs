/*
 * Declares two notification queues, one for alarms and one for events. Each queue has an Enqueue
 * method and a TryDequeue method whose bool says whether an item came out, and the IsEmpty
 * properties report both queues. WaitForAlarms takes a timeout, and the Save methods store an
 * alarm, its photos or its video.
 */
using System;
using System.Collections.Generic;

using TORDABEX.Common.Entities.Notifications;
using TORDABEX.Common.Entities.PhotoVideo;

namespace TORDABEX.Common.Interfaces.Communication
{
	public interface IInterprocessCommunicator
	{
		bool AlarmsQueueIsEmpty { get; }

		bool EventsQueueIsEmpty { get; }

		List<GatewayNotification> GetAllNotifications();

		void SaveAlarm(AlarmNotification alarmNotification);

		void EnqueueAlarm(AlarmNotification alarmNotification);

		bool TryDequeueAlarm(out AlarmNotification notif);

		void WaitForAlarms(TimeSpan timeSpan);

		bool TryDequeueEvent(out EventNotification notif);

        void EnqueueEvent(EventNotification eventNotification);

        void SavePhotos(AlarmNotification alarmNotification);

        void SaveVideo(AlarmNotification alarmNotification, VideoData videoData);
	}
}
