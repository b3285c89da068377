/*
 * Event data wrapping the SystemRemovedResultDto for a removal. The attributes are written with
 * full namespaces, so no using directive for System.Runtime.Serialization is needed.
 */
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.NorraRia
{
    [System.Runtime.Serialization.DataContract]
    public class NorraRiaSystemRemovedEventArgs : ServerEventArgs
    {
        public NorraRiaSystemRemovedEventArgs(SystemRemovedResultDto systemRemovedResult)
        {
            SystemRemovedResult = systemRemovedResult;
        }

        [System.Runtime.Serialization.DataMember]
        public SystemRemovedResultDto SystemRemovedResult { get; private set; }
    }
}
