using System;
using WindowsClientApi.Common.SiteRegistration.Dtos;

namespace Client.Configuration.ConnectedServices.ConnectedServicesManagement.Private
{
  internal static class Convert
  {
    /// <summary>
    /// Maps the registration DTO to the view status. Unregistered and Temporary count as Offboarded
    /// and Permanent as Onboarded. Any other value throws.
    /// </summary>
    public static RegistrationStatus ToRegistrationStatus(this RegistrationStatusDto registrationStatusDto)
    {
      switch (registrationStatusDto)
      {
        case RegistrationStatusDto.Unregistered:
        case RegistrationStatusDto.Temporary:
          return RegistrationStatus.Offboarded;
        case RegistrationStatusDto.Permanent:
          return RegistrationStatus.Onboarded;
        default:
          throw new ArgumentOutOfRangeException(nameof(registrationStatusDto), registrationStatusDto, null);
      }
    }
  }
}
