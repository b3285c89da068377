/*
 * Per-camera PTZ front end that turns each request into a command and runs the commands one after
 * another on a chain of tasks. Commands wait in a queue that holds at most one entry per command
 * type. A burst of move requests therefore collapses into the latest one while an earlier command
 * is still running. Step zooms are debounced: steps arriving within 100 ms are summed and sent as
 * one zoom command. Timed continuous zoom uses a timer that later sends a zero-speed zoom to stop
 * the camera.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common;
using Client.LiveView.Ptz.Private.Commands;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Ptz;

namespace Client.LiveView.Ptz.Private
{
  public class PtzClientController : IPtzClientController, IDisposable
  {
    /// <summary>
    /// Debounce window for Zoom; each new step call restarts it.
    /// </summary>
    private static readonly TimeSpan ZoomDelay = TimeSpan.FromMilliseconds(100);
    private static readonly Task CompletedTask = TaskEx2.FromIsCompleted();

    private readonly IPtzClientCommandProvider ptzClientCommandProvider;
    private readonly IServerInformationService serverInformationService;
    private readonly IdDto cameraIdDto;
    private readonly List<IPtzClientCommand> commandQueue = new List<IPtzClientCommand>();
    private readonly ServerId serverId;
    private readonly object syncRoot = new object();
    /// <summary>
    /// Tail of the execution chain; each queued command appends one continuation here, which keeps
    /// execution strictly sequential.
    /// </summary>
    private Task lastTask = CompletedTask;
    /// <summary>
    /// Running sum of pending zoom steps, reset to zero once the zoom command has been queued.
    /// </summary>
    private int zoomSteps;
    /// <summary>
    /// A task that is never started, so it counts as incomplete until the first Zoom call replaces
    /// it.
    /// </summary>
    private Task zoomTask = new Task(() =>
    {
    });
    private System.Timers.Timer stopZoomTimer;
    private CancellationTokenSource cts = new CancellationTokenSource();

    public PtzClientController(
      IPtzClientCommandProvider ptzClientCommandProvider,
      IServerInformationService serverInformationService,
      ServerId serverId,
      int cameraId)
    {
      this.ptzClientCommandProvider = ptzClientCommandProvider;
      this.serverInformationService = serverInformationService;
      this.serverId = serverId;
      this.cameraIdDto = new IdDto(serverId, cameraId);
      this.stopZoomTimer = new System.Timers.Timer();
      this.stopZoomTimer.Enabled = false;
      this.stopZoomTimer.Elapsed += this.StopContinuesZoom;
    }

    public bool IsServerConnected
    {
      get
      {
        return this.serverInformationService.IsConnected(this.serverId);
      }
    }

    public void Move(Direction direction)
    {
      this.ExecuteCommand(this.ptzClientCommandProvider.CreateMoveCommand(this.cameraIdDto, direction));
    }

    public void Zoom(int steps)
    {
      // Example: Zoom(2) then Zoom(-1) within 100 ms cancels the first delay and sends a single
      // zoom of 1 step.
      this.zoomSteps += steps;
      Log.Info("Zoom " + steps);
      this.zoomTask = this.DelayZoomCommandAsync();
    }

    public void Center(System.Windows.Point point, uint imageWidth, uint imageHeight)
    {
      this.ExecuteCommand(this.ptzClientCommandProvider.CreateCenterCommand(this.cameraIdDto, point, imageWidth, imageHeight));
    }

    public void ZoomToArea(System.Windows.Point centerPoint, uint zoomFactor, uint imageWidth, uint imageHeight)
    {
      this.ExecuteCommand(this.ptzClientCommandProvider.CreateZoomToAreaCommand(this.cameraIdDto, centerPoint, zoomFactor, imageWidth, imageHeight));
    }

    public void ContinuousPanAndTilt(int panSpeed, int tiltSpeed)
    {
      this.ExecuteCommand(this.ptzClientCommandProvider.CreateContinuousPanAndTiltCommand(this.cameraIdDto, panSpeed, tiltSpeed));
    }

    public void ContinuousTraverse(int traverseSpeed)
    {
      this.ExecuteCommand(this.ptzClientCommandProvider.CreateContinuousTraverseCommand(this.cameraIdDto, traverseSpeed));
    }

    public void ContinuousZoom(int speed, double duration)
    {
      // Stopping first restarts the countdown, so a new call replaces the previous duration;
      // Interval is in milliseconds.
      this.stopZoomTimer.Stop();
      this.ContinuousZoom(speed);
      this.stopZoomTimer.Interval = duration;
      this.stopZoomTimer.Start();
    }

    public void ContinuousZoom(int speed)
    {
      // Speed zero means stop, so a pending timed stop is no longer needed.
      if (speed == 0)
      {
        this.stopZoomTimer.Stop();
      }

      this.ExecuteCommand(this.ptzClientCommandProvider.CreateContinuousZoomCommand(this.cameraIdDto, speed));
    }

    public void ContinuousFocus(int speed)
    {
      this.ExecuteCommand(this.ptzClientCommandProvider.CreateContinuousFocusCommand(this.cameraIdDto, speed));
    }

    public void GotoPreset(string presetName, string presetToken, bool includeAuditLog = true)
    {
      this.ExecuteCommand(this.ptzClientCommandProvider.CreateGoToPresetCommand(this.cameraIdDto, presetName, presetToken, includeAuditLog));
    }

    public void RefreshPresets()
    {
      this.ExecuteCommand(this.ptzClientCommandProvider.CreateRefreshPresetsCommand(this.cameraIdDto));
    }

    public void Focus(int steps)
    {
      this.ExecuteCommand(this.ptzClientCommandProvider.CreateFocusCommand(this.cameraIdDto, steps));
    }

    public void Autofocus(OnOff onOff)
    {
      this.ExecuteCommand(this.ptzClientCommandProvider.CreateAutoFocusCommand(this.cameraIdDto, onOff));
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (!disposing)
      {
        return;
      }

      // Task.Dispose throws on a task that has not completed, hence the check.
      if (this.zoomTask != null && this.zoomTask.IsCompleted)
      {
        this.zoomTask.Dispose();
      }

      if (this.stopZoomTimer != null)
      {
        this.stopZoomTimer.Stop();
        // Queues a stop-zoom command before the timer is released; it must run while stopZoomTimer
        // is still set, because ContinuousZoom calls Stop on it.
        this.ContinuousZoom(0);
        this.stopZoomTimer.Elapsed -= this.StopContinuesZoom;
        this.stopZoomTimer.Dispose();
        this.stopZoomTimer = null;
      }

      if (this.cts != null)
      {
        // Cancelling ends any pending zoom delay, so no zoom command is queued after disposal.
        this.cts.Cancel();
        this.cts.Dispose();
      }
    }

    private void StopContinuesZoom(object sender, System.Timers.ElapsedEventArgs e)
    {
      this.ContinuousZoom(0);
    }

    private void ExecuteCommand(IPtzClientCommand command)
    {
      lock (this.syncRoot)
      {
        Type commandType = command.GetType();
        // The same concrete type means the same operation, e.g. two moves; the newer command
        // overwrites the waiting one in place and keeps its queue position.
        int queuedSameTypeIndex = this.commandQueue.FindIndex(item => item.GetType() == commandType);
        if (queuedSameTypeIndex != -1)
        {
          this.commandQueue[queuedSameTypeIndex] = command; // replace
        }
        else
        {
          this.commandQueue.Add(command);
          // Only new entries get a continuation, so continuations and queued items stay one to
          // one, and each continuation pops the head. The previous task's outcome is ignored, so a
          // faulted command does not break the chain. Unwrap makes lastTask finish only when the
          // command's async work finishes.
          this.lastTask = this.lastTask.ContinueWith(previousTask => this.ExecuteQueuedCommandAsync()).Unwrap();
        }
      }
    }

    private async Task ExecuteQueuedCommandAsync()
    {
      IPtzClientCommand command;
      lock (this.syncRoot)
      {
        // Protects the one-to-one count; normally the queue holds an item at this point.
        if (!this.commandQueue.Any())
        {
          return;
        }

        command = this.commandQueue.First();
        this.commandQueue.RemoveAt(0);
      }

      await command.ExecuteAsync();
    }

    private async Task DelayZoomCommandAsync()
    {
      // zoomTask still refers to the previous debounce run here, because Zoom assigns the new task
      // only after this method returns at its first await.
      if (!this.zoomTask.IsCompleted)
      {
        this.cts.Cancel();
        this.cts = new CancellationTokenSource();
      }

      try
      {
        await Task.Delay(ZoomDelay, this.cts.Token);
        Log.Info("Send zoom " + this.zoomSteps);
        // ExecuteCommand runs on the application dispatcher thread, and the step sum is read at
        // that moment.
        System.Windows.Application.Current.Dispatcher.Invoke(() =>
        {
          this.ExecuteCommand(this.ptzClientCommandProvider.CreateZoomCommand(this.cameraIdDto, this.zoomSteps));
        });

        this.zoomSteps = 0;
      }
      catch (OperationCanceledException)
      {   // We don't want cancelled tasks to produce ugly warnings
      }
    }
  }
}
