/*
 * WPF control whose static constructor overrides its default style key with its own type. WPF then
 * looks up its template from a style keyed by this class.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Cameras.Private.Modules.InstantReplay
{
 public class InstantReplayCameraViewModuleView : Control
    {
        static InstantReplayCameraViewModuleView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(InstantReplayCameraViewModuleView), new FrameworkPropertyMetadata(typeof(InstantReplayCameraViewModuleView)));
        }
    }
}
