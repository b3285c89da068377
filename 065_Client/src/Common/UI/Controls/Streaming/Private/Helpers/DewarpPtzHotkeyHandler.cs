/*
 * Turns PTZ hotkeys into pan, tilt and zoom steps on the dewarp controller of whichever stream
 * controller is currently assigned. Initialize subscribes to the hotkey service's HotkeyTriggered
 * event and Uninitialize removes that subscription, so the two calls must be paired. While
 * IsEnabled is false, every hotkey is traced and left unhandled. Otherwise, each of the six move
 * hotkeys is handed to the continuous hotkey service with a fixed step, and the restore hotkey
 * resets zoom once.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.DependencyInjection;
using Telvonex.MediaEngine.Dewarp;
using Telvonex.MediaEngine.Streaming;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;

namespace Client.Common.UI.Controls.Streaming.Private.Helpers
{
  /// <summary>
  /// Class for handling dewarp PTZ related Hotkeys.
  /// </summary>
  internal class DewarpPtzHotkeyHandler
  {
    /// <summary>
    /// Pan and tilt step passed on each repeated action. The sign picks the direction: left and
    /// down use -2.5, right and up use +2.5.
    /// </summary>
    private const double HotkeyPanTiltAmount = 2.5;
    /// <summary>
    /// Zoom step: zoom in uses +0.5 and zoom out uses -0.5.
    /// </summary>
    private const double HotkeyZoomAmount = 0.5;
    private readonly ILog log = Log.Create();
    private readonly IHotkeyService hotkeyService;
    private readonly IHotkeyContinuousService hotkeyContinuouService;

    /// <summary>
    /// Initializes a new instance of the <see cref="DewarpPtzHotkeyHandler" /> class.
    /// </summary>
    internal DewarpPtzHotkeyHandler()
    {
      // Both services are resolved once at construction, so they must be registered before a
      // handler is created.
      this.hotkeyService = ServiceResolver.Resolve<IHotkeyService>();
      this.hotkeyContinuouService = ServiceResolver.Resolve<IHotkeyContinuousService>();
    }

    public bool IsEnabled { get; set; }

    public IStreamController StreamController { get; set; }

    /// <summary>
    /// Read anew inside each action rather than cached, so replacing StreamController while a key
    /// is held redirects later steps. When either StreamController or its DewarpController is null,
    /// the actions do nothing.
    /// </summary>
    private IDewarpController DewarpController => this.StreamController?.DewarpController;

    public void Initialize()
    {
      // Subscribing a second time without Uninitialize adds the handler again, so each hotkey
      // would then be processed twice.
      this.hotkeyService.HotkeyTriggered += this.OnHotkeyTriggered;
    }

    public void Uninitialize()
    {
      this.hotkeyService.HotkeyTriggered -= this.OnHotkeyTriggered;
    }

    private void OnHotkeyTriggered(object sender, HotkeyEventArgs e)
    {
      if (!IsEnabled)
      {
        // The event is not marked handled here, so other listeners can still act on the hotkey.
        log.Trace(() => $"Hotkey '{e.Name}' ignored: IsEnabled={IsEnabled}");
        return;
      }

      // Names not listed below fall through without SetHandled.
      switch (e.Name)
      {
        case HotkeyName.PtzPanLeft:
          {
            // The returned task is not awaited. The handler returns at once and marks the event
            // handled while the service goes on running the action for the PtzPanLeft hotkey.
            this.hotkeyContinuouService.DoWhileAsync(HotkeyName.PtzPanLeft, () => this.DewarpController?.Pan(-HotkeyPanTiltAmount), 50).CrashOnFaulted();
            e.SetHandled();
            break;
          }

        case HotkeyName.PtzPanRight:
          {
            this.hotkeyContinuouService.DoWhileAsync(HotkeyName.PtzPanRight, () => this.DewarpController?.Pan(HotkeyPanTiltAmount), 50).CrashOnFaulted();
            e.SetHandled();
            break;
          }

        case HotkeyName.PtzTiltUp:
          {
            this.hotkeyContinuouService.DoWhileAsync(HotkeyName.PtzTiltUp, () => this.DewarpController?.Tilt(HotkeyPanTiltAmount), 50).CrashOnFaulted();
            e.SetHandled();
            break;
          }

        case HotkeyName.PtzTiltDown:
          {
            this.hotkeyContinuouService.DoWhileAsync(HotkeyName.PtzTiltDown, () => this.DewarpController?.Tilt(-HotkeyPanTiltAmount), 50).CrashOnFaulted();
            e.SetHandled();
            break;
          }

        case HotkeyName.PtzZoomIn:
          {
            hotkeyContinuouService.DoWhileAsync(HotkeyName.PtzZoomIn, () => this.DewarpController?.Zoom(HotkeyZoomAmount), 50).CrashOnFaulted();
            e.SetHandled();
            break;
          }

        case HotkeyName.PtzZoomOut:
        {
          this.hotkeyContinuouService.DoWhileAsync(HotkeyName.PtzZoomOut, () => this.DewarpController?.Zoom(-HotkeyZoomAmount), 50).CrashOnFaulted();
            e.SetHandled();
            break;
        }

        // Unlike the move hotkeys, the zoom reset is applied once and not handed to the continuous
        // service.
        case HotkeyName.PtzRestoreZoom:
          this.DewarpController?.ResetZoom();
          e.SetHandled();
          break;
      }
    }
  }
}
