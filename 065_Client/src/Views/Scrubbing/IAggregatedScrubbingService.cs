namespace Client.Views.Scrubbing
{
    using System;
    using System.Collections.Generic;
    using Client.Common.Cameras.Data;

    /// <summary>
    /// Shares scrubbing across tabs. Each registration key is tied to the tab that made it, so
    /// frames are only sent to tabs that are scrubbing.
    /// </summary>
    public interface IAggregatedScrubbingService
    {
        /// <summary>
        /// Occurs when the scrubbing state has changed.
        /// </summary>
        event EventHandler<ScrubbingStateEventArgs> ScrubbingStateChanged;

        /// <summary>
        /// Register a camera for scrubbing.
        /// </summary>
        /// <remarks>The service will start scrubbing as soon as a tab start scrubbing.</remarks>
        /// <param name="camera">The camera for which to register.</param>
        /// <param name="isExpanded">Wether the frame should receiving full resolution (or reduced).</param>
        /// <param name="action">A callback for the frames scrubbed.</param>
        /// <param name="tabId">The caller supply this tabId so that we only send frames to tabs scrubbing.</param>
        /// <returns>A id that must be used when unregistering the scrubbing.</returns>
        Guid Register(CameraModel camera, bool isExpanded, Action<EncodedScrubbingFrameEventArgs> action, Guid tabId);

        /// <summary>
        /// Unregister a camera for scrubbing.
        /// </summary>
        /// <remarks>If there is no left camera registered the service will stop scrubbing.</remarks>
        /// <param name="key">The unique identifier identifying the registration.</param>
        /// <param name="tabId">The calling tab.</param>
        void Unregister(Guid key, Guid tabId);

        /// <summary>
        /// Toggle expanded/not expanded.
        /// </summary>
        /// <param name="key">The unique identifier identifying the registration.</param>
        /// <param name="tabId">The calling tab.</param>
        /// <param name="isExpanded">Whether the <paramref name="key"/> registered is expanded.</param>
        void SetIsExpanded(Guid key, Guid tabId, bool isExpanded);

        /// <summary>
        /// Start scrubbing for one or more cameras.
        /// </summary>
        /// <remarks>Scrubbing will not start until some camera explicit register for scrubbing.</remarks>
        /// <param name="cameras">The cameras for with to scrub frames.</param>
        /// <param name="tabId">The calling tab.</param>
        void StartScrubbing(IReadOnlyList<CameraModel> cameras, Guid tabId);

        /// <summary>
        /// Stop scrubbing for one or more cameras.
        /// </summary>
        /// <param name="tabId">The calling tab.</param>
        void StopScrubbing(Guid tabId);

        /// <summary>
        /// Super affective way to update any registered frame.
        /// </summary>
        /// <remarks>Assumes that you have <b>NOT</b> call the expensive register.</remarks>
        /// <param name="pos">Begin Time to scrub in time for.</param>
        /// <param name="end">End Time.</param>
        /// <param name="zoomFactor">The zoom factor to use.</param>
        /// <param name="tabId">The calling tab.</param>
        void UpdateFrame(DateTime pos, DateTime end, int zoomFactor, Guid tabId);
    }
}
