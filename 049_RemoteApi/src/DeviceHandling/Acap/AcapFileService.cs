namespace WindowsClientApi.DeviceHandling.Acap
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    using WindowsClientApi.Common;

    /// <summary>
    /// Device Architecture
    /// </summary>
    public enum DeviceArchitectureDto
    {
        /// <summary>
        /// The device provided invalid, old or no SystemInfo data at session creation.
        /// </summary>
        Unknown,

        /// <summary>
        /// The device reported its architecture as MIPS.
        /// </summary>
        Mips,

        /// <summary>
        /// The device reported its architecture as CRIS.
        /// </summary>
        Cris,

        /// <summary>
        /// The device reported its architecture as ARMv6.
        /// </summary>
        ArmV6,

        /// <summary>
        /// The device reported its architecture as ARMv7.
        /// </summary>
        ArmV7,

        /// <summary>
        /// The device reported its architecture as ARMv7HF.
        /// </summary>
        ArmV7HF,
        Aarch64,
        Armv6,
        Armv7hf,
        Armv7l,
        None,
        Others,
    }

    /// <summary>
    /// The target architecture for a device software file.
    /// </summary>
    public enum AcapArchitectureDto
    {
        /// <summary>
        /// Can be used on any architecture.
        /// </summary>
        Any,

        /// <summary>
        /// Designed for MIPS.
        /// </summary>
        Mips,

        /// <summary>
        /// Designed for CRIS.
        /// </summary>
        Cris,

        /// <summary>
        /// Designed for ARMv6
        /// </summary>
        ArmV6,

        /// <summary>
        /// Designed for ARMv7
        /// </summary>
        ArmV7,

        /// <summary>
        /// Designed for ARMv7HF
        /// </summary>
        ArmV7HF,
        Aarch64,
        Armv6,
        Armv7hf,
        Armv7l,
        None,
        Others,
    }

    /// <summary>
    /// Acap type
    /// </summary>
    public enum AcapTypeDto
    {
        /// <summary>
        /// Video Motion Detection 4
        /// </summary>
        VideoMotionDetection4,

        /// <summary>
        /// Video Motion Detection 2
        /// </summary>
        VideoMotionDetection2,

        /// <summary>
        /// Metadata
        /// </summary>
        Metadata,

        /// <summary>
        /// Local file
        /// </summary>
        LocalFile,
        MetadataStreamingApplication,
        OtherApplication,
        Vmd2Application,
        Vmd4Application,
    }

    /// <summary>
    /// Service contract that handles acap device software files.
    /// </summary>
    [ServiceContract]
    [Acm]
    public interface IAcapFileFacade
    {
        /// <summary>
        /// The API used to request the latest version of a device software package for the specified architecture.
        /// </summary>
        /// <param name="deviceIds">A collection of all devices that shall be updated</param>
        /// <param name="acapTypeDto">The device software package to use.</param>
        /// <param name="ct"><see cref="CancellationToken"/></param>
        Task<IDictionary<int, System.Version>> GetLatestAcapFileVersionAsync(IReadOnlyList<IdDto> deviceIds, AcapTypeDto acapTypeDto, CancellationToken ct);
    }
}
