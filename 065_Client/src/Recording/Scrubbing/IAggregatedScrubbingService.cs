/*
 * Declares scrubbing shared across tabs. Register ties a camera, an expansion state and a frame
 * callback to a tab and returns a Guid key. Unregister and SetIsExpanded take that key with the
 * same tab id. Start, stop and frame updates are also scoped by tab id.
 */
using System;
using System.Collections.Generic;

using Client.Common.Cameras.Data;

using JetBrains.Annotations;



namespace Client.Recording.Scrubbing
{
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public interface IAggregatedScrubbingService
    {
        event EventHandler<ScrubbingStateEventArgs> ScrubbingStateChanged;

        Guid Register(CameraModel camera, bool isExpanded, Action<EncodedScrubbingFrameEventArgs> action, Guid tabId);
        void Unregister(Guid key, Guid tabId);
        void SetIsExpanded(Guid key, Guid tabId, bool isExpanded);

        void StartScrubbing(IReadOnlyList<CameraModel> cameras, Guid tabId);
        void StopScrubbing(Guid tabId);
        void UpdateFrame(DateTime pos, DateTime end, int zoomFactor, Guid tabId);
    }
}
