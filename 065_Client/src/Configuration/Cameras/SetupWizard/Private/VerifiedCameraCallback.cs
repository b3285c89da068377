/*
 * Callback that receives a list of verified camera DTOs together with a user name and password.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using System.Collections.Generic;
    using WindowsClientApi.DeviceHandling.DeviceDiscovery;

    public delegate void VerifiedCameraCallback(
        IList<VerifiedCameraDto> verifiedCameraDtos,
        string userName,
        string password);
}
