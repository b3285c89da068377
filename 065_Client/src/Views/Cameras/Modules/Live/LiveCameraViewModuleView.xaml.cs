/*
 * Lookless WPF control whose appearance comes from the default style keyed to its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Cameras.Modules.Live
{
    public class LiveCameraViewModuleView : Control
    {
        static LiveCameraViewModuleView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LiveCameraViewModuleView), new FrameworkPropertyMetadata(typeof(LiveCameraViewModuleView)));
        }
    }
}
