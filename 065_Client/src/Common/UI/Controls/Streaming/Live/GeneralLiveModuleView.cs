/*
 * A look-less WPF control for the live module whose static constructor points the default style
 * key at its own type, so a theme template renders it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Common.UI.Controls.Streaming.Live
{
    /// <summary>
    /// Live module view
    /// </summary>
    public class GeneralLiveModuleView : Control
    {
        static GeneralLiveModuleView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GeneralLiveModuleView), new FrameworkPropertyMetadata(typeof(GeneralLiveModuleView)));
        }
    }
}
