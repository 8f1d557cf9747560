/*
 * Event data that carries a batch of RawData notifications.
 */
using TORDABEX.Common.Entities.DataLogic;
using System;
using System.Collections.Generic;

namespace TORDABEX.Services
{
    public class ClientNotifiedEventArgs : EventArgs
    {
        internal readonly List<RawData> notifications;
        public ClientNotifiedEventArgs(List<RawData> notifications)
        {
            // Copies the list, so later changes to the caller's list don't reach handlers; a null
            // argument throws.
            this.notifications = new List<RawData>(notifications);
        }
        /// <summary>
        /// Returns the internal list itself, so a handler's changes are seen by other handlers.
        /// </summary>
        public List<RawData> Notifications
        {
            get { return notifications; }
        }
    }
}
