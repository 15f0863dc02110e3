using Hardware.Info;
using System;
using System.IO.Ports;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace RenviLix
{
    /// <summary>
    /// Holds public auto-properties with no logic; until assigned, bools are false, strings and the
    /// TextBox null, and UDPPort zero.
    /// </summary>
    public class DType
    {
        public bool Enable { get; set; }
        public string COMPort { get; set; }
        public int UDPPort { get; set; }
        /// <summary>
        /// Inside this class, the name Console means this TextBox property, not System.Console.
        /// </summary>
        public TextBox Console { get; set; }
        public string text { get; set; }
        public bool Tx { get; set; }
        public bool RX { get; set; }

    }
}
