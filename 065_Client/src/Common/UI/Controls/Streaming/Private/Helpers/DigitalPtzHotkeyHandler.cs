/*
 * Runs digital pan, tilt and zoom from named hotkeys on a WPF element. Each trigger first checks,
 * through the UI dispatcher, that the handler is enabled and the element loaded. Pan, tilt and
 * zoom keys then start a repeating action through the continuous hotkey service, while
 * restore-zoom runs once on the UI thread. The continuous action is cancelled when the handler is
 * disabled or the element unloads. Initialize subscribes to the hotkey and Unloaded events and
 * Uninitialize removes them, so the two must be paired.
 */
namespace Client.Common.UI.Controls.Streaming.Private.Helpers
{

  using System;
  using System.Windows;
  using System.Windows.Threading;
  using Telvonex.Core.Contracts;
  using Telvonex.Core.Logging;
  using Telvonex.Core.Threading.CrashOnFaulted;
  using Telvonex.DependencyInjection;
  using Telvonex.UI.UIDispatcher;
  using Client.Application.Hotkey;
  using Client.Application.Hotkey.Settings;

  /// <summary>
  /// HotkeyHandler for handling the digital zoom/pan hotkeys.
  /// </summary>
  internal class DigitalPtzHotkeyHandler
  {
    private readonly FrameworkElement    associatedObject;
    private readonly IDigitalPtzService  digitalPtzService;
    private readonly IDispatcherService  dispatcherService;
    private readonly IHotkeyService      hotkeyService;
    private readonly IHotkeyContinuousService hotkeyContinuousService;
    private readonly ILog                log = Log.Create();
    /// <summary>
    /// Backing field for IsEnabled; the setter has a side effect, so this is not an auto-property.
    /// </summary>
    private bool enabled;

    /// <summary>
    /// Initializes a new instance of the <see cref="DigitalPtzHotkeyHandler"/> class.
    /// </summary>
    /// <param name="associatedObject">Element to interact with.</param>
    /// <param name="digitalPtzService">Zoom and pan service</param>
    internal DigitalPtzHotkeyHandler(FrameworkElement associatedObject, IDigitalPtzService digitalPtzService)
    {
      Parameter.RequiresNotNull(associatedObject,     nameof(associatedObject));
      Parameter.RequiresNotNull(digitalPtzService, nameof(digitalPtzService));

      this.associatedObject   = associatedObject;
      this.digitalPtzService  = digitalPtzService;
      this.hotkeyService      = ServiceResolver.Resolve<IHotkeyService>();
      this.hotkeyContinuousService = ServiceResolver.Resolve<IHotkeyContinuousService>();
      this.dispatcherService  = ServiceResolver.Resolve<IDispatcherService>();
    }

    public bool IsEnabled
    {
      get => this.enabled;
      set
      {
        /* If disabled, cancel any ongoing continuous action */
        if (!value)
        {
          this.hotkeyContinuousService.CancelOperation();
        }
        this.enabled = value;
      }
    }

    public void Initialize()
    {
      this.associatedObject.Unloaded             += this.OnUnloaded;
      this.hotkeyService.HotkeyTriggered += this.OnHotkeyTriggered;
    }

    public void Uninitialize()
    {
      this.associatedObject.Unloaded             -= this.OnUnloaded;
      this.hotkeyService.HotkeyTriggered -= this.OnHotkeyTriggered;
    }

    private void OnUnloaded(Object sender, RoutedEventArgs routedEventArgs)
    {
      // Stops a held-key action from continuing to drive an element that has been unloaded.
      hotkeyContinuousService.CancelOperation();
    }

    private void OnHotkeyTriggered(Object sender, HotkeyEventArgs e)
    {
      var notReady = false; // Local flag to indicate if hotkeys should be ignored.

      // Ensure dispatching on UI thread, hotkeys may originate from another thread.
      this.dispatcherService.DispatchOnUIThread(() =>
      {
        // IsEnabled and IsLoaded are read inside the dispatched delegate, and notReady is checked
        // after DispatchOnUIThread returns.
        notReady = !this.IsEnabled || (this.associatedObject?.IsLoaded != true);
      });

      if (notReady)
      {
        // The log message reads IsEnabled and IsLoaded again, outside the dispatcher.
        log.Trace(() => $"Hotkey '{e.Name}' ignored: IsEnabled={this.IsEnabled}, IsLoaded={this.associatedObject?.IsLoaded}");
        return;
      }

      // Names not listed here leave the event unhandled.
      switch (e.Name)
      {
        case HotkeyName.PtzPanLeft:
          // The event is marked handled before the action starts. DoWhileAsync receives the hotkey
          // name, the per-step action and 16, and CrashOnFaulted is attached to the returned task
          // instead of awaiting it.
          e.SetHandled();
          // PanAndTilt gets (0,-1) for left and (0,1) for right; the tilt cases below use (1,0)
          // for down and (-1,0) for up.
          this.hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzPanLeft, () => this.digitalPtzService.PanAndTilt(0, -1, this.associatedObject), 16).CrashOnFaulted();
          break;
        case HotkeyName.PtzPanRight:
          e.SetHandled();
          this.hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzPanRight, () => this.digitalPtzService.PanAndTilt(0, 1, this.associatedObject), 16).CrashOnFaulted();
          break;
        case HotkeyName.PtzTiltDown:
          e.SetHandled();
          this.hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzTiltDown, () => this.digitalPtzService.PanAndTilt(1, 0, this.associatedObject), 16).CrashOnFaulted();
          break;
        case HotkeyName.PtzTiltUp:
          e.SetHandled();
          this.hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzTiltUp, () => this.digitalPtzService.PanAndTilt(-1, 0, this.associatedObject), 16).CrashOnFaulted();
          break;
        case HotkeyName.PtzZoomIn:
          e.SetHandled();
          this.hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzZoomIn, () => this.digitalPtzService.ZoomIn(this.associatedObject), 16).CrashOnFaulted();
          break;
        case HotkeyName.PtzZoomOut:
          e.SetHandled();
          this.hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzZoomOut, () => this.digitalPtzService.ZoomOut(this.associatedObject), 16).CrashOnFaulted();
          break;
        case HotkeyName.PtzRestoreZoom:
          // Restore is a single step, not a continuous action, and is sent to the UI thread like
          // the readiness check.
          this.dispatcherService.DispatchOnUIThread(() => { this.digitalPtzService.RestoreZoom(); });
          e.SetHandled();
          break;
      }
    }
  }
}
