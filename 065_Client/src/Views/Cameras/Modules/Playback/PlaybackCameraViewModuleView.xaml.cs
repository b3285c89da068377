/*
 * WPF control that sets its default style key to its own type, so a theme style keyed to this type
 * defines its look.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Cameras.Modules.Playback;

public class PlaybackCameraViewModuleView : Control
{
    static PlaybackCameraViewModuleView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(PlaybackCameraViewModuleView),
            new FrameworkPropertyMetadata(typeof(PlaybackCameraViewModuleView)));
    }
}
