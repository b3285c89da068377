/*
 * Reports the outcome of offboarding a system as a data contract whose values are fixed at
 * construction: whether the device list was fetched, how many devices were meant to be and
 * actually were offboarded, and flags for the VMs, the communication agent and the system itself.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.TelvonexConnect
{
    [DataContract]
    public class SystemOffboardingResultDto
    {
        /// <summary>
        /// Arguments map in order onto the get-only properties; for example, passing 5 and then 3
        /// records that 3 of 5 planned devices were offboarded.
        /// </summary>
        public SystemOffboardingResultDto(bool succeededToGetDevices, int devicesToBeOffboarded, int devicesOffboarded,
            bool vms, bool communicationAgent, bool systemOffboarded)
        {
            SucceededToGetDevices = succeededToGetDevices;
            DevicesToBeOffboarded = devicesToBeOffboarded;
            DevicesOffboarded = devicesOffboarded;
            Vms = vms;
            CommunicationAgent = communicationAgent;
            SystemOffboarded = systemOffboarded;
        }

        [DataMember]
        public bool SucceededToGetDevices { get; }

        [DataMember]
        public int DevicesToBeOffboarded { get; }

        [DataMember]
        public int DevicesOffboarded { get; }

        [DataMember]
        public bool Vms { get; }

        [DataMember]
        public bool CommunicationAgent { get; }

        [DataMember]
        public bool SystemOffboarded { get; }
    }
}
