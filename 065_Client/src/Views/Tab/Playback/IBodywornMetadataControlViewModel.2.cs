/*
 * Timeline module contract for body-worn metadata in playback, with a settable aggregated stream
 * controller and a read-only IsJumping flag.
 */
using Client.Common.UI.Controls.TimeLine;
using Telvonex.UI.Mvvm;
using System.Diagnostics.CodeAnalysis;

namespace Client.Views.Tab.Playback
{
    [SuppressMessage("ReSharper", "UnusedMemberInSuper.Global")]
    public interface IBodywornMetadataControlViewModel : ITimelineModule
    {
        IAggregatedStreamController StreamControllers { get; set; }

        bool IsJumping { get; }
    }
}
