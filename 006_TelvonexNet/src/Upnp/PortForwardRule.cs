/*
 * Holds one router port mapping, as read from or sent to the router, with the protocol limited to
 * TCP or UDP by its setter.
 */
using System;
using System.Globalization;

namespace Telvonex.Net.Upnp
{
    public class PortForwardRule
    {
        private string newProtocol;
        public string NewProtocol
        {
            get
            {
                return newProtocol;
            }
            set
            {
                // The check is ordinal and case-sensitive, so "tcp" throws; the router reader
                // upper-cases the value before assigning it. The protocol stays null until it is
                // set.
                if (value != "TCP" && value != "UDP")
                {
                    throw new ArgumentException("Value must be either TCP or UDP");
                }

                newProtocol = value;
            }
        }

        public string ClientIp { get; set; }

        public int ExternalPort { get; set; }

        public int InternalPort { get; set; }

        public bool Enabled { get; set; }

        public string Description { get; set; }

        public int LeaseTime { get; set; }

        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture, "PortForwardRule<{0}:{1}>", ClientIp, ExternalPort);
        }
    }
}
