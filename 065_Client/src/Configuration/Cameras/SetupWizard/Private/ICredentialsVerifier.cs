/*
 * Checks a user name and password, both possibly null, against a discovered camera view model and
 * asynchronously returns a list of VerifiedCameraDto.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using JetBrains.Annotations;
    using WindowsClientApi.DeviceHandling.DeviceDiscovery;

    public interface ICredentialsVerifier
    {
        Task<IList<VerifiedCameraDto>> VerifyAndUpdateCredentialsAsync(
            IDiscoveredCameraViewModel cameraViewModel,
            [CanBeNull]string userName,
            [CanBeNull]string password);
    }
}
