/*
 * Keeps a client-side cache of rule DTOs for the most recently used server and converts them into
 * RuleModel objects for callers. The get, update, enabled-state and remove calls record their
 * server in selectedServerId. They then replace the cache with what the facade returns, or merge
 * it in by rule id. GetAllRulesAsync can answer from the cache when it is not empty. Rule pushes,
 * subscribed in the constructor, are merged only when they come from the selected server, and
 * RulesUpdated is then raised from the UI thread. Merges build a copy under cachedRuleDtosLock and
 * swap the reference in, so an existing list object is never modified in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Common;
using Client.Common.Telemetering;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Configuration.Rules.RuleHandling;

/// <summary>
/// Service to handle server rules.
/// </summary>
[SingleInstance]
public class RuleService : IRuleService
{
    private readonly IRuleFacade ruleFacade;
    private readonly IProgressService progressService;
    private readonly IDispatcherService dispatcherService;
    /// <summary>
    /// Always replaced by a new list, never changed in place, so a list handed out earlier stays a
    /// stable snapshot.
    /// </summary>
    private IList<RuleDto> cachedRuleDtos;
    /// <summary>
    /// Set by every call that loads or changes rules. OnRulesUpdated uses it to decide whether a
    /// pushed update belongs to the cache.
    /// </summary>
    private ServerId selectedServerId;
    /// <summary>
    /// Guards the read-copy-swap merges in SetRulesEnabledStateAsync and OnRulesUpdated against
    /// each other.
    /// </summary>
    private readonly object cachedRuleDtosLock = new object();

    public RuleService(
        IRuleFacade ruleFacade,
        IProgressService progressService,
        IEventMessenger eventMessenger,
        IDispatcherService dispatcherService)
    {
        this.ruleFacade = ruleFacade;
        this.progressService = progressService;
        this.dispatcherService = dispatcherService;
        this.cachedRuleDtos = new List<RuleDto>();
        eventMessenger.Subscribe<RulesUpdatedEventArgs>(this.OnRulesUpdated);
    }

    /// <inheritdoc />
    public event EventHandler<RuleModelsUpdatedEventArgs> RulesUpdated;

    /// <inheritdoc/>
    public async Task<IEnumerable<RuleModel>> GetAllRulesAsync(ServerId serverId, CancellationToken ct, bool useCachedRules = false)
    {
        Log.Debug("Starting GetAllRulesAsync, useCachedRules={0}", useCachedRules);
        this.selectedServerId = serverId;
        // The server is queried unless the cache may be used and holds at least one rule. For
        // example, useCachedRules=true with an empty cache still fetches.
        if (!useCachedRules || !this.cachedRuleDtos.Any())
        {
            var rules = await this.ruleFacade.GetRulesAsync(serverId, ct);
            this.cachedRuleDtos = rules.ToList();
        }

        Log.Debug("GetAllRulesAsync successful, useCachedRules={0}", useCachedRules);
        return await DtoModelConverter.ConvertToRuleModelListAndRefreshAsync(this.cachedRuleDtos.ToReadOnly(), this.cachedRuleDtos.ToReadOnly());
    }

    /// <summary>
    /// Returns the current list reference; later changes swap in a new list instead of altering
    /// this one.
    /// </summary>
    public IEnumerable<RuleDto> GetCachedRuleDtos()
    {
        return this.cachedRuleDtos;
    }

    /// <inheritdoc/>
    public async Task<(RuleUpdateResultCodeDto ResultCode, IReadOnlyList<RuleModel> UpdatedRules)> UpdateRulesAsync(IReadOnlyList<RuleModel> rules, ServerId serverId, CancellationToken ct)
    {
        Parameter.RequiresNotNull(rules);
        this.selectedServerId = serverId;

        var ruleDtos = DtoModelConverter.ConvertToRuleDtoList(rules).ToList();
        try
        {
            // On success the whole cache is replaced by the server's returned list, so it mirrors
            // the server's state after the update.
            var (updateResult, updatedRules) = await this.ruleFacade.UpdateAndGetRulesAsync(serverId, ruleDtos, ct);
            this.cachedRuleDtos = updatedRules.ToList();
            var updatedModels = await DtoModelConverter.ConvertToRuleModelListAndRefreshAsync(updatedRules, updatedRules);
            return (updateResult, updatedModels.ToList());
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Warn("Could not update rules: {0}", e.Message);
        }

        return (RuleUpdateResultCodeDto.Failure, null);
    }

    /// <inheritdoc/>
    public async Task<(RuleUpdateResultCodeDto ResultCode, IReadOnlyList<RuleModel> UpdatedRules)> SetRulesEnabledStateAsync(IReadOnlyList<RuleModel> rules, ServerId serverId, CancellationToken ct)
    {
        Parameter.RequiresNotNull(rules);
        this.selectedServerId = serverId;
        var ruleDtos = DtoModelConverter.ConvertToRuleDtoList(rules).ToList();

        try
        {
            var (updateResult, updatedRules) = await this.ruleFacade.SetRuleEnabledStateAsync(serverId, ruleDtos, ct);
            IReadOnlyList<RuleDto> updatedRuleDtos = updatedRules;

            // A null list from the facade passes its result code through with null models and
            // leaves the cache untouched.
            if (updatedRuleDtos == null)
            {
                return (updateResult, null);
            }

            // Cached entries whose Id appears in the update are removed, and then all updated
            // entries are appended. For example, a cache of [A,B,C] updated with [B'] becomes
            // [A,C,B'], so changed rules move to the end.
            lock (this.cachedRuleDtosLock)
            {
                var cacheListCopy = this.cachedRuleDtos.ToList();
                foreach (var ruleToRemove in cacheListCopy.Where(cached => updatedRuleDtos.Select(updated => updated.Id).Contains(cached.Id)).ToList())
                {
                    cacheListCopy.Remove(ruleToRemove);
                }

                foreach (var ruleToAdd in updatedRuleDtos)
                {
                    cacheListCopy.Add(ruleToAdd);
                }

                this.cachedRuleDtos = cacheListCopy;
            }

            // Only the updated rules are converted, with the whole merged cache passed alongside
            // them.
            var updatedModels = await DtoModelConverter.ConvertToRuleModelListAndRefreshAsync(updatedRuleDtos, this.cachedRuleDtos.ToList());
            return (updateResult, updatedModels.ToList());
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Warn("Could not update rules: {0}", e.Message);
        }

        return (RuleUpdateResultCodeDto.Failure, null);
    }

    /// <inheritdoc/>
    public async Task<IEnumerable<RuleModel>> RemoveRulesAsync(IEnumerable<RuleModel> rules, ServerId serverId, CancellationToken ct)
    {
        this.selectedServerId = serverId;
        // Rules without an Id are skipped. The returned list replaces the cache, and unlike the
        // update methods, exceptions are not caught here.
        var rulesIdToDelete = rules.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        var updatedRules = await this.ruleFacade.RemoveRulesAsync(serverId, rulesIdToDelete, ct);
        this.cachedRuleDtos = updatedRules.ToList();
        return await DtoModelConverter.ConvertToRuleModelListAndRefreshAsync(updatedRules.ToList(), updatedRules.ToList());
    }

    /// <inheritdoc/>
    public async Task UpdateCameraRecordingSettingsRulesAsync(IEnumerable<RuleModel> rules, IReadOnlyList<CameraIdDto> cameraIdDtos, CancellationToken ct)
    {
        // Neither the cache nor selectedServerId is touched by this call.
        var ruleDtos = DtoModelConverter.ConvertToRuleDtoList(rules).ToList();
        await this.ruleFacade.UpdateRecordingSettingsRulesAsync(ruleDtos, cameraIdDtos, ct);
    }

    /// <inheritdoc/>
    public Task<HttpNotificationResponseDto> TestHttpNotificationAsync(HttpNotificationActionDto notificationDto, Window owner, ServerId serverId)
    {
        Parameter.RequiresNotNull(owner);
        // The request runs inside a progress dialog owned by owner. The delegate fills in the
        // dialog texts, attaches the failure message to Exception and uses the cancellation token
        // supplied by the progress service.
        return this.progressService.ShowProgressWithTelemetryAsync(
            owner,
            (model, ct) =>
            {
                model.Title = Resources.TestHttpNotification_Title;
                model.Message = Resources.TestHttpNotification_TestingHttpNotification;
                model.AddErrorMessage<Exception>(Resources.TestHttpNotification_Failed);
                return this.ruleFacade.TestHttpNotificationAsync(serverId, notificationDto, ct);
            },
            UserInteractionTelemetryResources.TestingHttpNotification);
    }

    /// <inheritdoc />
    public RuleModel GetPredefinedRuleOrDefault(CameraRecordingSettingsDto cameraRecordingSettingsDto, RecordingMethodType recordingMethodType)
    {
        // A null DTO or a camera that is not configurable both yield null.
        if (cameraRecordingSettingsDto is not { IsCameraConfigurable: true })
        {
            return null;
        }

        // Recording methods not listed here, and methods whose DTO property is null, give no
        // predefined rule.
        RuleDto ruleDto = recordingMethodType switch
        {
            RecordingMethodType.Motion => cameraRecordingSettingsDto.MotionDetection,
            RecordingMethodType.Continuous => cameraRecordingSettingsDto.Continuous,
            RecordingMethodType.Manual => cameraRecordingSettingsDto.Manual,
            RecordingMethodType.ObjectDetection => cameraRecordingSettingsDto.ObjectDetection,
            _ => null,
        };

        if (ruleDto is null)
        {
            return null;
        }

        return DtoModelConverter.ConvertToRuleModel(ruleDto);
    }

    private void OnRulesUpdated(RulesUpdatedEventArgs rulesUpdatedEventArgs)
    {
        // Pushes from any server other than the one last used by this service are ignored.
        if ((Guid)this.selectedServerId != rulesUpdatedEventArgs.ServerId)
        {
            return;
        }

        lock (this.cachedRuleDtosLock)
        {
            var cacheListCopy = this.cachedRuleDtos.ToList();
            // Each pushed rule replaces the cached rule with the same Id or is appended. If a push
            // holds the same Id twice, the later entry removes the earlier one, so the last one
            // wins.
            foreach (var updatedRule in rulesUpdatedEventArgs.Rules)
            {
                var cachedRule = cacheListCopy.FirstOrDefault(r => r.Id == updatedRule.Id);
                if (cachedRule != null)
                {
                    cacheListCopy.Remove(cachedRule);
                }

                cacheListCopy.Add(updatedRule);
            }

            this.cachedRuleDtos = cacheListCopy;
        }

        // The event is raised from the UI thread, and faults of the async notification go to
        // CrashOnFaulted instead of being awaited here.
        this.dispatcherService.DispatchOnUIThread(() =>
        {
            this.NotifyUpdatedRulesAsync(rulesUpdatedEventArgs.Rules).CrashOnFaulted();
        });
    }

    private async Task NotifyUpdatedRulesAsync(IReadOnlyList<RuleDto> rules)
    {
        // The cache is read at conversion time, so merges that happened after the push was queued
        // are already included.
        var updatedModels = await DtoModelConverter.ConvertToRuleModelListAndRefreshAsync(rules, this.cachedRuleDtos.ToList());
        this.RulesUpdated?.Invoke(this, new RuleModelsUpdatedEventArgs(updatedModels.AsReadOnly()));
    }
}
