/*
 * Two-state registration flag, Offboarded being the zero default, otherwise Onboarded.
 */
namespace Client.Configuration.ConnectedServices.ConnectedServicesManagement.Private
{
    public enum RegistrationStatus
    {
        Offboarded,
        Onboarded
    }
}
