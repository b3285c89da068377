/*
 * Outcome of removing a system, with one flag for each step taken and device counts before and
 * after removal; ToString formats them as text lines.
 */
using Telvonex.Core.Contracts;

using System.Globalization;

namespace ExternalApi.TelvonexConnectApi.Services.TelvonexConnect.Dtos
{
    public class SystemRemovedResultDto
    {
        public SystemRemovedResultDto(
            bool succeededToGetDevices,
            int devicesBeforeRemoval,
            int devicesRemoved,
            bool vmsRemoved,
            bool communicationAgentRemoved,
            bool folderRemoved,
            bool systemRemoved)
        {
            SucceededToGetDevices = succeededToGetDevices;
            DevicesBeforeRemoval = devicesBeforeRemoval;
            DevicesRemoved = devicesRemoved;
            VmsRemoved = vmsRemoved;
            CommunicationAgentRemoved = communicationAgentRemoved;
            FolderRemoved = folderRemoved;
            SystemRemoved = systemRemoved;
        }

        public bool SucceededToGetDevices { get; }
        public int DevicesBeforeRemoval { get; }
        public int DevicesRemoved { get; }
        public bool VmsRemoved { get; }
        public bool CommunicationAgentRemoved { get; }
        public bool FolderRemoved { get; }
        public bool SystemRemoved { get; }

        /// <summary>
        /// Lines are separated by \n and printed in an order different from the properties,
        /// booleans as True or False; 3 removed of 5 gives "Devices removed: 3 of 5".
        /// </summary>
        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "Whole system removed: {0}\nVms removed: {1}\nCommunication Agent removed: {2}\nSucceeded to get devices: {3}\nDevices removed: {4} of {5}", SystemRemoved, VmsRemoved, CommunicationAgentRemoved, SucceededToGetDevices, DevicesRemoved, DevicesBeforeRemoval);
    }
}
