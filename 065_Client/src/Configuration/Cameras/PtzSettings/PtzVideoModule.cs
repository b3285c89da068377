/*
 * Provides a live video module and a templated control for the PTZ settings screen. The module
 * adds nothing of its own, and the control relies on a themed default style.
 */
using Client.Common.UI.Controls;
using Client.Common.AuditLogging;
using Client.Common.UI.Controls.Streaming;
using Client.Common.UI.Controls.Streaming.Live;
using Client.Common.UI.Customization;
using Telvonex.UI.UIDispatcher;
using System.Windows;
using System.Windows.Controls;
using Client.Views.Settings;

namespace Client.Configuration.Cameras.PtzSettings
{
    /// <summary>
    /// All five dependencies are passed unchanged to LiveModuleBase.
    /// </summary>
    public class PtzVideoModule : LiveModuleBase
    {
        public PtzVideoModule(IRenderingClientSettings renderingClientSettings,
                              ILiveViewAuditLog liveViewAuditLog,
                              ICustomizationClientSettings customizationClientSettings,
                              IZoomNotificationService zoomNotificationService,
                              IDispatcherService dispatcherService)
            : base(renderingClientSettings,
                   liveViewAuditLog,
                   customizationClientSettings,
                   zoomNotificationService,
                   dispatcherService)
        {
        }

    }

    public class PtzVideoModuleView : Control
    {
        /// <summary>
        /// Makes WPF look up the default style keyed by this type, so the control shows only what a
        /// matching themed style defines.
        /// </summary>
        static PtzVideoModuleView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PtzVideoModuleView), new FrameworkPropertyMetadata(typeof(PtzVideoModuleView)));
        }
    }
}
