/*
 * Extension method mapping each RegistrationStatusDto value to the RegistrationStatus of the same
 * name.
 */
using System;
using RegistrationStatusDto = WindowsClientApi.Common.SiteRegistration.Dtos.RegistrationStatusDto;

namespace Client.Configuration.ConnectedServices.CloudManagement.Private
{
    internal static class Convert
    {
        public static RegistrationStatus ToRegistrationStatus(this RegistrationStatusDto registrationStatusDto)
        {
            switch (registrationStatusDto)
            {
                case RegistrationStatusDto.None:
                    return RegistrationStatus.None;
                case RegistrationStatusDto.Partial:
                    return RegistrationStatus.Partial;
                case RegistrationStatusDto.Full:
                    return RegistrationStatus.Full;
                default:
                    // Any other value, such as an undefined number cast to the enum, throws
                    // ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException(nameof(registrationStatusDto), registrationStatusDto, null);
            }
        }
    }
}
