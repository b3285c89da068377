/*
 * Per-server rule management contract. It reads rules, optionally from cache, updates rules or
 * their enabled state, removes rules, updates camera recording settings rules, tests HTTP
 * notifications and finds a predefined rule. RulesUpdated reports updated rule models.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Rules.RuleHandling.Data;
using JetBrains.Annotations;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Configuration.Rules.RuleHandling
{
    public interface IRuleService
    {
        event EventHandler<RuleModelsUpdatedEventArgs> RulesUpdated;

        /// <summary>
        /// useCachedRules defaults to false; callers pass true to ask for cached rules.
        /// </summary>
        Task<IEnumerable<RuleModel>> GetAllRulesAsync(ServerId serverId, CancellationToken ct, bool useCachedRules = false);

        IEnumerable<RuleDto> GetCachedRuleDtos();

        /// <summary>
        /// Returns a result code together with the updated rules, as a named tuple.
        /// </summary>
        Task<(RuleUpdateResultCodeDto ResultCode, IReadOnlyList<RuleModel> UpdatedRules)> UpdateRulesAsync(
            IReadOnlyList<RuleModel> rules,
            ServerId serverId, CancellationToken ct);

        /// <summary>
        /// Same result shape as UpdateRulesAsync: a result code plus the updated rules.
        /// </summary>
        Task<(RuleUpdateResultCodeDto ResultCode, IReadOnlyList<RuleModel> UpdatedRules)> SetRulesEnabledStateAsync(
            IReadOnlyList<RuleModel> rules,
            ServerId serverId, CancellationToken ct);

        /// <summary>
        /// Removes rules
        /// </summary>
        /// <returns>A list of rules that failed to be removed.</returns>
        Task<IEnumerable<RuleModel>> RemoveRulesAsync(IEnumerable<RuleModel> rules, ServerId serverId, CancellationToken ct);

        /// <summary>
        /// Takes no ServerId; cameras are identified by CameraIdDto values instead.
        /// </summary>
        Task UpdateCameraRecordingSettingsRulesAsync(IEnumerable<RuleModel> rules, IReadOnlyList<CameraIdDto> cameraIdDtos, CancellationToken ct);

        /// <summary>
        /// Needs a WPF Window as its owner and, unlike the other async methods, takes no
        /// cancellation token.
        /// </summary>
        Task<HttpNotificationResponseDto> TestHttpNotificationAsync(HttpNotificationActionDto notificationDto, System.Windows.Window owner, ServerId serverId);

        /// <summary>
        /// Per the JetBrains annotations, both the settings argument and the result may be null.
        /// </summary>
        [CanBeNull]
        RuleModel GetPredefinedRuleOrDefault([CanBeNull] CameraRecordingSettingsDto cameraRecordingSettingsDto, RecordingMethodType recordingMethodType);
    }
}
