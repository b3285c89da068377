/*
 * Turns raw filter graph event notifications into calls to a fixed set of callbacks supplied at
 * construction. Events arriving off the thread that created the object are re-posted to its
 * dispatcher, so every callback runs on that thread. Codes are cast to GraphEventCode and grouped:
 * error codes go to the error callback, others to their own callback with param1 decoded as a flag
 * or state. Any callback may be null and is then skipped, and codes outside the switch are only
 * logged.
 */
namespace Telvonex.MediaEngine.Streaming.Events
{
    using System;
    using System.Windows.Threading;

    using Telvonex.Core.Logging;
    using Telvonex.MediaEngine.Streaming.Data;

    using Log = Telvonex.Core.Logging.Log;

    internal class GraphEventPropagator : DispatcherObject, IGraphEventPropagator
    {
        public GraphEventPropagator(
            Action<bool> onBufferingChanged,
            Action<GraphEventCode, int> onGraphError,
            Action onMediaEnded,
            Action onQualityChanged,
            Action onSourceFilterReconnectionFailed,
            Action onDeviceReinitializationFailed,
            Action<FilterGraphState> onGraphStateChanged,
            Action<bool> onStepCompleted)
        {
            this.OnBufferingChanged = onBufferingChanged;
            this.OnGraphError = onGraphError;
            this.OnMediaEnded = onMediaEnded;
            this.OnQualityChanged = onQualityChanged;
            this.OnSourceFilterReconnectionFailed = onSourceFilterReconnectionFailed;
            this.OnDeviceReinitializationFailed = onDeviceReinitializationFailed;
            this.OnGraphStateChanged = onGraphStateChanged;
            this.OnStepCompleted = onStepCompleted;
        }

        public Action<bool> OnBufferingChanged { get; }

        public Action<GraphEventCode, int> OnGraphError { get; }

        public Action OnMediaEnded { get; }

        public Action OnQualityChanged { get; }

        public Action OnSourceFilterReconnectionFailed { get; }

        public Action OnDeviceReinitializationFailed { get; }

        public Action<FilterGraphState> OnGraphStateChanged { get; }

        public Action<bool> OnStepCompleted { get; }

        public void GraphEvent(int eventCode, int param1, int param2)
        {
            // Re-posting with BeginInvoke returns at once without waiting; the same arguments are
            // handled again on the dispatcher thread.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => this.GraphEvent(eventCode, param1, param2)));
                return;
            }

            var code = (GraphEventCode)eventCode;

            // Only param1 is logged, in hex; param2 is not used by any case.
            Log.Trace($"GraphEvent - evCode={code}, param1=0x{param1:X}");

            switch (code)
            {
                case GraphEventCode.Complete:
                    this.OnMediaEnded?.Invoke();
                    break;
                case GraphEventCode.ErrorAbort:
                case GraphEventCode.ErrorStillPlaying:
                case GraphEventCode.StreamErrorStillPlaying:
                case GraphEventCode.StreamErrorStopped:
                case GraphEventCode.VideoMixingRendererReconnectionFailed:
                    // For these codes param1 is passed through as the error code.
                    this.OnGraphError?.Invoke(code, param1);
                    break;
                case GraphEventCode.QualityChange:
                    this.OnQualityChanged?.Invoke();
                    break;
                case GraphEventCode.BufferingData:
                    // Any nonzero param1 means buffering has begun; zero means it has ended.
                    this.OnBufferingChanged?.Invoke(param1 != 0);
                    break;
                case GraphEventCode.StepComplete:
                    // A nonzero param1 is reported as true, the flag that
                    // FrameStepCompletedEventArgs carries as canceled.
                    this.OnStepCompleted?.Invoke(param1 != 0);
                    break;
                case GraphEventCode.StateChange:
                    // param1 is cast directly to the graph state value.
                    this.OnGraphStateChanged?.Invoke((FilterGraphState)param1);
                    break;
                case GraphEventCode.CameraStationNoConnection:
                    Log.Debug("ACSNoConnection Received");
                    this.OnSourceFilterReconnectionFailed?.Invoke();
                    break;
                case GraphEventCode.DeviceReinitializationFailed:
                    Log.Warn("Telvonex Video Renderer failed to reinitialize after a device was lost.");
                    this.OnDeviceReinitializationFailed?.Invoke();
                    break;
                case GraphEventCode.UserAbort:
                case GraphEventCode.SoundDeviceOutError:
                case GraphEventCode.EventHandlingFailed:
                    // These codes carry no usable error code, so zero is passed.
                    this.OnGraphError?.Invoke(code, 0);
                    break;
            }
        }
    }
}
