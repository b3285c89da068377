/*
 * A WPF dialog for editing a device event trigger. Picking a device makes it fetch that device's
 * event descriptions through the rule facade from the server in ServerId, and it lists them
 * grouped by parent name. Picking an event builds a content filter shown in two property grids.
 * Each change of event or filter cancels any live subscription and rearms a debounce timer. When
 * the timer fires, the dialog subscribes to the device event and draws incoming activity as a
 * high/low state graph or as pulses. Save copies the device, hysteresis, topic and filter back
 * into Trigger, which is cast to DeviceEventTriggerModel throughout.
 */
using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.DeviceEvent;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI;
using CA.Core.Remoting;
using Client.Common.RenderWindow;
using Client.Common.UI.Controls.PropertyGridControl;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Events;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Events;
using WindowsClientApi.Streaming.MediaStreaming;
using PropertyChangedEventArgs = Client.Common.UI.Controls.PropertyGridControl.PropertyChangedEventArgs;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers
{
	public partial class DeviceEventTriggerDialog : ChromeWindow, ITriggerDialog
	{
		/// <summary>
		/// Debounce interval: every event or filter change restarts the timer, so a subscription
		/// starts only after 750 ms with no further change.
		/// </summary>
		private static readonly TimeSpan SubscriptionDelay = TimeSpan.FromMilliseconds(750);

		private static readonly DependencyProperty DevicesProperty = DependencyProperty.Register(
			"Devices", typeof(ObservableCollection<DeviceViewModel>), typeof(DeviceEventTriggerDialog));

		private static readonly DependencyProperty SelectedDeviceProperty = DependencyProperty.Register(
			"SelectedDevice", typeof(DeviceViewModel), typeof(DeviceEventTriggerDialog), new PropertyMetadata(SelectedDeviceChanged));

		/// <summary>
		/// The change callback rebuilds EventsView whenever the Events collection object itself is
		/// replaced.
		/// </summary>
		private static readonly DependencyProperty EventsProperty = DependencyProperty.Register(
			"Events", typeof(ObservableCollection<EventDescriptionViewModel>), typeof(DeviceEventTriggerDialog), new PropertyMetadata(EventsChanged));

		private static readonly DependencyProperty EventsViewProperty = DependencyProperty.Register(
			"EventsView", typeof(ListCollectionView), typeof(DeviceEventTriggerDialog));

		private static readonly DependencyProperty SelectedEventProperty = DependencyProperty.Register(
			"SelectedEvent", typeof(EventDescriptionViewModel), typeof(DeviceEventTriggerDialog), new PropertyMetadata(SelectedEventChanged));

		private static readonly DependencyProperty TriggerProperty = DependencyProperty.Register(
			"Trigger", typeof(TriggerModel), typeof(DeviceEventTriggerDialog));

		/// <summary>
		/// Saved into the trigger and passed to both activity graphs as the hold time for pulses
		/// and for the inactive transition.
		/// </summary>
		private static readonly DependencyProperty HysteresisProperty = DependencyProperty.Register(
			"Hysteresis", typeof(TimeSpan), typeof(DeviceEventTriggerDialog));

		private readonly IRuleFacade ruleFacade;

		/// <summary>
		/// Guards isWindowDisposed, which is written on unload and read by PopulateEvents when a
		/// fetch completes.
		/// </summary>
		private readonly object sync = new object();

		//Used to get the filtered event descriptions.
		private CancellationTokenSource getEventDescriptionsCancellationTokenSource;

		/// <summary>
		/// Token of the current subscription; ActivityEventReceived drops any event while this is
		/// null or cancelled.
		/// </summary>
		private CancellationTokenSource runningSubscriptionCts;

		/// <summary>
		/// A non-null value marks a subscription in flight; UnsubscribeToEvents uses it to decide
		/// whether there is anything to cancel.
		/// </summary>
		private Task subscriptionTask;

		/// <summary>
		/// Receiver that routes remote activity to ActivityEventReceived; a new one is created on
		/// each event selection.
		/// </summary>
		private IRemotePartialResult<DeviceEventActivityDto> partialResults;

		/// <summary>
		/// One-shot timer created in WindowLoaded with no due time, armed by UpdateActivityGraph
		/// and disposed on unload.
		/// </summary>
		private Timer delaySubscriptionTimer;

		private bool isWindowDisposed;

		private ServerId serverId;

		/// <summary>
		/// Starts as a filter for no event, so CanExecuteSaveTrigger and UpdateActivityGraph have
		/// an object to query before any event is picked.
		/// </summary>
		private EventContentFilter currentContentFilter = new EventContentFilter((EventDescriptionViewModel)null);

		/// <summary>
		/// Resolves the rule facade from the service locator and hands it to the private
		/// constructor.
		/// </summary>
		public DeviceEventTriggerDialog() : this(ServiceLocator.Get<IRuleFacade>())
		{
		}

		private DeviceEventTriggerDialog(IRuleFacade ruleFacade)
		{
			InitializeComponent();
			this.ruleFacade = ruleFacade;
			// Assigning Events runs EventsChanged, which builds the grouped EventsView; later code
			// only clears and refills this collection, so the view stays bound to it.
			Events = new ObservableCollection<EventDescriptionViewModel>();
		}

		public ServerId ServerId
		{
			get { return serverId; }
			set
			{
				serverId = value;
				// Refetches the event list for the current device; with no device or
				// ServerId.Empty the fetch only clears the list.
				UpdateEventDescriptionsAsync(this, SelectedDevice).CrashOnFaulted();
			}
		}

		public TriggerModel Trigger
		{
			get { return (TriggerModel)GetValue(TriggerProperty); }
			set { SetValue(TriggerProperty, value); }
		}

		public ObservableCollection<DeviceViewModel> Devices
		{
			get { return (ObservableCollection<DeviceViewModel>)GetValue(DevicesProperty); }
			set { SetValue(DevicesProperty, value); }
		}

		private DeviceViewModel SelectedDevice
		{
			get { return (DeviceViewModel)GetValue(SelectedDeviceProperty); }
			set { SetValue(SelectedDeviceProperty, value); }

		}

		ObservableCollection<EventDescriptionViewModel> Events
		{
			get { return (ObservableCollection<EventDescriptionViewModel>)GetValue(EventsProperty); }
			set { SetValue(EventsProperty, value); }
		}

		private EventDescriptionViewModel SelectedEvent
		{
			get { return (EventDescriptionViewModel)GetValue(SelectedEventProperty); }
			set { SetValue(SelectedEventProperty, value); }
		}

		private TimeSpan Hysteresis
		{
			get { return (TimeSpan)GetValue(HysteresisProperty); }
			set { SetValue(HysteresisProperty, value); }
		}

		private ListCollectionView EventsView
		{
			get { return (ListCollectionView)GetValue(EventsViewProperty); }
			set { SetValue(EventsViewProperty, value); }
		}

		/// <summary>
		/// Runs only when CanExecuteSaveTrigger allowed it, so SelectedDevice and SelectedEvent are
		/// non-null here.
		/// </summary>
		private void ExecuteSaveTrigger(object sender, ExecutedRoutedEventArgs e)
		{
			Log.Info("Saving event");
			var deviceEventTrigger = (DeviceEventTriggerModel)Trigger;
			deviceEventTrigger.Device = new MinimalDeviceDto(SelectedDevice.DeviceId, SelectedDevice.Name);
			deviceEventTrigger.Hysteresis = Hysteresis;
			deviceEventTrigger.TopicFilter = SelectedEvent.TopicFilter;
			deviceEventTrigger.NiceName = SelectedEvent.EventName;
			deviceEventTrigger.TopicDescription = SelectedEvent.TopicDescription;
			// Copies the filter into a list so the trigger keeps its own snapshot of the current
			// filter rows.
			deviceEventTrigger.Filter = currentContentFilter.GetContentFilter().ToList();

			// Setting DialogResult to true closes the modal dialog and reports success to the
			// caller.
			DialogResult = true;
		}

		private void CanExecuteSaveTrigger(object sender, CanExecuteRoutedEventArgs e)
		{
			// Save needs a device, an event and a filter that reports itself valid; the null check
			// covers a missing filter object.
			e.CanExecute = SelectedDevice != null
				&& SelectedEvent != null
				&& currentContentFilter?.IsValidContentFilter() == true;
		}

		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
			Log.Info("Window loaded");
			WindowHelper.SetupResizing(this);

			// Created before any selection below, because setting SelectedDevice can lead to a
			// subscription that forwards through partialResults.
			partialResults = new RemotePartialResult<DeviceEventActivityDto>(ActivityEventReceived);
			DisplayIdleState();
			delaySubscriptionTimer = new Timer(OnDelayedSubscriptionTimerExpired);
			var deviceEventTriggerDO = (DeviceEventTriggerModel)Trigger;

			// When editing a trigger with a stored device id, select the matching view model; if
			// no device matches, SelectedDevice stays null and the fallback below applies.
			if (Trigger != null && deviceEventTriggerDO.Device != null)
			{
				if (deviceEventTriggerDO.Device.Id.HasValue && Devices.Count > 0)
				{
					SelectedDevice = Devices.FirstOrDefault(camViewModel => camViewModel.DeviceId == deviceEventTriggerDO.Device.Id.Value);
					Hysteresis = deviceEventTriggerDO.Hysteresis;
				}
			}

			// If we use a shared rule we still want a device but w/o hysteresis
			if (SelectedDevice == null && Devices.Count > 0)
			{
				// Example: a trigger with no stored device and three listed devices gets the first
				// device and a zero hysteresis.
				SelectedDevice = Devices.First();
				Hysteresis = TimeSpan.FromSeconds(0);
			}
		}

		private void WindowUnloaded(object sender, RoutedEventArgs e)
		{
			Log.Info("Window unloaded");
			// Cancels the subscription and stops the timer first, then marks the window disposed
			// under the lock so a fetch finishing later skips PopulateEvents.
			UnsubscribeToEvents();
			delaySubscriptionTimer.Dispose();
			lock (sync)
			{
				isWindowDisposed = true;
			}
		}

		/// <summary>
		/// Static dependency-property callback; every device change starts a fresh
		/// event-description fetch.
		/// </summary>
		private static void SelectedDeviceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var newDevice = (DeviceViewModel)e.NewValue;
			UpdateEventDescriptionsAsync(d, newDevice).CrashOnFaulted();
		}

		/// <summary>
		/// Resets the dialog synchronously before its first await, then cancels any earlier fetch
		/// and starts a new one for the given device.
		/// </summary>
		private static async Task UpdateEventDescriptionsAsync(DependencyObject d, DeviceViewModel device)
		{
			var dialog = (DeviceEventTriggerDialog)d;
			dialog.partialResults = null;
			// Clearing a non-null SelectedEvent runs SelectedEventChanged, which rebuilds the
			// filter for no event and stops the activity graph.
			dialog.SelectedEvent = null;
			dialog.Events.Clear();
			Log.Info("Selected device changed to {0}", device?.Name ?? "null");

			if (dialog.getEventDescriptionsCancellationTokenSource != null)
			{
				Log.Debug("Cancel ongoing GetEventDescription.");
				// The remote call is not given the token; an older fetch still completes, but
				// GetEventDescriptionsAsync sees the cancellation afterwards and drops its result
				// instead of overwriting the list.
				await dialog.getEventDescriptionsCancellationTokenSource.CancelAsync();

				dialog.getEventDescriptionsCancellationTokenSource.Dispose();
				dialog.getEventDescriptionsCancellationTokenSource = null;
			}

			// With no device or no server there is nothing to fetch; the list stays empty.
			if (device == null || dialog.serverId == ServerId.Empty)
			{
				return;
			}

			var cancellationTokenSource = new CancellationTokenSource();
			try
			{
				// Stored before awaiting so that a later device or server change can find and
				// cancel this fetch.
				dialog.getEventDescriptionsCancellationTokenSource = cancellationTokenSource;
				await GetEventDescriptionsAsync(dialog, device, cancellationTokenSource.Token);
			}
			finally
			{
				// A newer fetch that replaced (and disposed) this token source keeps its own.
				if (dialog.getEventDescriptionsCancellationTokenSource == cancellationTokenSource)
				{
					dialog.getEventDescriptionsCancellationTokenSource.Dispose();
					dialog.getEventDescriptionsCancellationTokenSource = null;
				}
			}
		}

		/// <summary>
		/// Rebuilds the content filter for the newly selected event and restarts the activity
		/// graph.
		/// </summary>
		private static void SelectedEventChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var newEvent = (EventDescriptionViewModel)e.NewValue;
			var eventName = newEvent == null ? "null" : newEvent.EventName;
			Log.Info("Selected event changed to {0}", eventName);

			var deviceEventTriggerDialog = (DeviceEventTriggerDialog)d;
			deviceEventTriggerDialog.partialResults = new RemotePartialResult<DeviceEventActivityDto>(deviceEventTriggerDialog.ActivityEventReceived);
			var trigger = (DeviceEventTriggerModel)deviceEventTriggerDialog.Trigger;
			var nice = trigger.NiceName;
			// Stored filter values are loaded only when the event name equals the trigger's saved
			// NiceName. Example: a trigger saved as "Motion" restores its filter whenever "Motion"
			// is chosen, while any other event gets a fresh filter.
			if (newEvent != null && newEvent.EventName == nice)
			{
				deviceEventTriggerDialog.UpdateContentFilter(newEvent, true);
			}
			else
			{
				deviceEventTriggerDialog.UpdateContentFilter(newEvent, false);
			}

			deviceEventTriggerDialog.UpdateActivityGraph(newEvent);
			// Makes WPF requery CanExecuteSaveTrigger, since the event and the filter it checks
			// have just changed.
			CommandManager.InvalidateRequerySuggested();
		}

		/// <summary>
		/// Every edit in either grid restarts the debounced subscription with the new filter.
		/// </summary>
		private void ContentFilterChanged(object sender, PropertyChangedEventArgs e)
		{
			Log.Info("Content filter changed");
			UpdateActivityGraph(SelectedEvent);
		}

		private static void EventsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var thisWindow = (DeviceEventTriggerDialog)d;

			if (e.NewValue == null)
			{
				thisWindow.EventsView = null;
				return;
			}

			var events = (ObservableCollection<EventDescriptionViewModel>)e.NewValue;
			thisWindow.EventsView = new ListCollectionView(events);
			// Groups by ParentName; PopulateEvents adds the items already ordered by ParentName.
			thisWindow.EventsView.GroupDescriptions.Add(new PropertyGroupDescription("ParentName"));
		}

		/// <summary>
		/// Removing the handlers before re-adding them keeps exactly one subscription per grid
		/// across repeated calls, and no PropertyChanged raised while SelectedObject is replaced is
		/// handled.
		/// </summary>
		private void UpdateContentFilter(EventDescriptionViewModel selectedEvent, bool isFirstAndEdit)
		{
			//Clean from previous data model
			CommonFilterGrid.PropertyChanged -= ContentFilterChanged;
			AdvancedFilterGrid.PropertyChanged -= ContentFilterChanged;
			DeviceEventTriggerModel storedTrigger = null;
			if (isFirstAndEdit)
			{
				storedTrigger = (DeviceEventTriggerModel)Trigger;
			}
			// A null storedTrigger gives a filter without stored values.
			currentContentFilter = new EventContentFilter(selectedEvent, storedTrigger);

			CommonFilterGrid.SelectedObject = currentContentFilter.GetCommonPropertyGridRows();
			AdvancedFilterGrid.SelectedObject = currentContentFilter.GetAdvancedPropertyGridRows();

			CommonFilterGrid.PropertyChanged += ContentFilterChanged;
			AdvancedFilterGrid.PropertyChanged += ContentFilterChanged;
		}

		/// <summary>
		/// Stops any live subscription and clears the graphs. It then either halts the timer or
		/// arms it as a one-shot, so repeated calls within 750 ms keep pushing the start back.
		/// </summary>
		private void UpdateActivityGraph(EventDescriptionViewModel selectedEvent)
		{
			UnsubscribeToEvents();
			ResetGraphs();

			if (selectedEvent == null || currentContentFilter?.IsValidContentFilter() != true)
			{
				delaySubscriptionTimer.Change(Timeout.Infinite, Timeout.Infinite);
				return;
			}

			ShowStatusMessage(Properties.Resources.DeviceEventTriggerDialog_Connecting);
			delaySubscriptionTimer.Change((long)SubscriptionDelay.TotalMilliseconds, Timeout.Infinite);
		}

		private void ShowStatusMessage(string message)
		{
			DisplayIdleState();
			StatusText.Text = message;
		}

		private void OnDelayedSubscriptionTimerExpired(object state)
		{
			// The timer fires on a pool thread; Dispatcher.Invoke moves the work to the UI thread.
			// The event and filter are read at firing time, not when the timer was armed.
			Dispatcher.Invoke(() => StartEventSubscription(SelectedEvent, currentContentFilter.GetContentFilter()));
		}

		private void StartEventSubscription(EventDescriptionViewModel newEvent, IEnumerable<ContentFilterModel> contentFilter)
		{
			Log.Info("Updating activity graph with {0}", currentContentFilter);

			var device = new MinimalDeviceDto(SelectedDevice.DeviceId);
			IList<ContentFilterDto> contentFilterDtos = Data.DtoModelConverter.ConvertToContentFilterDtoList(contentFilter.ToList());
			// A fresh token per subscription; UnsubscribeToEvents cancels it and
			// ActivityEventReceived checks it.
			runningSubscriptionCts = new CancellationTokenSource();
			subscriptionTask = ruleFacade.SubscribeToDeviceEventAsync(
					ServerId,
					device,
					newEvent.TopicDescription,
					contentFilterDtos.ToList(),
					partialResults.ToRemoteResultUI(),
					runningSubscriptionCts.Token)
				.ContinueWith(t =>
				{
					// A cancelled task has a null Exception, so only real failures are logged and
					// shown. The message goes through the dispatcher because the continuation is
					// not bound to the UI thread.
					if (t.Exception != null)
					{
						Log.Warn("Event subscription failed. {0}", t.Exception);
						Dispatcher.Invoke(() => ShowStatusMessage(Properties.Resources.DeviceEventTriggerDialog_Error));
					}
				});
		}

		private void SelectAndShowActivityGraph(EventDescriptionViewModel eventDescription)
		{
			// Activity may arrive before the controls exist or before an event is selected; in
			// those cases nothing changes.
			if (eventDescription == null || HighLowActivityControl == null || PulseActivityControl == null || StatusMessage == null)
			{
				return;
			}

			StatusMessage.Visibility = Visibility.Hidden;
			// Stateful events use the high/low graph, stateless ones the pulse graph.
			if (eventDescription.IsStateful)
			{
				HighLowActivityControl.Visibility = Visibility.Visible;
				PulseActivityControl.Visibility = Visibility.Hidden;
			}
			else
			{
				HighLowActivityControl.Visibility = Visibility.Hidden;
				PulseActivityControl.Visibility = Visibility.Visible;
			}
		}

		private void UnsubscribeToEvents()
		{
			if (subscriptionTask == null)
			{
				return;
			}

			// The subscription task is not awaited; the token is cancelled and both references are
			// dropped, so late events see a null token and are ignored.
			runningSubscriptionCts.Cancel();
			runningSubscriptionCts = null;
			subscriptionTask = null;
		}

		private void ResetGraphs()
		{
			// Clears the high/low graph, then hides both graphs behind an empty status area.
			HighLowActivityControl.ReportChangedEvent();
			DisplayIdleState();
		}

		private void DisplayIdleState()
		{
			HighLowActivityControl.Visibility = Visibility.Hidden;
			PulseActivityControl.Visibility = Visibility.Hidden;
			StatusMessage.Visibility = Visibility.Visible;
			StatusText.Text = string.Empty;
		}

		private void ActivityEventReceived(DeviceEventActivityDto eventActivityDto)
		{
			// Drops events when there is no subscription or it was cancelled, such as from a
			// subscription that was just replaced.
			if (runningSubscriptionCts?.IsCancellationRequested ?? true)
			{
				Log.Debug("Ignoring event since call canceled: {0}", eventActivityDto);
				return;
			}

			switch (eventActivityDto)
			{
				case DeviceEventActivityDto.Error:
					ShowStatusMessage(Properties.Resources.DeviceEventTriggerDialog_Error);
					break;
				// The server confirmed the subscription, so the graph that fits the event type
				// replaces the status message.
				case DeviceEventActivityDto.Initialized:
					SelectAndShowActivityGraph(SelectedEvent);
					break;
				case DeviceEventActivityDto.Active:
				case DeviceEventActivityDto.Inactive:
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
					// Any other activity value throws an assertion failure.
					throw Asserter.FailException("Unknown state: {0}", eventActivityDto);
			}
		}

		private bool IsStatefulEvent()
		{
			return SelectedEvent?.IsStateful == true;
		}

		private void HandleStatelessEvent()
		{
			// Stateless events draw one pulse per activity report, held for the hysteresis time.
			PulseActivityControl.AddPulse(Hysteresis);
		}

		private void HandleStatefulEvent(DeviceEventActivityDto eventActivityDto)
		{
			// The high/low graph is updated only when the filter includes a state row; otherwise
			// stateful activity is not drawn.
			var filter = currentContentFilter.GetContentFilter().FirstOrDefault(filter => filter.IsState);
			if (filter != null)
			{
				if (eventActivityDto == DeviceEventActivityDto.Active)
				{
					HighLowActivityControl.ReportEventActive();
				}
				else if (eventActivityDto == DeviceEventActivityDto.Inactive)
				{
					HighLowActivityControl.ReportEventInactive(Hysteresis);
				}
			}
		}

		/// <summary>
		/// Communication errors and timeouts are logged and swallowed, leaving the list empty; any
		/// other exception faults the task and reaches CrashOnFaulted.
		/// </summary>
		private static async Task GetEventDescriptionsAsync(DeviceEventTriggerDialog dialog, DeviceViewModel newDevice, CancellationToken ct)
		{
			var minDevice = new MinimalDeviceDto(newDevice.DeviceId);

			try
			{
				var data = await dialog.ruleFacade.GetEventDescriptionsAsync(dialog.ServerId, minDevice);

				if (ct.IsCancellationRequested)
				{
					Log.Debug("GetEventDescription was canceled.");
					return;
				}

				PopulateEvents(data, dialog);
			}
			catch (DeviceCommunicationException e)
			{
				Log.Info("Couldn't fetch event descriptions. {0}", e);
			}
			catch (System.ServiceModel.CommunicationException e)
			{
				Log.Info("Couldn't fetch event descriptions. {0}", e);
			}
			catch (TimeoutException e)
			{
				Log.Info("Couldn't fetch event descriptions. {0}", e);
			}
		}

		private static void PopulateEvents(IEnumerable<EventDescriptionDto> result, DeviceEventTriggerDialog dialog)
		{
			lock (dialog.sync)
			{
				// A fetch completing after unload must not touch the cleared window.
				if (dialog.isWindowDisposed)
				{
					return;
				}
			}

			// OrderBy is lazy; ToList evaluates the sorted sequence once before the items are
			// added to Events.
			var sortedItems = new ObservableCollection<EventDescriptionViewModel>(result.Select(e => new EventDescriptionViewModel(e)))
				.OrderBy(x => x.ParentName);

			dialog.Events.Clear();
			sortedItems.ToList().ForEach(item => dialog.Events.Add(item));

			var deviceEventTriggerModel = (DeviceEventTriggerModel)dialog.Trigger;
			// A trigger without a SubscriptionFilter has no stored event to restore, so nothing is
			// selected.
			if (deviceEventTriggerModel.SubscriptionFilter == null)
			{
				dialog.SelectedEvent = null;
				return;
			}

			SelectStoredEvent(dialog, deviceEventTriggerModel);
		}

		/// <summary>
		/// Selects the first listed event that matches the stored trigger, and only logs a warning
		/// if none matches.
		/// </summary>
		private static void SelectStoredEvent(DeviceEventTriggerDialog dialog, DeviceEventTriggerModel deviceEventTriggerModel)
		{
			foreach (var eventDescriptionViewModel in dialog.Events)
			{
				if (IsMatchingEvent(deviceEventTriggerModel, eventDescriptionViewModel))
				{
					dialog.SelectedEvent = eventDescriptionViewModel;
					return;
				}
			}
			Log.Warn("Failed to get stored event.");
		}

		private static bool IsMatchingEvent(DeviceEventTriggerModel deviceEventTriggerModel, EventDescriptionViewModel eventDescriptionViewModel)
		{
			// Matches on the topic filter and on the description's SubscriptionFilter against the
			// stored topic description's name.
			return eventDescriptionViewModel.TopicFilter == deviceEventTriggerModel.TopicFilter
				&& eventDescriptionViewModel.SubscriptionFilter == deviceEventTriggerModel.TopicDescription.Name;
		}
	}
}
