namespace Telvonex.MediaEngine.Streaming.Events
{
    using global::Telvonex.MediaEngine.Streaming.Data;
    using System;

    /// <summary>
    /// Turns raw graph event codes into typed callbacks for the stream controller.
    /// </summary>
    internal interface IGraphEventPropagator
    {
        /// <summary>
        /// Gets the callback for when the graph is buffering data. It can be used as a workaround
        /// to allow calls to stream control while being in intermediate state and avoiding blocking.
        /// </summary>
        Action<bool> OnBufferingChanged { get; }

        /// <summary>
        /// Gets the callback for when the graph has issued an error.
        /// </summary>
        Action<GraphEventCode, int> OnGraphError { get; }

        /// <summary>
        /// Gets the callback for when the graph has ended.
        /// </summary>
        Action OnMediaEnded { get; }

        /// <summary>
        /// Gets callback for when dewarping quality has been changed.
        /// </summary>
        Action OnQualityChanged { get; }

        /// <summary>
        /// Action called when the source filter fails to reconnect.
        /// </summary>
        Action OnSourceFilterReconnectionFailed { get; }

        /// <summary>
        /// Action called when the device reinitialization fails.
        /// </summary>
        Action OnDeviceReinitializationFailed { get; }

        /// <summary>
        /// Gets the callback for when the stream controller has changed its state.
        /// </summary>
        Action<FilterGraphState> OnGraphStateChanged { get; }

        /// <summary>
        /// Get callback for when stepping is completed. After the graph i paused and ms forward
        /// in time, this callback is called.
        /// </summary>
        Action<bool> OnStepCompleted { get; }

        /// <summary>
        /// Handles an event raised by the graph.
        /// </summary>
        /// <param name="eventCode">The graph event code.</param>
        /// <param name="param1">The first event parameter.</param>
        /// <param name="param2">The second event parameter.</param>
        void GraphEvent(int eventCode, int param1, int param2);
    }
}
