/*
 * Lookless WPF control whose static constructor points its default style key at its own type for
 * theme lookup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Cameras.Private.Modules.Playback
{
    public class PlaybackCameraViewModuleView : Control
    {
        static PlaybackCameraViewModuleView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PlaybackCameraViewModuleView), new FrameworkPropertyMetadata(typeof(PlaybackCameraViewModuleView)));
        }
    }
}
