/*
 * A server event payload that carries the VmsUri passed to its constructor; the private setter
 * limits writes to construction and deserialization.
 */
using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.NorraRia
{
    [DataContract]
    public class NorraRiaSystemOnboardedEventArgs : ServerEventArgs
    {
        public NorraRiaSystemOnboardedEventArgs(Uri vmsUri)
        {
            VmsUri = vmsUri;
        }

        [DataMember]
        public Uri VmsUri { get; private set; }
    }
}
