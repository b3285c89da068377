/*
 * Summarises a system removal: whether the device list could be read, the device counts before
 * removal and removed, and separate flags for the VMS, the communication agent, the folder and the
 * whole system. All seven values are fixed at construction.
 */
using System.Runtime.Serialization;
namespace WindowsClientApi.Services.NorraRia
{
    [DataContract]
    public class SystemRemovedResultDto
    {
        /// <summary>
        /// Values are stored as given, and no relation between the counts or the flags is checked
        /// here.
        /// </summary>
        public SystemRemovedResultDto(bool succeededToGetDevices, int devicesBeforeRemoval, int devicesRemoved, bool vmsRemoved, bool communicationAgentRemoved, bool folderRemoved, bool systemRemoved)
        {
            SucceededToGetDevices = succeededToGetDevices;
            DevicesBeforeRemoval = devicesBeforeRemoval;
            DevicesRemoved = devicesRemoved;
            VmsRemoved = vmsRemoved;
            CommunicationAgentRemoved = communicationAgentRemoved;
            FolderRemoved = folderRemoved;
            SystemRemoved = systemRemoved;
        }

        [DataMember]
        public bool SucceededToGetDevices { get; private set; }

        [DataMember]
        public int DevicesBeforeRemoval { get; private set; }

        [DataMember]
        public int DevicesRemoved { get; private set; }

        [DataMember]
        public bool VmsRemoved { get; private set; }

        [DataMember]
        public bool CommunicationAgentRemoved { get; private set; }

        [DataMember]
        public bool FolderRemoved { get; private set; }

        [DataMember]
        public bool SystemRemoved { get; private set; }
    }
}
