/*
 * Drives the device-event trigger editor: it lists devices whose capabilities allow device-event
 * triggers, fetches the chosen device's event descriptions from the rule facade, builds a content
 * filter for the chosen event and, once that filter is valid, streams live activity into a
 * high/low or pulse graph. InitializeInternalAsync fills Trigger and Devices. Selecting a device
 * cancels any live subscription and any in-flight description load before fetching new
 * descriptions, and PopulateEvents reselects the trigger's saved event. Each
 * OnContentFilterChanged call restarts a one-shot debounce timer, created in OnLoaded and disposed
 * in OnUnloaded, whose callback opens the subscription. TryGetAndValidateAsync writes the
 * selections back into Trigger.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Servers;

using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using Client.Common;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.PropertyGridControl;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Events;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Properties;
using CA.Core.Remoting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Events;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.DeviceEvent;

internal class DeviceEventTriggerViewModel : StandardSelectableTriggerViewModelBase
{
    /// <summary>
    /// Callback that cancels the live subscription, resets the graphs and schedules a new
    /// subscription, then asks WPF to requery commands, since filter validity feeds OnValidate.
    /// </summary>
    public Action OnContentFilterChanged { get; }

    /// <summary>
    /// Debounce delay: each UpdateActivityGraph call restarts the timer, so two filter changes 300
    /// ms apart open one subscription 750 ms after the second, 1050 ms after the first.
    /// </summary>
    private static readonly TimeSpan SubscriptionDelay = TimeSpan.FromMilliseconds(750);
    private readonly IDispatcherService dispatcherService;
    private readonly IRuleFacade ruleFacade;
    private readonly IDeviceCache deviceCache;
    /// <summary>
    /// Non-null only while a description load is running, so a newer device selection can cancel
    /// it.
    /// </summary>
    private CancellationTokenSource getEventDescriptionsCts;
    /// <summary>
    /// Set together with subscriptionTask in StartEventSubscription and cleared together in
    /// UnsubscribeToEvents; ActivityEventReceived drops results while this is null or cancelled.
    /// </summary>
    private CancellationTokenSource runningSubscriptionCts;
    private Task subscriptionTask;
    /// <summary>
    /// Receiver handed to the subscription that routes each activity value to
    /// ActivityEventReceived; replaced on every event selection and nulled while descriptions load.
    /// </summary>
    private IRemotePartialResult<DeviceEventActivityDto> partialResults;
    /// <summary>
    /// Created in OnLoaded with no due time, so it stays idle until UpdateActivityGraph calls
    /// Change.
    /// </summary>
    private Timer delaySubscriptionTimer;
    /// <summary>
    /// Starts as a filter built without an event and is replaced by UpdateContentFilter on every
    /// event selection.
    /// </summary>
    private EventContentFilter currentContentFilter = new(null);

    public IConcurrentObservableCollection<DeviceViewModel> Devices { get; } = new ConcurrentObservableCollection<DeviceViewModel>();
    public IConcurrentObservableCollection<EventDescriptionViewModel> Events { get; } = new ConcurrentObservableCollection<EventDescriptionViewModel>();
    public DeviceEventTriggerModel Trigger { get => Get<DeviceEventTriggerModel>(); set => Set(value); }

    public DeviceViewModel SelectedDevice
    {
        get => Get<DeviceViewModel>();
        set
        {
            Set(value);
            // Clears the graph of the previous device before its descriptions are replaced.
            ResetGraphs();
            try
            {
                // The load runs unawaited; the catch only logs non-fatal exceptions thrown
                // synchronously by this call.
                UpdateEventDescriptionsAsync(value).CrashOnFaulted();
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Error($"Error when updating event descriptions: {ex}");
            }
        }
    }

    public EventDescriptionViewModel SelectedEvent
    {
        get => Get<EventDescriptionViewModel>();
        set
        {
            Set(value);
            // Makes WPF re-evaluate command CanExecute, because OnValidate depends on the selected
            // event.
            dispatcherService.BeginDispatchOnUIThread(CommandManager.InvalidateRequerySuggested);

            if (Trigger == null)
            {
                return;
            }

            Log.Info("Selected event changed to {0}", value == null ? "null" : value.EventName);
            // A fresh receiver for the next subscription opened for this event.
            partialResults = new RemotePartialResult<DeviceEventActivityDto>(ActivityEventReceived);
            var eventInTrigger = Trigger.NiceName;
            // The trigger's saved filter values are reused only for the event whose name matches
            // the trigger's NiceName; any other event starts with a filter built from the event
            // alone.
            if (value != null && value.EventName == eventInTrigger)
            {
                UpdateContentFilter(value, true);
            }
            else
            {
                UpdateContentFilter(value, false);
            }
        }
    }

    public string StatusText
    {
        get => Get<string>();
        set => Set(value);
    }

    public bool IsStatusTextVisible
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsHighLowActivityControlVisible
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsPulseActivityControlVisible
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsLoadingEvents
    {
        get => Get<bool>();
        set => Set(value);
    }

    public TimeSpan Hysteresis
    {
        // Proxies the trigger's hysteresis; reads zero and ignores writes while no trigger exists.
        get => Trigger?.Hysteresis ?? TimeSpan.Zero;
        set
        {
            if (Trigger == null)
            {
                return;
            }
            Trigger.Hysteresis = value;
            OnPropertyChanged(nameof(Hysteresis));
        }
    }

    public IList<PropertyGridRow> CommonPropertyGridRows { get => Get<IList<PropertyGridRow>>(); set => Set(value); }
    public IList<PropertyGridRow> AdvancedPropertyGridRows { get => Get<IList<PropertyGridRow>>(); set => Set(value); }

    public DeviceEventTriggerViewModel(
        IDispatcherService dispatcherService,
        IRuleFacade ruleFacade,
        IDeviceCache deviceCache) : base(
        Resources.AddTriggerDialog_DeviceEvent,
        Resources.AddTriggerDialog_DeviceEvent,
        Resources.AddTriggerDialog_DeviceEventTriggerDescription,
        TriggerType.DeviceEvent,
        "device_event",
        UserInteractionTelemetryResources.DeviceEvent,
        "create-device-event-triggers")
    {
        this.dispatcherService = dispatcherService;
        this.ruleFacade = ruleFacade;
        this.deviceCache = deviceCache;

        OnContentFilterChanged = () =>
        {
            Log.Info("Content filter changed");
            // Cancels the current subscription and, if the filter is valid, schedules a new one
            // after SubscriptionDelay.
            UpdateActivityGraph(SelectedEvent);
            dispatcherService.BeginDispatchOnUIThread(CommandManager.InvalidateRequerySuggested);
        };
    }

    public override void OnLoaded()
    {
        base.OnLoaded();
        // Fresh receiver so results from before the view was loaded are not reused.
        partialResults = new RemotePartialResult<DeviceEventActivityDto>(ActivityEventReceived);

        DisplayIdleState();

        delaySubscriptionTimer = new Timer(OnDelayedSubscriptionTimerExpired);

        // When editing, the saved device is preselected; if it is not in Devices, FirstOrDefault
        // yields null and the fallback below applies.
        if (Trigger?.Device != null)
        {
            //Select the correct device for edit, so we don't have to wait to have events populated before selecting.
            if (Trigger.Device.Id.HasValue && Devices.Any())
                SelectedDevice = Devices.FirstOrDefault(device => device.DeviceId == Trigger.Device.Id.Value);
        }

        // With no saved device, or one missing from Devices, the first device is chosen and
        // hysteresis is reset to zero.
        if (SelectedDevice == null && Devices.Any())
        {
            SelectedDevice = Devices.First();
            Hysteresis = new TimeSpan(0, 0, 0);
        }
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();
        // Cancels the live subscription before the timer is disposed.
        UnsubscribeToEvents();
        delaySubscriptionTimer.Dispose();
    }

    public override async Task<(bool IsValid, TriggerModel Trigger)> TryGetAndValidateAsync(
        AggregatedRuleModel parentRule,
        IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities,
        IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
    {
        // Copies the current selections and filter into Trigger before validating; both
        // SelectedDevice and SelectedEvent are dereferenced here, so both must be set.
        Trigger.Device = new MinimalDeviceDto(SelectedDevice.DeviceId, SelectedDevice.Name);
        Trigger.TopicFilter = SelectedEvent.TopicFilter;
        Trigger.NiceName = SelectedEvent.EventName;
        Trigger.TopicDescription = SelectedEvent.TopicDescription;
        Trigger.Filter = currentContentFilter.GetContentFilter().ToList();

        // Runs synchronously; the result is wrapped in an already completed task.
        return await Task.FromResult((Validate(), (TriggerModel)Trigger));
    }

    protected override Task InitializeInternalAsync(AggregatedRuleModel parentRule, TriggerModel modelToEdit,
        IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities,
        IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
    {
        // A new trigger is built for this server when modelToEdit is not a device-event trigger.
        Trigger = modelToEdit as DeviceEventTriggerModel
                  ?? new DeviceEventTriggerModel(ServerId, null, null, null, TimeSpan.Zero, null, null, null, null);

        Devices.Clear();
        Devices.AddRange(CreateDeviceViewModels(deviceCapabilities));

        //We call this without awaiting which will trigger async update of our event descriptions with GetEventDescriptionsAsync in the background.
        UpdateEventDescriptionsAsync(SelectedDevice).CrashOnFaulted();
        return Task.CompletedTask;
    }

    protected override bool OnValidate()
    {
        // Requires a device, an event and a content filter that reports itself valid.
        return SelectedDevice != null && SelectedEvent != null && currentContentFilter.IsValidContentFilter();
    }

    private IEnumerable<DeviceViewModel> CreateDeviceViewModels(IEnumerable<DeviceTriggerCapabilitiesDto> capabilities)
    {
        var result = new List<DeviceViewModel>();
        // Only devices whose capability allows device-event triggers and that exist in the device
        // cache are listed; others are skipped without notice.
        foreach (var capability in capabilities.Where(capability => capability.CanTriggerOnDeviceEvents))
        {
            var device = deviceCache.Devices.FirstOrDefault(d => d.DeviceId.Id == capability.DeviceId.Id);
            if (device != null)
            {
                // The cached device's CameraNames value becomes the list entry's name.
                result.Add(new DeviceViewModel(device.CameraNames, capability.DeviceId.Id));
            }
        }
        return result;
    }

    private async Task UpdateEventDescriptionsAsync(DeviceViewModel device)
    {
        // The running subscription belongs to the previous selection, so it is cancelled here.
        UnsubscribeToEvents();
        // Clearing this after SelectedEvent is reset matters, because setting SelectedEvent
        // replaces partialResults whenever a trigger exists.
        SelectedEvent = null; //Selected event no longer valid.
        partialResults = null; //Avoid capturing event while loading.
        Events.Clear();

        Log.Info("Selected device changed to {0}", device != null ? device.Name : "null");

        // A load still running for an earlier selection is cancelled so its results cannot
        // overwrite the new device's events.
        if (getEventDescriptionsCts != null)
        {
            Log.Debug("Cancel ongoing GetEventDescription.");
            await getEventDescriptionsCts.CancelAsync();
            getEventDescriptionsCts.Dispose();
            getEventDescriptionsCts = null;
        }

        // With no device or an empty server id, Events stays empty and nothing is selected.
        if (device == null || ServerId == ServerId.Empty)
        {
            return;
        }

        using var cts = new CancellationTokenSource();
        try
        {
            getEventDescriptionsCts = cts;
            var ct = cts.Token;

            IsLoadingEvents = true;
            await GetEventDescriptionsAsync(device, ct);
            IsLoadingEvents = false;

            // Cleared after success so a later selection does not cancel an already finished
            // source.
            getEventDescriptionsCts = null;
        }
        catch (OperationCanceledException)
        {
            // Do nothing.
        }
    }

    private void UpdateContentFilter(EventDescriptionViewModel selectedEvent, bool isFirstAndEdit)
    {
        // Passing Trigger seeds the filter from the saved trigger values; null builds it from the
        // event alone. The property grid rows below are rebuilt from the new filter.
        currentContentFilter = new EventContentFilter(selectedEvent, isFirstAndEdit ? Trigger : null);

        CommonPropertyGridRows = currentContentFilter.GetCommonPropertyGridRows();
        AdvancedPropertyGridRows = currentContentFilter.GetAdvancedPropertyGridRows();
    }

    private void UpdateActivityGraph(EventDescriptionViewModel selectedEvent)
    {
        UnsubscribeToEvents();
        ResetGraphs();

        if (selectedEvent == null || !currentContentFilter.IsValidContentFilter())
        {
            // Disables the timer so a pending subscription does not start for a missing event or
            // an invalid filter.
            delaySubscriptionTimer.Change(-1, -1);
            return;
        }

        ShowStatusMessage(Resources.DeviceEventTriggerDialog_Connecting);
        // Due time only, with period -1, so the timer fires once per restart.
        delaySubscriptionTimer.Change((long)SubscriptionDelay.TotalMilliseconds, -1);
    }

    private void ShowStatusMessage(string message)
    {
        // Hides both graphs before the message is shown.
        DisplayIdleState();

        StatusText = message;
    }

    /// <summary>
    /// Runs on a thread-pool thread after the debounce delay.
    /// </summary>
    private void OnDelayedSubscriptionTimerExpired(object state)
    {
        // Event and filter are read once into locals so the check and the subscription use the
        // same values, since the selection may have changed during the delay.
        var newEvent = SelectedEvent;
        var contentFilter = currentContentFilter;
        if (newEvent == null || SelectedDevice == null || !contentFilter.IsValidContentFilter())
        {
            return;
        }
        StartEventSubscription(newEvent, contentFilter.GetContentFilter());
    }

    private void StartEventSubscription(EventDescriptionViewModel newEvent, IEnumerable<ContentFilterModel> contentFilter)
    {
        Log.Info("Updating activity graph with {0}", currentContentFilter);
        var minimalDevice = new MinimalDeviceDto(SelectedDevice.DeviceId);
        IList<ContentFilterDto> contentFilterList = Data.DtoModelConverter.ConvertToContentFilterDtoList(contentFilter.ToList());
        runningSubscriptionCts = new CancellationTokenSource();
        // The subscription is not awaited; its task is kept so UnsubscribeToEvents can tell a
        // subscription is running.
        subscriptionTask = ruleFacade.SubscribeToDeviceEventAsync(ServerId, minimalDevice, newEvent.TopicDescription, contentFilterList.ToList(),
                partialResults.ToRemoteResultUI(), runningSubscriptionCts.Token)
            .ContinueWith(t =>
            {
                // A cancelled task has no exception, so cancelling a subscription shows no error.
                if (t.Exception != null)
                {
                    Log.Warn("Event subscription failed. {0}", t.Exception);
                    ShowStatusMessage(Resources.DeviceEventTriggerDialog_Error);
                }
            });
    }

    private void SelectAndShowActivityGraph(EventDescriptionViewModel eventDescription)
    {
        IsStatusTextVisible = false;

        // Exactly one graph becomes visible: the high/low graph for stateful events, the pulse
        // graph otherwise.
        IsHighLowActivityControlVisible = eventDescription.IsStateful;
        IsPulseActivityControlVisible = !eventDescription.IsStateful;
    }

    private void UnsubscribeToEvents()
    {
        // The subscription task decides whether anything is running.
        if (subscriptionTask == null)
        {
            return;
        }

        // Cancels without waiting for the task; nulling the source makes ActivityEventReceived
        // drop results that still arrive.
        runningSubscriptionCts.Cancel();
        runningSubscriptionCts = null;
        subscriptionTask = null;
    }

    private void ResetGraphs()
    {
        var view = View?.Element as DeviceEventTriggerView;
        // Without an attached view there is no graph to reset, and the idle state is not applied.
        if (view == null)
        {
            return;
        }

        view.HighLowActivityControl.ReportChangedEvent();
        DisplayIdleState();
    }

    private void DisplayIdleState()
    {
        IsHighLowActivityControlVisible = false;
        IsPulseActivityControlVisible = false;

        IsStatusTextVisible = true;
        StatusText = string.Empty;
    }

    private void ActivityEventReceived(DeviceEventActivityDto eventActivityDto)
    {
        // Results arriving after cancellation, or with no subscription, are logged and dropped.
        if (runningSubscriptionCts?.IsCancellationRequested ?? true)
        {
            Log.Debug("Ignoring event since call canceled: {0}", eventActivityDto);
            return;
        }

        // Graph and status properties are only changed on the UI thread.
        dispatcherService.DispatchOnUIThread(() =>
        {
            switch (eventActivityDto)
            {
                case DeviceEventActivityDto.Error:
                    ShowStatusMessage(Resources.DeviceEventTriggerDialog_Error);
                    break;
                case DeviceEventActivityDto.Ready:
                    // The ready signal reveals the graph matching the selected event.
                    SelectAndShowActivityGraph(SelectedEvent);
                    break;
                case DeviceEventActivityDto.High:
                case DeviceEventActivityDto.Low:
                    // Stateful events drive the high/low graph; for stateless events every High or
                    // Low adds one pulse.
                    if (IsStatefulEvent())
                    {
                        HandleStatefulEvent(eventActivityDto);
                    }
                    else
                    {
                        HandleStatelessEvent();
                    }
                    break;
                default:
                    // Any activity value other than these four fails an assertion.
                    throw Asserter.FailException($"Unknown state: {eventActivityDto}");
            }
        });
    }

    private bool IsStatefulEvent()
    {
        // False while no event is selected.
        return SelectedEvent?.IsStateful ?? false;
    }

    private void HandleStatelessEvent()
    {
        var view = View?.Element as DeviceEventTriggerView;
        // Each pulse is drawn with the current hysteresis; nothing happens without a view.
        view?.PulseActivityControl.AddPulse(Hysteresis);
    }

    private void HandleStatefulEvent(DeviceEventActivityDto eventActivityDto)
    {
        var view = View?.Element as DeviceEventTriggerView;
        if (view == null)
        {
            return;
        }

        // High and Low are only shown when the current filter contains at least one state filter.
        var hasStateFilter = currentContentFilter.GetContentFilter().FirstOrDefault(filter => filter.IsState);
        if (hasStateFilter == null)
        {
            return;
        }

        switch (eventActivityDto)
        {
            case DeviceEventActivityDto.High:
                view.HighLowActivityControl.ReportEventActive();
                break;
            case DeviceEventActivityDto.Low:
                // Low is reported with the hysteresis, while High is reported at once.
                view.HighLowActivityControl.ReportEventInactive(Hysteresis);
                break;
        }
    }

    private async Task GetEventDescriptionsAsync(DeviceViewModel newDevice, CancellationToken ct)
    {
        var minimalDevice = new MinimalDeviceDto(newDevice.DeviceId);
        try
        {
            var result = await ruleFacade.GetEventDescriptionsAsync(ServerId, minimalDevice, ct);

            // Results that arrive after cancellation are discarded instead of populating Events.
            ct.ThrowIfCancellationRequested();

            PopulateEvents(result);
        }
        catch (OperationCanceledException)
        {
            // Rethrown so UpdateEventDescriptionsAsync ends quietly without touching newer state.
            throw;
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            // Other non-fatal failures are logged and leave Events empty; the caller then clears
            // IsLoadingEvents.
            Log.Info("Couldn't fetch event descriptions. {0}", ex);
        }
    }

    private void PopulateEvents(IEnumerable<EventDescriptionDto> result)
    {
        Events.Clear();
        // Events are shown sorted by ParentName.
        Events.AddRange(result.Select(e => new EventDescriptionViewModel(e)).OrderBy(x => x.ParentName));

        // A trigger without a subscription filter gets no preselected event.
        if (Trigger.SubscriptionFilter == null)
        {
            SelectedEvent = null;
            return;
        }
        // Reselects the saved event by topic filter and by subscription filter matching the saved
        // topic description name; if none matches, the selection is null.
        SelectedEvent = Events.FirstOrDefault(e => e.TopicFilter == Trigger.TopicFilter
                                                   && e.SubscriptionFilter == Trigger.TopicDescription.Name);
    }
}
