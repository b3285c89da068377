/*
 * Translates core ACAP architecture and application-type enums into the WindowsClientApi DTO
 * enums, mapping each listed member to the DTO member of the same name; both static methods throw
 * on values they do not list instead of returning a default.
 */
using CA.Core.Acap;
using WindowsClientApi.DeviceHandling.Acap;
using ApplicationArchitectureDto = WindowsClientApi.DeviceHandling.Acap.ApplicationArchitectureDto;
using ApplicationTypeDto = WindowsClientApi.DeviceHandling.Acap.ApplicationTypeDto;

namespace Client.Management.Acap.Private
{
    internal class DtoConverter
    {
        /// <summary>
        /// Returns the architecture DTO whose member name matches the input, for example Aarch64
        /// becomes ApplicationArchitectureDto.Aarch64; matching goes by name, so the two enums'
        /// numeric values need not agree.
        /// </summary>
        public static ApplicationArchitectureDto ToApplicationArchitectureDto(ApplicationArchitecture architecture)
        {
            switch (architecture)
            {
                case ApplicationArchitecture.Cris:
                    return ApplicationArchitectureDto.Cris;
                
                case ApplicationArchitecture.Armv7Hf:
                    return ApplicationArchitectureDto.Armv7Hf;
                
                case ApplicationArchitecture.Mipsel:
                    return ApplicationArchitectureDto.Mipsel;
                
                case ApplicationArchitecture.Aarch64:
                    return ApplicationArchitectureDto.Aarch64;
                
                case ApplicationArchitecture.Armv7Sf:
                    return ApplicationArchitectureDto.Armv7Sf;
                
                case ApplicationArchitecture.Noarch:
                    return ApplicationArchitectureDto.Noarch;
                
                // Any architecture not listed above, such as an integer cast outside the defined
                // members, reaches here and throws the exception built by Asserter.FailException,
                // with the value in its message.
                default:
                    throw Telvonex.Core.Contracts.Asserter.FailException("Unknown enum type {0}", architecture);
            }
        }

        /// <summary>
        /// Maps the four listed application types to their same-named DTO members in the same way.
        /// </summary>
        public static ApplicationTypeDto ToApplicationTypeDto(ApplicationType applicationType)
        {
            switch (applicationType)
            {
                case ApplicationType.HttpSOAP:
                    return ApplicationTypeDto.HttpSOAP;
                
                case ApplicationType.Plain:
                    return ApplicationTypeDto.Plain;
                
                case ApplicationType.Http:
                    return ApplicationTypeDto.Http;
                
                case ApplicationType.Flash:
                    return ApplicationTypeDto.Flash;
                
                default:
                    throw Telvonex.Core.Contracts.Asserter.FailException("Unknown enum type {0}", applicationType);
            }
        }
    }
}
