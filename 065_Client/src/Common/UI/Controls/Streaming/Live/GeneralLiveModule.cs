/*
 * A concrete live module that adds no behaviour of its own: it only hands the rendering,
 * audit-log, customization, zoom-notification and dispatcher services on to LiveModuleBase, which
 * does the work.
 */
using Client.Common.AuditLogging;
using Client.Common.UI.Customization;
using Client.Views.Settings;
using Telvonex.UI.UIDispatcher;

namespace Client.Common.UI.Controls.Streaming.Live
{
    public class GeneralLiveModule :
        LiveModuleBase
    {
        public GeneralLiveModule(IRenderingClientSettings renderingClientSettings, ILiveViewAuditLog liveViewAuditLog, ICustomizationClientSettings customizationClientSettings, IZoomNotificationService zoomNotificationService, IDispatcherService dispatcherService)
        : base(renderingClientSettings, liveViewAuditLog, customizationClientSettings, zoomNotificationService, dispatcherService)  
        {
            
        }
    }
}
