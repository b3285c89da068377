/*
 * Serializes PTZ commands for one camera. Each request gets a command from the provider and enters
 * a queue that holds at most one pending command per command type, so a newer request of the same
 * type replaces an older one that has not run yet. Commands run one after another because each
 * dequeue run is chained onto the previous task while the lock is held. Step zoom requests are
 * summed and sent only after a 100 ms quiet period, and a timer ends timed continuous zoom by
 * sending speed zero.
 */
namespace Client.Views.Cameras.Private
{
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;

    using Client.Views.Cameras.Private.Commands;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Timers;
    using System.Windows;

    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Ptz;

    using Timer = System.Timers.Timer;

    public class PtzClientController : IPtzClientController, IDisposable
    {
        /// <summary>
        /// Starting value of lastTask, so the first queued command chains onto it.
        /// </summary>
        private static readonly Task CompletedTask = TaskEx2.FromIsCompleted();

        /// <summary>
        /// Quiet period for step zoom: Zoom calls less than 100 ms apart are merged into one
        /// command.
        /// </summary>
        private static readonly TimeSpan ZoomDelay = TimeSpan.FromMilliseconds(100);

        private readonly IdDto cameraIdDto;

        /// <summary>
        /// Pending commands, at most one per concrete type. The list and lastTask are only changed
        /// under syncRoot.
        /// </summary>
        private readonly List<IPtzClientCommand> commandQueue = new List<IPtzClientCommand>();

        private readonly object syncRoot = new object();

        /// <summary>
        /// Cancels the pending zoom delay. It is replaced with a new source whenever a delay is
        /// interrupted.
        /// </summary>
        private CancellationTokenSource cts = new CancellationTokenSource();

        private IPtzClientCommandProvider ptzClientCommandProvider;

        private Timer stopZoomTimer;

        private Task lastTask = CompletedTask;

        /// <summary>
        /// Starts as a task that is never started, so IsCompleted is false on the first Zoom call.
        /// That call therefore cancels the initial source and replaces it.
        /// </summary>
        private Task zoomTask = new Task(() => { });

        private IServerInformationService serverInformationService;

        private ServerId serverId;

        /// <summary>
        /// Sum of zoom steps since the last zoom command was sent. It is reset to 0 after each
        /// send.
        /// </summary>
        private int zoomSteps = 0;

        public PtzClientController(IPtzClientCommandProvider ptzClientCommandProvider, IServerInformationService serverInformationService, ServerId serverId, int cameraId)
        {
            this.ptzClientCommandProvider = ptzClientCommandProvider;
            this.serverInformationService = serverInformationService;
            this.serverId = serverId;
            cameraIdDto = new IdDto((Guid)serverId, cameraId);
            // The timer starts disabled, and only the timed ContinuousZoom overload starts it.
            stopZoomTimer = new System.Timers.Timer { Enabled = false };
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so this stop reaches
            // ExecuteCommand off the UI thread. The lock covers that.
            stopZoomTimer.Elapsed += StopContinuesZoom;
        }

        /// <summary>
        /// Evaluated anew on every read, so it follows the current connection state.
        /// </summary>
        public bool IsServerConnected => serverInformationService.IsConnected(serverId);

        public void Move(Direction direction)
        {
            ExecuteCommand(ptzClientCommandProvider.CreateMoveCommand(cameraIdDto, direction));
        }

        public void Zoom(int steps)
        {
            // Steps add up: Zoom(2) and then Zoom(-1) within 100 ms send one zoom command of 1
            // step.
            zoomSteps += steps;
            Log.Info("Zoom " + steps);
            zoomTask = DelayZoomCommandAsync();
        }

        public void Center(Point point, uint imageWidth, uint imageHeight)
        {
            ExecuteCommand(ptzClientCommandProvider.CreateCenterCommand(cameraIdDto, point, imageWidth, imageHeight));
        }

        public void ZoomToArea(Point centerPoint, uint zoomFactor, uint imageWidth, uint imageHeight)
        {
            ExecuteCommand(ptzClientCommandProvider.CreateZoomToAreaCommand(cameraIdDto, centerPoint, zoomFactor, imageWidth, imageHeight));
        }

        public void ContinuousPanAndTilt(int panSpeed, int tiltSpeed)
        {
            ExecuteCommand(ptzClientCommandProvider.CreateContinuousPanAndTiltCommand(cameraIdDto, panSpeed, tiltSpeed));
        }

        public void ContinuousTraverse(int traverseSpeed)
        {
            ExecuteCommand(ptzClientCommandProvider.CreateContinuousTraverseCommand(cameraIdDto, traverseSpeed));
        }

