/*
 * Wraps a system offboarding result in server event arguments so the outcome travels as a
 * serializable event.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.TelvonexConnect
{
    [DataContract]
    public class TelvonexConnectSystemOffboardedEventArgs : ServerEventArgs
    {
        public TelvonexConnectSystemOffboardedEventArgs(SystemOffboardingResultDto systemOffboardingResult)
        {
            SystemOffboardingResult = systemOffboardingResult;
        }

        /// <summary>
        /// Set only by the constructor, which stores the given result as passed.
        /// </summary>
        [DataMember]
        public SystemOffboardingResultDto SystemOffboardingResult { get; private set; }
    }
}
