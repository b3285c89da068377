/*
 * Shows a stream through two child video views, one visible and one hidden. A new stream is opened
 * on the hidden view and revealed only once its controller reaches Playing or Paused; the other
 * child is then hidden and closed 500 ms later. Stream operations are queued on a task throttler
 * and also take syncObject, and UpdateVisibility and the delayed close take the same lock.
 * StartStreamAsync picks a child, opens the stream, applies volume, mute, an optional preset and
 * PTZ state carried over from the visible child or saved by StoreStreamConfiguration, then waits
 * for the state change and plays. OnLoaded wires child property changes that keep IsInitialized,
 * CurrentRenderSurfaceId and VideoSurfaceSize current, and OnUnloaded unhooks them and clears.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.DependencyInjection;
using Telvonex.MediaEngine.Dewarp.Data;
using Telvonex.MediaEngine.Services.Rendering;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.Streaming.Events;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI.Controls.Streaming.Private.Helpers;
using Client.Configuration.Cameras.ViewSettings;

namespace Client.Common.UI.Controls.Streaming.Private
{
  public class SmoothVideoViewModel : ViewModelBase, ISmoothVideoViewModel
  {
    /// <summary>
    /// Every stream operation is queued through this throttler, which is created with a limit of 1.
    /// </summary>
    private readonly TaskThrottler taskThrottler = new(1);
    private readonly object syncObject = new();
    /// <summary>
    /// Snapshot saved by StoreStreamConfiguration. ApplyConfiguration consumes it once by setting
    /// it back to null, and only its PtzState is read back.
    /// </summary>
    private StoredStreamConfiguration store;

    /// <summary>
    /// Exactly two children are created, the first visible and the second hidden; GetNextChild
    /// expects a hidden child whenever the visible one is playing or paused.
    /// </summary>
    public SmoothVideoViewModel(Func<ISimpleVideoViewModel> simpleVideoViewProvider)
    {
      Visibility = Visibility.Visible;

      Children = new ConcurrentObservableCollection<ISimpleVideoViewModel>();
      var first = simpleVideoViewProvider();
      first.Visibility = Visibility.Visible;
      Children.Add(first);

      var second = simpleVideoViewProvider();
      second.Visibility = Visibility.Hidden;
      Children.Add(second);
    }

    public IConcurrentObservableCollection<ISimpleVideoViewModel> Children { get => Get<IConcurrentObservableCollection<ISimpleVideoViewModel>>(); private set => Set(value); }

    public Visibility Visibility { get => Get<Visibility>(); set => Set(value); }

    public IStreamController StreamController { get => Get<IStreamController>(); private set => Set(value); }

    public RenderSurfaceId CurrentRenderSurfaceId { get => Get<RenderSurfaceId>(); set => Set(value); }

    public Size VideoSurfaceSize { get => Get<Size>(); set => Set(value); }

    public bool IsInitialized
    {
      get => Get<bool>();
      set
      {
        // Skips Set when the value is unchanged.
        if (value == IsInitialized)
          return;

        Set(value);
      }
    }

    public override void OnLoaded()
    {
      base.OnLoaded();

      foreach (var video in Children)
      {
        video.PropertyChanged += ChildOnPropertyChanged;
        // Clears any stale opening flag, so the delayed close in UpdateVisibility is not blocked
        // by it.
        video.IsStreamOpening = false;
      }

      // Children may already have render surfaces when loaded, so the state is computed at once
      // instead of waiting for a change.
      UpdateIsInitialized();
    }

    public override void OnUnloaded()
    {
      foreach (var video in Children)
        video.PropertyChanged -= ChildOnPropertyChanged;

      // Clear is only queued on the throttler, so IsInitialized may be reset before the children
      // are actually cleared.
      Clear();
      IsInitialized = false;

      base.OnUnloaded();
    }

    public void RefreshPositionAndSize(DispatcherPriority? dispatcherPriority = null)
    {
      foreach (var child in Children)
        child.RefreshPositionAndSize(dispatcherPriority);
    }

    public void StoreStreamConfiguration()
    {
      taskThrottler.Run(() =>
      {
        // lock here on purpose, throttle is not a lock.
        lock (syncObject)
        {
          // Keeps the first snapshot: repeated calls before a start that consumes it neither
          // overwrite it nor save anything when no controller exists.
          if (store != null || StreamController == null)
            return Task.CompletedTask;

          store = new StoredStreamConfiguration { PtzState = StreamController.PtzState, HasAudio = StreamController.HasAudio, IsMuted = StreamController.IsMuted, Volume = StreamController.Volume };
          return Task.CompletedTask;
        }
      }).CrashOnFaulted();
    }

    public void CloseStream()
    {
      taskThrottler.Run(() =>
      {
        // lock here on purpose, throttle is not a lock.
        lock (syncObject)
        {
          // The store is left untouched, so a later start with applyStoredConfiguration can still
          // restore the PTZ state.
          foreach (var child in Children)
            CloseChild(child);

          StreamController = null;
          return Task.CompletedTask;
        }
      }).CrashOnFaulted();
    }

    /// <summary>
    /// Returns null when no child is available or opening fails. Throws OperationCanceledException
    /// if ct is cancelled before the open or right after it; in the second case the new stream is
    /// closed first.
    /// </summary>
    public Task<IStreamController> StartStreamAsync(StreamConfiguration configuration, CancellationToken ct,
      bool isPaused = false,
      bool applyStoredConfiguration = false,
      int volume = 50,
      bool isMuted = false,
      DigitalPreset digitalPreset = null)
    {
      return taskThrottler.Run(async () =>
      {
        ct.ThrowIfCancellationRequested();

        ISimpleVideoViewModel next;

        // lock here on purpose, throttle is not a guaranteed lock.
        lock (syncObject)
        {
          next = GetNextChild();
          if (next == null)
          {
            Log.Error("No available children to start stream on");
            return null;
          }

          // Closing first ensures the chosen child holds no earlier stream and its state handler
          // is unhooked.
          CloseChild(next);
          next.IsStreamOpening = true;
        }

        // The stream is opened outside the lock, so UpdateVisibility and the delayed closes are
        // not blocked during the await.
        var controller = await next.OpenStreamAsync(configuration, ct);

        // lock here on purpose, throttle is not a lock.
        lock (syncObject)
        {
          if (controller == null)
          {
            Log.Warn("Unable to open stream");
            next.IsStreamOpening = false;
            return null;
          }

          controller.Volume = volume;
          controller.IsMuted = isMuted;

          if (digitalPreset != null)
          {
            // A dewarp stream keeps its FieldOfView and EffectLevel and only pan, tilt and zoom
            // are replaced. Otherwise a digital PTZ state is built from the point (Pan, Tilt) and
            // Zoom.
            if (controller.PtzState.DewarpPtzState != null)
            {
              controller.PtzState = new PtzState(new DewarpPtzState(digitalPreset.Pan, digitalPreset.Tilt, digitalPreset.Zoom, controller.PtzState.DewarpPtzState.FieldOfView, controller.PtzState.DewarpPtzState.EffectLevel, false));
            }
            else
            {
              controller.PtzState = new PtzState(new DigitalPtzState(new Point(digitalPreset.Pan, digitalPreset.Tilt), digitalPreset.Zoom));
            }
          }

          if (ct.IsCancellationRequested)
          {
            next.IsStreamOpening = false;
            next.CloseStream();
            ct.ThrowIfCancellationRequested();
          }

          // This runs after the preset, so a carried-over or stored PtzState replaces it. When the
          // visible child is the one just reused, its controller equals next's and only the store
          // can apply.
          var current = Children.FirstOrDefault(c => c.Visibility == Visibility.Visible);
          if (current != null)
          {
            ApplyConfiguration(next, current, applyStoredConfiguration);
          }
          else if (applyStoredConfiguration)
          {
            ApplyConfiguration(next);
          }

          // Subscribes before Play so the transition to Playing cannot be missed. A stream already
          // paused or playing is swapped at once.
          if (controller.GraphState != FilterGraphState.Playing && controller.GraphState != FilterGraphState.Paused)
          {
            controller.StateChanged += StreamControllerOnStateChanged;
          }
          else
          {
            // Runs on a pool thread and has to wait for the lock held here, so the swap happens
            // only after StreamController has been set.
            Task.Run(() => UpdateVisibility(controller)).CrashOnFaulted();
          }

          if (!isPaused)
            controller.Play();

          StreamController = controller;
          return StreamController;
        }
      }, ct);
    }

    private void Clear()
    {
      taskThrottler.Run(() =>
      {
        // lock here on purpose, throttle is not a guaranteed lock.
        lock (syncObject)
        {
          foreach (var child in Children)
            ClearChild(child);

          StreamController = null;
          return Task.CompletedTask;
        }
      }).CrashOnFaulted();
    }

    private void UpdateIsInitialized()
    {
      // True only when both children have a render surface; the current surface is then taken from
      // the visible child.
      IsInitialized = Children.All(c => c.RenderSurfaceId != null);
      CurrentRenderSurfaceId = IsInitialized ? Children.First(c => c.Visibility == Visibility.Visible).RenderSurfaceId : null;
    }

    /// <summary>
    /// If the visible child's stream is Playing or Paused, the hidden child is chosen so the
    /// picture stays up while it opens. A visible child with no stream or in another state is
    /// reused, and null comes back only when no child is visible.
    /// </summary>
    private ISimpleVideoViewModel GetNextChild()
    {
      var next = Children.FirstOrDefault(c => c.Visibility == Visibility.Visible);
      if (next?.StreamController != null)
      {
        // If the visible stream is already paused or playing, use the hidden child instead
        if (next.StreamController.GraphState == FilterGraphState.Paused || next.StreamController.GraphState == FilterGraphState.Playing)
          next = Children.First(c => c.Visibility != Visibility.Visible);
      }

      return next;
    }

    private void CloseChild(ISimpleVideoViewModel child)
    {
      ClearChild(child);
      child.CloseStream();
    }

    /// <summary>
    /// Unhooking stops an old stream's later state change from triggering a visibility swap.
    /// </summary>
    private void ClearChild(ISimpleVideoViewModel child)
    {
      if (child.StreamController != null)
        child.StreamController.StateChanged -= StreamControllerOnStateChanged;

      child.IsStreamOpening = false;
    }

    /// <summary>
    /// Priority goes first to PTZ from the visible child's distinct controller, then to the store
    /// when requested. The store is discarded whenever applyStoredConfiguration is true, even if it
    /// was not used.
    /// </summary>
    private void ApplyConfiguration(ISimpleVideoViewModel next, ISimpleVideoViewModel current, bool applyStoredConfiguration)
    {
      Parameter.RequiresNotNull(next.StreamController);

      if (current.StreamController != null && current.StreamController != next.StreamController)
      {
        next.StreamController.PtzState = current.StreamController.PtzState;
      }
      else if (applyStoredConfiguration && store != null)
      {
        next.StreamController.PtzState = store.PtzState;
      }

      if (applyStoredConfiguration)
        store = null;
    }

    /// <summary>
    /// Used when no child is visible; the store is applied and discarded.
    /// </summary>
    private void ApplyConfiguration(ISimpleVideoViewModel next)
    {
      Parameter.RequiresNotNull(next.StreamController);
      if (store == null)
        return;

      next.StreamController.PtzState = store.PtzState;
      store = null;
    }

    private void UpdateVisibility(IStreamController streamController)
    {
      lock (syncObject)
      {
        // If the controller no longer belongs to any child because it was closed meanwhile,
        // nothing changes.
        var current = Children.FirstOrDefault(c => c.StreamController == streamController);
        if (current == null)
          return;

        // Stream opening has completed
        current.IsStreamOpening = false;

        CurrentRenderSurfaceId = current.RenderSurfaceId;

        foreach (var child in Children.Where(c => c != current))
        {
          child.Visibility = Visibility.Hidden;

          // Skipped if the child became visible again or began opening another stream within the
          // 500 ms, so a newer stream is not torn down.
          DelayedRun(() =>
          {
            lock (syncObject)
            {
              if (child.Visibility == Visibility.Visible || child.IsStreamOpening)
                return;

              CloseChild(child);
            }
          }, 500);
        }

        // The new child is shown only after the others are hidden.
        current.Visibility = Visibility.Visible;
      }
    }

    private static void DelayedRun(Action action, int delay)
    {
      Task.Run(async () =>
      {
        await Task.Delay(delay);
        action();
      }).CrashOnFaulted();
    }

    private void ChildOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
    {
      if (args.PropertyName == "RenderSurfaceId")
      {
        UpdateIsInitialized();
        return;
      }

      if (args.PropertyName == "VideoSurfaceSize")
      {
        // The one child that should report back its surface size is the one visible to the users
        var simpleVideoViewModel = sender as ISimpleVideoViewModel;
        // Only the visible child's surface size is reported.
        if (simpleVideoViewModel is not { Visibility: Visibility.Visible })
        {
          return;
        }

        VideoSurfaceSize = simpleVideoViewModel.VideoSurfaceSize;
      }
    }

    /// <summary>
    /// Only the first Paused or Playing transition counts. Unsubscribing ensures the swap runs once
    /// per stream, and UpdateVisibility runs off this thread.
    /// </summary>
    private void StreamControllerOnStateChanged(object sender, GraphStateChangedEventArgs args)
    {
      if (sender is not IStreamController controller || args.State != FilterGraphState.Paused && args.State != FilterGraphState.Playing)
        return;

      controller.StateChanged -= StreamControllerOnStateChanged;
      Task.Run(() => UpdateVisibility(controller)).CrashOnFaulted();
    }
  }

  /// <summary>
  /// Holds audio fields and PtzState, but only PtzState is read back by SmoothVideoViewModel.
  /// </summary>
  public class StoredStreamConfiguration
  {
    public bool HasAudio { get; set; }

    public bool IsMuted { get; set; }

    public int Volume { get; set; }

    public PtzState PtzState { get; set; }
  }
}
