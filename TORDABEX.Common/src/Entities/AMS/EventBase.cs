/*
 * Abstract base for AMS events. The constructor fills the identity, protocol, account, code, zone,
 * area, message and optional tag. AreaInfo, DateTime, Line and PointID keep their default values
 * until they are assigned through their setters.
 */
using System;
using TORDABEX.Common.Definitions;

namespace TORDABEX.Common.Entities.AMS
{
    public abstract class EventBase
    {
        #region Class Properties

        public abstract string ProtocolStr { get; }
        public uint Id { get; set; }
        public PROTOCOLS Protocol { get; set; }
        public string Account { get; set; }
        public string EventCode { get; set; }
        public string Zone { get; set; }
        public string Area { get; set; }
        public string AreaInfo { get; set; }
        public string Message { get; set; }
        public string Tag { get; set; }
        public DateTime DateTime { get; set; }
        public ushort Line { get; set; }
        public string PointID { get; set; }

        #endregion

        public EventBase(uint id, PROTOCOLS protocol, string account, string code, string zone, string area, string message, string tag = null)
        {
            this.Id = id;
            this.Protocol = protocol;
            this.Account = account;
            this.EventCode = code;
            this.Zone = zone;
            this.Area = area;
            this.Message = message;
            this.Tag = tag;
        }

        public virtual bool IsReady()
        {
            // Only an empty string fails this check. A null Account or EventCode is unequal to
            // string.Empty, so an event holding nulls still counts as ready.
            return (this.Account != string.Empty && this.EventCode != string.Empty);
        }
    }
}