        /// <summary>
        /// Stops any running countdown, sends the zoom, then re-arms the timer so zoom stops after
        /// duration milliseconds. A repeated call restarts the countdown. duration must be
        /// positive, because the timer Interval rejects zero or negative values.
        /// </summary>
        public void ContinuousZoom(int speed, double duration)
        {
            stopZoomTimer.Stop();
            ContinuousZoom(speed);
            stopZoomTimer.Interval = duration;
            stopZoomTimer.Start();
        }

        public void ContinuousZoom(int speed)
        {
            // Speed zero means stop, so any timed stop still pending is no longer needed.
            if (speed == 0)
            {
                stopZoomTimer.Stop();
            }

            ExecuteCommand(ptzClientCommandProvider.CreateContinuousZoomCommand(cameraIdDto, speed));
        }

        public void ContinuousFocus(int speed)
        {
            ExecuteCommand(ptzClientCommandProvider.CreateContinuousFocusCommand(cameraIdDto, speed));
        }

        public void GotoPreset(string presetName, string presetToken, bool includeAuditLog = true)
        {
            ExecuteCommand(ptzClientCommandProvider.CreateGoToPresetCommand(cameraIdDto, presetName, presetToken, includeAuditLog));
        }

        public void RefreshPresets()
        {
            ExecuteCommand(ptzClientCommandProvider.CreateRefreshPresetsCommand(cameraIdDto));
        }

        public void Focus(int steps)
        {
            ExecuteCommand(ptzClientCommandProvider.CreateFocusCommand(cameraIdDto, steps));
        }

        public void Autofocus(OnOff onOff)
        {
            ExecuteCommand(ptzClientCommandProvider.CreateAutoFocusCommand(cameraIdDto, onOff));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            // Only a finished zoom task is disposed here. A delay still pending is cancelled
            // through cts below.
            if (zoomTask != null && zoomTask.IsCompleted)
            {
                zoomTask.Dispose();
            }

            if (stopZoomTimer != null)
            {
                stopZoomTimer.Stop();
                ContinuousZoom(0); // Ensure there is no dangling ContinuousZoom
                stopZoomTimer.Elapsed -= StopContinuesZoom;
                stopZoomTimer.Dispose();
                stopZoomTimer = null;
            }

            if (cts != null)
            {
                // Cancels a pending zoom delay, so its merged zoom is never sent.
                cts.Cancel();
                cts.Dispose();
            }
        }

        /// <summary>
        /// Elapsed handler, run when the timed continuous zoom duration has passed.
        /// </summary>
        private void StopContinuesZoom(object sender, ElapsedEventArgs e)
        {
            ContinuousZoom(0);
        }

        private void ExecuteCommand(IPtzClientCommand command)
        {
            lock (syncRoot)
            {
                var commandType = command.GetType();
                // Matching is by concrete type, not by arguments. A newer Move replaces a queued
                // Move in place and keeps its queue position. No extra run is scheduled, because
                // the replaced entry already has one.
                var commandQueueIndex = commandQueue.FindIndex(item => item.GetType() == commandType);
                if (commandQueueIndex != -1)
                {
                    commandQueue[commandQueueIndex] = command;
                    return;
                }

                commandQueue.Add(command);

                // Each added command schedules exactly one dequeue run after the previous one.
                // Unwrap makes lastTask finish only when that command's ExecuteAsync has finished,
                // so commands never overlap.
                lastTask = lastTask.ContinueWith(previousTask => ExecuteQueuedCommandAsync()).Unwrap();
            }
        }

        private async Task ExecuteQueuedCommandAsync()
        {
            IPtzClientCommand command;
            lock (syncRoot)
            {
                if (!commandQueue.Any())
                {
                    return;
                }

                // Takes the oldest command. It is removed under the lock but executed outside it,
                // so new requests can be queued while it runs.
                command = commandQueue.First();
                commandQueue.RemoveAt(0);
            }

            await command.ExecuteAsync();
        }

        private async Task DelayZoomCommandAsync()
        {
            if (!zoomTask.IsCompleted)
            {
                // A previous delay is still running. Cancelling it drops that pending send, and
                // the fresh source serves this call.
                cts.Cancel();
                cts = new CancellationTokenSource();
            }

            try
            {
                // If a later Zoom call or Dispose cancels the token, this throws
                // OperationCanceledException, which is caught below, so nothing is sent.
                await Task.Delay(ZoomDelay, cts.Token);

                Log.Info("Send zoom " + zoomSteps);
                // Queues the command synchronously on the WPF dispatcher thread. It carries the
                // summed total, not only the last call's steps.
                Application.Current.Dispatcher.Invoke(() => { ExecuteCommand(ptzClientCommandProvider.CreateZoomCommand(cameraIdDto, zoomSteps)); });
                // Reset after sending, so steps added later start a new total.
                zoomSteps = 0;
            }
            catch (OperationCanceledException)
            {
                
            }
        }
    }
}
