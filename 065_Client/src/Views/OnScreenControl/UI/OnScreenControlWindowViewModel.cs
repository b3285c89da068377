/*
 * Drives the on-screen-control input window and the feature context menu for a live camera.
 * OpenAsync starts a sequence of input steps and polls until CurrentViewModel becomes null:
 * NextCommand records each step's parameter and moves on, while Cancel ends the sequence and
 * cancels the token so OpenAsync throws. While the window is loaded, every tab's property changes
 * are watched, and leaving or changing the view of the tab group the sequence belongs to cancels
 * it. Opening the context menu over a live camera cancels an open sequence and refreshes feature
 * states through the menu item service.
 */
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using Client.Common.UI;
using Client.Tabs;
using Client.Views.Cameras.Modules.Live;
using Client.Views.Tab;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.MediaEngine;
using Telvonex.MediaEngine.Streaming;
using System.Windows.Input;
using MenuItemViewModelBase = Client.Common.UI.MenuItemViewModel;

namespace Client.Views.OnScreenControl.UI;

public class OnScreenControlWindowViewModel : WindowViewModelBase
{
    private readonly ITabService tabService;
    private readonly IDispatcherService dispatcherService;
    private readonly IOnScreenControlMenuItemService onScreenControlMenuItemService;
    /// <summary>
    /// Parameters confirmed so far in the current sequence; OpenAsync replaces it with a new list
    /// and returns it.
    /// </summary>
    private IList<ParameterBase> inputParameters;
    /// <summary>
    /// Token source for the running OpenAsync loop; Cancel disposes it and sets it to null, and
    /// OpenAsync creates a new one.
    /// </summary>
    private CancellationTokenSource cts;
    /// <summary>
    /// Set once closing has begun so Cancel runs its work at most once per sequence.
    /// </summary>
    private bool isClosing;

    public ICommand NextCommand { get; private set; }

    public RelayCommand CancelCommand { get; private set; }

    public IViewModelBase HostViewModel { get; set; }

    public bool IsContextMenuOpen
    {
        get => Get<bool>();
        set
        {
            Set(value);
            // Only the opening of the menu over a live camera does work; the constructor's false
            // assignment skips this branch.
            if (value && HostViewModel is LiveCameraViewModule liveViewModel)
            {
                if (IsOpen)
                {
                    this.CancelCommand.Execute(null);
                }

                this.onScreenControlMenuItemService.Camera = liveViewModel.CameraViewFrame.Camera;
                this.StreamController = liveViewModel.StreamController;

                // Feature states are refreshed off the calling thread, and a fault in that task is
                // passed to CrashOnFaulted.
                Task.Run(() =>
                    this.onScreenControlMenuItemService.UpdateFeatureStatesAsync())
                    .CrashOnFaulted();
            }
        }
    }

    public bool IsOpen
    {
        get => Get<bool>();
        set => Set(value);
    }

    public IList<OnScreenControlParameterViewModelBase> InputViewModels { get; set; }

    public IConcurrentObservableCollection<OnScreenControlResponse> Responses
    {
        get => Get<IConcurrentObservableCollection<OnScreenControlResponse>>();
        set => Set(value);
    }

    public IConcurrentObservableCollection<MenuItemViewModelBase> Features
    {
        get => Get<IConcurrentObservableCollection<MenuItemViewModelBase>>();
        set => Set(value);
    }

    public OnScreenControlParameterViewModelBase CurrentViewModel
    {
        get => Get<OnScreenControlParameterViewModelBase>();
        set => Set(value);
    }

    public BindableSize VideoSurfaceSize
    {
        get => Get<BindableSize>();
        set => Set(value);
    }

    public bool HasFeatures
    {
        get => Get<bool>();
        set => Set(value);
    }

    public string ImageRotation
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Static field, so the stream controller set here is shared by every instance of this view
    /// model.
    /// </summary>
    private static IStreamController streamController;
    public IStreamController StreamController
    {
        get => streamController;
        set => streamController = value;
    }

    public bool? IsMirrored
    {
        get => Get<bool>();
        set => Set(value);
    }

    public OnScreenControlWindowViewModel(ITabService tabService,
        IDispatcherService dispatcherService, IOnScreenControlMenuItemService onScreenControlMenuItemService)
    {
        this.tabService = tabService;
        this.dispatcherService = dispatcherService;
        this.onScreenControlMenuItemService = onScreenControlMenuItemService;
        
        this.Features = new ConcurrentObservableCollection<MenuItemViewModelBase>();
        this.Responses = new ConcurrentObservableCollection<OnScreenControlResponse>();
        this.IsContextMenuOpen = false;

        this.NextCommand = new RelayCommand(this.NavigateToNext, this.CanNavigateToNext);
        this.CancelCommand = new RelayCommand(this.Cancel);
    }

    public void RemoveResponse(OnScreenControlResponse response)
    {
        if (response != null)
        {
            this.Responses.Remove(response);
        }
    }

    public void AddResponse(OnScreenControlResponse response)
    {
        if (response != null)
        {
            this.Responses.Add(response);
        }
    }

