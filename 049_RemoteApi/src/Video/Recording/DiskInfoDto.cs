/*
 * Reports the state of one disk: its total and free capacity as strings, whether it exists and can
 * be accessed, and whether its total and free space fall below a minimum. All values are fixed at
 * construction.
 */
namespace WindowsClientApi.Video.Recording
{
    using WindowsClientApi.Common;
    using System.Runtime.Serialization;

    [DataContract]
    public class DiskInfoDto : Dto
    {
        [DataMember]
        public string TotalCapacity { get; private set; }

        [DataMember]
        public string FreeCapacity { get; private set; }

        [DataMember]
        public bool IsMinimumFreeBelow { get; private set; }

        [DataMember]
        public bool IsMinimumTotalBelow { get; private set; }

        [DataMember]
        public bool DiskExists { get; private set; }

        [DataMember]
        public bool HasDiskAccess { get; private set; }

        /// <summary>
        /// The parameter order differs from the property order: total comes before diskExists, and
        /// isMinimumTotalBelow comes before isMinimumFreeBelow. Callers must match these bools by
        /// position, because swapping two of them still compiles.
        /// </summary>
        public DiskInfoDto(string totalCapacity, bool diskExists, string freeCapacity, bool hasDiskAccess, bool isMinimumTotalBelow, bool isMinimumFreeBelow)
        {
            TotalCapacity = totalCapacity;
            DiskExists = diskExists;
            FreeCapacity = freeCapacity;
            HasDiskAccess = hasDiskAccess;
            IsMinimumTotalBelow = isMinimumTotalBelow;
            IsMinimumFreeBelow = isMinimumFreeBelow;
        }
    }
}
