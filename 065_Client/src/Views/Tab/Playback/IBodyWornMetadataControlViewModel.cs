/*
 * Adds a settable stream controller aggregate and a jumping flag to the timeline module contract
 * for body-worn metadata.
 */
using Client.Common.UI.Controls.TimeLine;

namespace Client.Views.Tab.Playback;

public interface IBodyWornMetadataControlViewModel : ITimelineModule
{
    IAggregatedStreamController StreamControllers { get; set; }

    bool IsJumping { get; }
}
