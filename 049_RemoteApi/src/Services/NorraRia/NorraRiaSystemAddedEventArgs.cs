/*
 * Event data naming the VmsUri of a system that was added; the URI is fixed at construction.
 */
using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.NorraRia
{
    [DataContract]
    public class NorraRiaSystemAddedEventArgs : ServerEventArgs
    {
        public NorraRiaSystemAddedEventArgs(Uri vmsUri)
        {
            VmsUri = vmsUri;
        }

        [DataMember]
        public Uri VmsUri { get; private set; }
    }
}
