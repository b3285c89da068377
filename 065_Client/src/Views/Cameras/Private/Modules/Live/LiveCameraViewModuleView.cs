/*
 * A lookless control whose static constructor makes WPF resolve its default style by its own type
 * from theme resources.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Cameras.Private.Modules.Live
{
    public class LiveCameraViewModuleView : Control
    {
        static LiveCameraViewModuleView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(LiveCameraViewModuleView),
                new FrameworkPropertyMetadata(typeof(LiveCameraViewModuleView)));
        }
    }
}
