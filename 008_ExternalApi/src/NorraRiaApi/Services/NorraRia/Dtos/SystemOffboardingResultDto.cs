/*
 * Holds the outcome of offboarding a whole system: success flags for the system, the Vms and the
 * communication agent, plus how many devices were offboarded out of how many were targeted. All
 * values are set once in the constructor and are read-only afterwards, and ToString turns them
 * into a multi-line text summary.
 */
using System.Globalization;

namespace ExternalApi.NorraRiaApi.Services.NorraRia.Dtos
{
    public class SystemOffboardingResultDto
    {
        public SystemOffboardingResultDto(bool succeededToGetDevices, int devicesToBeOffboarded, int devicesOffboarded, bool vms, bool communicationAgent, bool systemOffboarded)
        {
            SucceededToGetDevices = succeededToGetDevices;
            DevicesToBeOffboarded = devicesToBeOffboarded;
            DevicesOffboarded = devicesOffboarded;
            Vms = vms;
            CommunicationAgent = communicationAgent;
            SystemOffboarded = systemOffboarded;
        }

        public bool SucceededToGetDevices { get; }
        /// <summary>
        /// The constructor does not check this against DevicesOffboarded, so the offboarded count
        /// can exceed it.
        /// </summary>
        public int DevicesToBeOffboarded { get; }
        public int DevicesOffboarded { get; }
        public bool Vms { get; }
        public bool CommunicationAgent { get; }
        public bool SystemOffboarded { get; }

        public override string ToString()
        {
            // The placeholder order differs from the constructor order, so the system flag prints
            // first and the counts print last. The invariant culture keeps the text the same
            // whatever the current culture is. For example, 3 devices offboarded out of 5 gives
            // the last line "Devices offboarded: 3 of 5".
            return string.Format(CultureInfo.InvariantCulture, "Whole system offboarded: {0}\n" +
                "Vms offboarded: {1}\n" +
                "Communication Agent offboarded: {2}\n" +
                "Succeeded to get devices: {3}\n" +
                "Devices offboarded: {4} of {5}",
                SystemOffboarded, Vms, CommunicationAgent, SucceededToGetDevices, DevicesOffboarded, DevicesToBeOffboarded);
        }
    }
}
