/*
 * Lookless control for the instant replay module whose look comes from a theme style keyed by its
 * own type.
 */
using System.Windows;
using System.Windows.Controls;


namespace Client.Views.Cameras.Private.Modules.InstantReplay
{
    public class InstantReplayModuleView : Control
    {
        static InstantReplayModuleView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(InstantReplayModuleView),
                new FrameworkPropertyMetadata(typeof(InstantReplayModuleView)));
        }
    }
}
