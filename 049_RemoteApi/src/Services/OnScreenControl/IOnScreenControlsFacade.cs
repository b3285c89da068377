using WindowsClientApi.Common.ServerManagement;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace WindowsClientApi.Services.OnScreenControl
{
    /// <summary>
    /// No member carries OperationContract; GetOnScreenControls is also synchronous, unlike its
    /// sibling.
    /// </summary>
    [ServiceContract]
    public interface IOnScreenControlsFacade
    {
        /// <summary>
        /// locale selects the language of the returned control texts.
        /// </summary>
        FeatureGroupDto GetOnScreenControls(ServerIdDto serverId, int deviceId, string locale);

        Task<OnScreenControlResponseDto> TriggerOnScreenControlAsync(ServerIdDto serverId, int deviceId, FeatureDto triggeredFeature, CancellationToken ct);

        // The on-screen control menus of the camera views: the controls of a device, by its id.
        Task<FeatureGroupDto> GetOnScreenControlsAsync(WindowsClientApi.Common.IdDto deviceId, string locale);

        Task<OnScreenControlResponseDto> TriggerOnScreenControlAsync(WindowsClientApi.Common.IdDto deviceId, FeatureDto triggeredFeature, CancellationToken ct);

        // Refreshes the toggle states of the device's controls.
        Task UpdateFeatureStatesAsync(WindowsClientApi.Common.IdDto deviceId, CancellationToken ct);
    }
}
