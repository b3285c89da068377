/*
 * A look-less WPF control for the general playback module, with its default style key pointed at
 * its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Common.UI.Controls.Streaming.Playback.General
{
    public class GeneralPlaybackModuleView : Control
    {
        static GeneralPlaybackModuleView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GeneralPlaybackModuleView), new FrameworkPropertyMetadata(typeof(GeneralPlaybackModuleView)));
        }
    }
}
