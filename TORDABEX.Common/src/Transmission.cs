/*
 * Holds a payload as ASCII bytes together with its address, port and timestamps. Every instance is
 * added to the static Cached list and raises the static NewTransmission event from its
 * constructor, so subscribers see it before the caller sets Port, IP or the dates.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TORDABEX.Common
{
    public class Transmission
    {
        public static event EventHandler NewTransmission;
        public static List<Transmission> Cached = new List<Transmission>();

        public int Port;
        public string IP;
        public Byte[] Bytes;

        public DateTime RequestDate;
        public DateTime ReceptionDate;

        /// <summary>
        /// With the default empty string, Bytes stays null and Data returns an empty string; ASCII
        /// encoding turns non-ASCII characters into '?'.
        /// </summary>
        public Transmission(String data="")
        {
            if (data != "")
                this.Bytes = System.Text.Encoding.ASCII.GetBytes(data);
            Transmission.Cached.Add(this);
            Transmission.NewTransmission?.Invoke(this,new EventArgs());
        }

        public String Data
        {
            get
            {
                if (Bytes == null)
                    return "";
                else return System.Text.Encoding.ASCII.GetString(this.Bytes);
            }
        }
    }
}