    public async Task<IList<ParameterBase>> OpenAsync()
    {
        // A still-running earlier sequence is cancelled and its token source disposed before a new
        // one starts.
        await (this.cts?.CancelAsync() ?? Task.CompletedTask);
        this.cts?.Dispose();
        this.cts = new CancellationTokenSource();
        var ct = cts.Token;

        // Clearing the flag lets Cancel act again for this new sequence.
        this.isClosing = false;
        this.inputParameters = new List<ParameterBase>();

        this.CurrentViewModel = this.InputViewModels
            ?.FirstOrDefault();

        if (this.CurrentViewModel != null &&
            this.HostViewModel is LiveCameraViewModule hostViewModel)
        {
            // The step takes the tab group of the host's tab, or an empty Guid when no matching
            // tab is found.
            this.CurrentViewModel.GroupTabId = this.tabService?.Tabs?.FirstOrDefault(t => t.TabId.Equals(hostViewModel.TabId))?.TabGroupId ?? default;
        }

        try
        {
            if (this.CurrentViewModel != null)
            {
                // Polls every 200 ms; the loop ends when NavigateToNext passes the last step or
                // Cancel clears CurrentViewModel, and a cancelled token makes Task.Delay throw.
                while (this.CurrentViewModel != null)
                {
                    await Task.Delay(200, ct);
                }

                // Distinguishes a cancel-driven exit from normal completion, so a cancel surfaces
                // as OperationCanceledException.
                ct.ThrowIfCancellationRequested();
            }
        }
        finally
        {
            this.isClosing = true;
            // Runs on success and on cancellation, marking the sequence as closing first so a
            // later Cancel does nothing.
            this.CloseCommand.Execute(null);
        }

        return inputParameters;
    }

    public override void OnLoaded()
    {
        base.OnLoaded();

        // IsOpen follows load state, which the trigger service checks to ignore repeated triggers.
        this.IsOpen = true;

        this.tabService.Tabs.CollectionChanged += OnTabsCollectionChanged;
        // Each existing tab is hooked here and unhooked in OnUnloaded; tabs added or removed
        // meanwhile are handled in OnTabsCollectionChanged.
        foreach (var tab in this.tabService.Tabs)
        {
            tab.PropertyChanged += this.OnTabPropertyChanged;
        }
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();

        this.IsOpen = false;

        this.tabService.Tabs.CollectionChanged -= OnTabsCollectionChanged;
        foreach (var tab in this.tabService.Tabs)
        {
            tab.PropertyChanged -= this.OnTabPropertyChanged;
        }
    }

    private void OnTabsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Removed tabs are unhooked so closed tabs no longer reach this view model.
        if (e.OldItems != null)
        {
            foreach (var tab in e.OldItems.Cast<ITabViewModel>())
            {
                tab.PropertyChanged -= this.OnTabPropertyChanged;
            }
        }

        if (e.NewItems == null)
        {
            return;
        }

        foreach (var tab in e.NewItems.Cast<ITabViewModel>())
        {
            tab.PropertyChanged += this.OnTabPropertyChanged;
        }
    }

    private void OnTabPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (this.CurrentViewModel == null ||
            sender is not NavigationTabViewModel tab)
        {
            return;
        }

        // Leaving a tab in the sequence's group cancels the input.
        if (e.PropertyName == nameof(NavigationTabViewModel.IsNavigatedTo) &&
             tab.IsNavigatedTo == false)
        {
            if (tab.TabGroupId.Equals(this.CurrentViewModel.GroupTabId))
            {
                this.Cancel();
            }
        }

        // Any change of the navigated view in the same group also cancels it.
        if (e.PropertyName == nameof(NavigationTabViewModel.NavigatedView))
        {
            if (tab.TabGroupId.Equals(this.CurrentViewModel.GroupTabId))
            {
                this.Cancel();
            }
        }
    }

    private void NavigateToNext()
    {
        var tabGroupId = this.CurrentViewModel.GroupTabId;

        var currentIndex = this.InputViewModels.IndexOf(this.CurrentViewModel);

        // The current step's parameter is recorded before advancing, including on the last step.
        this.inputParameters.Add(this.CurrentViewModel.Parameter);

        // With 3 steps, index 2 equals Count - 1, so CurrentViewModel becomes null and OpenAsync's
        // loop ends.
        if (currentIndex == this.InputViewModels.Count - 1)
        {
            this.CurrentViewModel = null;

            return;
        }

        this.CurrentViewModel = this.InputViewModels[currentIndex + 1];

        // The tab group is carried to the next step so tab checks keep matching the same group.
        this.CurrentViewModel.GroupTabId = tabGroupId;
    }

    /// <summary>
    /// False when no step is current, so Next is disabled outside a sequence.
    /// </summary>
    private bool CanNavigateToNext()
        => this.CurrentViewModel?.CanNavigateToNext ?? false;

    private void Cancel()
    {
        // Repeated cancels, or a cancel after OpenAsync's finally, return at once.
        if (this.isClosing)
        {
            return;
        }

        this.isClosing = true;

        // Closing and clearing the step happen on the UI thread; if the step is already null, the
        // window is left alone.
        this.dispatcherService.DispatchOnUIThread(() =>
        {
            if (this.CurrentViewModel == null)
            {
                return;
            }

            this.CloseCommand?.Execute(null);

            this.CurrentViewModel = null;
        });

        // Cancelling the token makes the pending Task.Delay in OpenAsync throw, which ends the
        // sequence.
        this.cts?.Cancel();
        this.cts?.Dispose();
        this.cts = null;
    }
}
