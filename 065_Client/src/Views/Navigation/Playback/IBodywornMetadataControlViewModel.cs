/*
 * Extends ITimelineModule and adds an IsJumping flag. The new modifier hides the inherited
 * StreamControllers with a settable member.
 */
using Client.Common.UI.Controls.TimeLine;

namespace Client.Views.Navigation.Playback
{
    public interface IBodywornMetadataControlViewModel : ITimelineModule
    {
        new IAggregatedStreamController StreamControllers { get; set; }

        bool IsJumping { get; }
    }
}
