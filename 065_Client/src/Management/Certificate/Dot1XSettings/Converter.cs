/*
 * Maps the UI-side EAP identity type to the matching DTO enum value, one to one, for the three
 * known members. Any other value, such as an undefined cast integer, throws an ArgumentException
 * that names it.
 */
using System;
using WindowsClientApi.DeviceHandling.Certificate;

namespace Client.Management.Certificate.Dot1XSettings
{
    internal static class Converter
    {
        public static IdEapTypeDto ToIdEapTypeDto(EapIdentityType eapIdentityType)
        {
            switch (eapIdentityType)
            {
                case EapIdentityType.FullyQualifiedDomainName:
                    return IdEapTypeDto.FullyQualifiedDomainName;

                case EapIdentityType.MacAddress:
                    return IdEapTypeDto.MacAddress;

                case EapIdentityType.UserDefined:
                    return IdEapTypeDto.UserDefined;

                // Any value outside the three named members ends here rather than being mapped to
                // a default.
                default:
                    throw new ArgumentException("Invalid EAP identity type: " + eapIdentityType);
            }
        }
    }
}
