/*
 * Declares a live video module for PTZ preset settings that adds nothing to LiveModuleBase beyond
 * passing its constructor arguments on. It also declares a control with no code of its own, whose
 * look comes from the style registered for its type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using Client.Common.Panning;
using Client.Common.UI.Controls.Streaming.Live;
using Client.Views.Settings;

namespace Client.Configuration.Cameras.PtzSettings
{
    public class PtzPresetVideoModule : LiveModuleBase, IPtzPresetVideoModule
    {
        public PtzPresetVideoModule(IRenderingClientSettings renderingClientSettings, Common.UI.Controls.ILiveViewAuditLog liveViewAuditLog) :
            base(renderingClientSettings, liveViewAuditLog)
        {
        }
    }

    public class PtzPresetVideoModuleView : Control
    {
        static PtzPresetVideoModuleView()
        {
            // Overriding the default style key makes WPF look up a style keyed by this type in the
            // theme resources instead of the TextBox or Control default.
            DefaultStyleKeyProperty.OverrideMetadata(
                    typeof(PtzPresetVideoModuleView),
                    new FrameworkPropertyMetadata(typeof(PtzPresetVideoModuleView))
                    );
        }

        public PtzPresetVideoModuleView()
        {
        }
    }
}
