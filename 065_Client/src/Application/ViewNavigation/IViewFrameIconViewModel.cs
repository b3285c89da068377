/*
 * Selectable icon for a view frame, exposing its layout item, frame, name, tooltip and grid icon
 * view model, with Initialize and Uninitialize lifecycle calls.
 */
using Telvonex.UI.Mvvm;
using Client.LiveView.Views.Data;
using Client.LiveView.WorkspaceLiveView;

namespace Client.Application.ViewNavigation
{
    public interface IViewFrameIconViewModel : ISelectable
    {
        LayoutItem LayoutItem { get; }

        ViewFrame ViewFrame { get; }

        string Name { get; }

        string ToolTip { get; }

        GridIconControlViewModel GridIconControlViewModel { get; }

        /// <summary>
        /// Initialize and Uninitialize should be called in pairs.
        /// </summary>
        void Initialize();

        void Uninitialize();
    }
}
