/*
 * Holds the connection and behaviour settings for one AMS server, written to XML as elements and
 * marked with ReadOnly and Visible attributes that say whether a settings editor may show or
 * change each value. The constructor fills in defaults. Server is get-only, so XmlSerializer does
 * not write it; it is rebuilt from IpAddress and Port each time it is read.
 */
using TORDABEX.Common.Configuration.Attributes;
using TORDABEX.Common.Definitions;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TORDABEX.Common.Configuration
{
    [ComplexConfigurationType]
    public class AMSConfiguration
    {
        /// <summary>
        /// Id is the only setting marked read-only and not visible; every other XmlElement setting
        /// is editable and visible.
        /// </summary>
        [XmlElement]
        [ReadOnly(true)]
        [Visible(false)]
        public int Id { get; set; }
        
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
		public AMSTypes ServerType { get; set; }
		
		[XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
		public string IpAddress { get; set; }
        
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
		public int Port { get; set; }
		
		public string Server
        {
            get
            {
				return $"{IpAddress}:{Port}";
            }
        }

        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
		public string Username { get; set; }
        
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
		public string Password { get; set; }
        
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
		public AuthenticationType Authentication { get; set; }
        
        [XmlElement]
        [ReadOnly(false)]
        [Visible(true)]
		public PROTOCOLS Protocol { get; set; }

		[XmlElement]
		[ReadOnly(false)]
		[Visible(true)]
		public bool AddTag_Tag { get; set; }

		[XmlElement]
		[ReadOnly(false)]
		[Visible(true)]
		public bool AddTag_Area { get; set; }

		[XmlElement]
		[ReadOnly(false)]
		[Visible(true)]
		public bool SendHeartbeat { get; set; }

		[XmlElement]
		[ReadOnly(false)]
		[Visible(true)]
		public string HeartbeatAccount { get; set; }

		[XmlElement]
		[ReadOnly(false)]
		[Visible(true)]
		public int KeepAliveSec { get; set; }

		[XmlElement]
		[ReadOnly(false)]
		[Visible(true)]
		public bool SharedXML { get; set; }

		[XmlElement]
		[ReadOnly(false)]
		[Visible(true)]
		public string Line { get; set; }

		/// <summary>
		/// ServerType is assigned before the branch below because that branch picks the connection
		/// defaults from it.
		/// </summary>
		public AMSConfiguration()
        {
			Protocol = PROTOCOLS.TORDABEX;

			AddTag_Tag = false;
			AddTag_Area = false;
			SendHeartbeat = true;
			HeartbeatAccount = "9999";
			KeepAliveSec = 900;
			SharedXML = true;
			Line = "7";
			ServerType = AMSTypes.Milestone;

			if (ServerType == AMSTypes.Manitou)
            {
                IpAddress = "127.0.0.1";
                Port = 6112;
            }
            else if(ServerType == AMSTypes.Milestone)
            {
                IpAddress = "127.0.0.1";
                Port = 80;
                Username = "tordabex";
                Password = "<password>";
                Authentication = AuthenticationType.Basic;
            }
        }
    }
}
