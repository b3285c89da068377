/*
 * Exposes the WPF visibility of the render-capability warning so the status bar can bind to it.
 */
namespace Client.Application.StatusBar
{
    using System.Windows;

    public interface IWarningStatusViewModel
    {
        Visibility RenderCapabilityWarningVisibility { get; }
    }
}
