/*
 * Maps between the client's ACAP enums and the DTO enums exchanged with the server, and gives
 * display names for the wizard. Each mapping goes case by case between matching names. An unmapped
 * value raises an assertion failure, except in ToAcapApplicationNiceName, which returns an empty
 * string.
 */
using Telvonex.Core.Contracts;
using Client.Management.Acap.Private.UI.SelectApplication;
using CA.Core.Acap;
using WindowsClientApi.DeviceHandling.Acap;

namespace Client.Management.Acap.Private
{
    internal static class Converter
    {
        /// <summary>
        /// Used when building AcapFileHandleDto, so every architecture a retrieved file can carry,
        /// None included, needs a case here.
        /// </summary>
        public static AcapArchitectureDto ToApplicationArchitectureDto(this AcapArchitecture architecture)
        {
            switch (architecture)
            {
                case AcapArchitecture.None: return AcapArchitectureDto.None;
                case AcapArchitecture.Armv7l: return AcapArchitectureDto.Armv7l;
                case AcapArchitecture.Armv7hf: return AcapArchitectureDto.Armv7hf;
                case AcapArchitecture.Aarch64: return AcapArchitectureDto.Aarch64;
                case AcapArchitecture.Others: return AcapArchitectureDto.Others;
                case AcapArchitecture.Mips: return AcapArchitectureDto.Mips;
                case AcapArchitecture.Armv6: return AcapArchitectureDto.Armv6;
                default:
                    throw Asserter.FailException("Unknown enum type {0}", architecture);
            }
        }

        /// <summary>
        /// Produces the type sent in InstallJobDataDto; an AcapType without a case here makes the
        /// install task throw.
        /// </summary>
        public static AcapTypeDto ToApplicationTypeDto(this AcapType acapType)
        {
            switch (acapType)
            {
                case AcapType.OtherApplication: return AcapTypeDto.OtherApplication;
                case AcapType.MetadataStreamingApplication: return AcapTypeDto.MetadataStreamingApplication;
                case AcapType.Vmd2Application: return AcapTypeDto.Vmd2Application;
                case AcapType.Vmd4Application: return AcapTypeDto.Vmd4Application;
                default:
                    throw Asserter.FailException("Unknown enum type {0}", acapType);
            }
        }

        /// <summary>
        /// OtherApplication has no case and gets an empty string, as does any unlisted value; its
        /// name comes from the wizard instead.
        /// </summary>
        public static string ToAcapApplicationNiceName(this AcapType acapType)
        {
            switch (acapType)
            {
                case AcapType.MetadataStreamingApplication: return SelectApplicationControlViewModel.MetadataDisplayName;
                case AcapType.Vmd2Application: return SelectApplicationControlViewModel.Vmd2DisplayName;
                case AcapType.Vmd4Application: return SelectApplicationControlViewModel.Vmd4DisplayName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Applied to each distinct device architecture in AcapInstallation, e.g. Aarch64 maps to
        /// Aarch64 and None to None, and the result selects the matching application file info.
        /// </summary>
        public static AcapArchitecture GetApplicationArchitectureToDownload(DeviceArchitectureDto deviceArchitecture)
        {
            switch (deviceArchitecture)
            {
                case DeviceArchitectureDto.Armv7hf: return AcapArchitecture.Armv7hf;
                case DeviceArchitectureDto.Aarch64: return AcapArchitecture.Aarch64;
                case DeviceArchitectureDto.Mips: return AcapArchitecture.Mips;
                case DeviceArchitectureDto.Armv6: return AcapArchitecture.Armv6;
                case DeviceArchitectureDto.Armv7l: return AcapArchitecture.Armv7l;
                case DeviceArchitectureDto.Others: return AcapArchitecture.Others;
                case DeviceArchitectureDto.None: return AcapArchitecture.None;
                default: throw Asserter.FailException("Unexpected enum type {0}", deviceArchitecture);
            }
        }
    }
}
