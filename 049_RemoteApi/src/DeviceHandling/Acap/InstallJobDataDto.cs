namespace WindowsClientApi.DeviceHandling.Acap
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// Data Transfer Object describing an Acap data handle (File handle).
    /// </summary>
    [DataContract]
    public class AcapFileHandleDto
    {
        /// <summary>
        /// Initialize <see cref="AcapFileHandleDto" /> instance.
        /// </summary>
        /// <param name="architecture">The target architecture.</param>
        /// <param name="handle">The file handle.</param>
        public AcapFileHandleDto(AcapArchitectureDto architecture, Guid handle)
        {
            // Any marks a file that can be used on every architecture, so matching it to a device
            // needs no exact DeviceArchitectureDto match.
            Architecture = architecture;
            // This class is a DataContract, since InstallJobDataDto serializes a list of it.
            Handle = handle;
        }

        /// <summary>
        /// The target architecture of the device software
        /// </summary>
        [DataMember]
        public AcapArchitectureDto Architecture { get; private set; }

        /// <summary>
        /// Handle to device software data.
        /// </summary>
        [DataMember]
        public Guid Handle { get; private set; }
    }

    /// <summary>
    /// Data Transfer Object describing a device software file.
    /// </summary>
    [DataContract]
    public class InstallJobDataDto : Dto
    {
        /// <summary>
        /// Initialize <see cref="InstallJobDataDto" /> instance.
        /// </summary>
        /// <param name="applicationFileHandles">A collection of device software file handles.</param>
        /// <param name="licenseKeyFileHandles">A collection of license key file handles.</param>
        /// <param name="acapType">The device software type.</param>
        /// <param name="minimumEmbeddedDevelopmentVersion">The *.acap files minimum firmware version</param>
        public InstallJobDataDto(IList<AcapFileHandleDto> applicationFileHandles, IList<LicenseKeyFileHandleDto> licenseKeyFileHandles, AcapTypeDto acapType, System.Version minimumEmbeddedDevelopmentVersion)
        {
            // Each list is kept by reference, not copied.
            ApplicationFileHandles = applicationFileHandles;
            // Each license key handle names the one device it belongs to, through
            // LicenseKeyFileHandleDto.DeviceId.
            LicenseKeyFileHandles = licenseKeyFileHandles;
            AcapType = acapType;
            // The version is stored as given and may be null.
            MinimumEmbeddedDevelopmentVersion = minimumEmbeddedDevelopmentVersion;
        }

        /// <summary>
        /// A collection of device software file handles.
        /// </summary>
        [DataMember]
        public IList<AcapFileHandleDto> ApplicationFileHandles { get; private set; }

        /// <summary>
        /// A collection of license key file handles.
        /// </summary>
        [DataMember]
        public IList<LicenseKeyFileHandleDto> LicenseKeyFileHandles { get; private set; }

        /// <summary>
        /// The device software package type.
        /// </summary>
        [DataMember]
        public AcapTypeDto AcapType { get; private set; }

        /// <summary>
        /// The minimum supported firmware version for the *.acap file.
        /// </summary>
        [DataMember]
        public Version MinimumEmbeddedDevelopmentVersion { get; private set; }
    }
}
