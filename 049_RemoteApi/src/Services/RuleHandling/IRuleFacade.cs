using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.RuleHandling.Actions;
using WindowsClientApi.Services.RuleHandling.Events;
using WindowsClientApi.Video.Recording;

namespace WindowsClientApi.Services.RuleHandling
{
    /// <summary>
    /// Rule and recording settings for one server; update and remove calls return the resulting
    /// lists.
    /// </summary>
    [ServiceContract]
    public interface IRuleFacade
    {
        Task<IList<CameraRecordingSettingsDto>> GetAllCameraRecordingSettingsAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// The recording settings of the given cameras.
        /// </summary>
        Task<IList<CameraRecordingSettingsDto>> GetCameraRecordingSettingsAsync(IEnumerable<IdDto> cameraIds, CancellationToken ct);
        Task<IList<RuleDto>> GetRulesAsync(ServerIdDto serverId, CancellationToken ct);
        /// <summary>
        /// Returns the rules as stored after the update.
        /// </summary>
        Task<IList<RuleDto>> UpdateRulesAsync(ServerIdDto serverId, IEnumerable<RuleDto> rules, CancellationToken ct);
        Task<IList<CameraRecordingSettingsDto>> UpdateCameraRecordingSettingsRulesAsync(ServerIdDto serverId, IList<RuleDto> rules, CancellationToken ct);
        /// <summary>
        /// Rules are removed by id; the remaining rules are returned.
        /// </summary>
        Task<IList<RuleDto>> RemoveRulesAsync(ServerIdDto serverId, IEnumerable<int> ruleIds, CancellationToken ct);
        Task<IList<EventDescriptionDto>> GetEventDescriptionsAsync(ServerIdDto serverId, MinimalDeviceDto minimalDevice);
        Task<IList<EventDescriptionDto>> GetEventDescriptionsAsync(ServerIdDto serverId, MinimalDeviceDto minimalDevice, CancellationToken ct);
        /// <summary>
        /// The device's events of the topic that pass the filter are pushed through remotePartialResult until the call
        /// is cancelled.
        /// </summary>
        Task SubscribeToDeviceEventAsync(ServerIdDto serverId, MinimalDeviceDto deviceDto, TopicDescriptionDto topicDescription, IList<ContentFilterDto> filter, IRemoteResults<DeviceEventActivityDto> remotePartialResult, CancellationToken ct);
        /// <summary>
        /// Matching metadata events are pushed through remotePartialResult until the call is
        /// cancelled.
        /// </summary>
        Task SubscribeToMetadataTopicAsync(ServerIdDto serverId, MinimalDeviceDto deviceDto, EventDescriptionDto eventDescriptionDto, IList<ContentFilterDto> filter, IRemoteResults<MetadataEventDto> remotePartialResult, CancellationToken ct);
        /// <summary>
        /// Sends a test notification and returns the response without saving the action.
        /// </summary>
        Task<HttpNotificationResponseDto> TestHttpNotificationAsync(ServerIdDto serverId, HttpNotificationActionDto notificationDto, CancellationToken ct);

        /// <summary>
        /// Adds or updates the rules; returns the result code and the server's rules after the update (null when the
        /// update failed).
        /// </summary>
        Task<(RuleUpdateResultCodeDto ResultCode, IReadOnlyList<RuleDto> Rules)> UpdateAndGetRulesAsync(ServerIdDto serverId, IList<RuleDto> rules, CancellationToken ct);

        /// <summary>
        /// Turns the rules on or off as their IsEnabled says; returns the result code and the changed rules.
        /// </summary>
        Task<(RuleUpdateResultCodeDto ResultCode, IReadOnlyList<RuleDto> Rules)> SetRuleEnabledStateAsync(ServerIdDto serverId, IList<RuleDto> rules, CancellationToken ct);

        /// <summary>
        /// Stores the recording settings rules of the cameras.
        /// </summary>
        Task UpdateRecordingSettingsRulesAsync(IList<RuleDto> rules, IReadOnlyList<WindowsClientApi.Video.Cameras.CameraIdDto> cameraIds, CancellationToken ct);
    }
}
