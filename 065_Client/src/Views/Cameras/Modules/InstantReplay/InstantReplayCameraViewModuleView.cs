/*
 * Lookless WPF control for the instant replay view; the static constructor makes the theme style
 * keyed to this type apply.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Cameras.Modules.InstantReplay {
    public class InstantReplayCameraViewModuleView : Control {
        static InstantReplayCameraViewModuleView() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(InstantReplayCameraViewModuleView), new FrameworkPropertyMetadata(typeof(InstantReplayCameraViewModuleView)));
        }
    }
}
