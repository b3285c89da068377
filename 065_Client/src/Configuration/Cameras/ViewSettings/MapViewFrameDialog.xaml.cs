/*
 * Code-behind for the map view frame dialog, which puts keyboard focus in the name box and selects
 * its text on open. Alongside it is a small immutable holder that pairs a MapViewFrame with the
 * ServerId it belongs to.
 */
using Telvonex;
using Telvonex.ClientCommunication.Prism;
using Telvonex.UI.UIDispatcher;
using Client.Common.UI.Controls;
using Client.LiveView.Views.Data;
using Client.Properties;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics.CodeAnalysis;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;

namespace Client.Configuration.Cameras.ViewSettings
{
    public partial class MapViewFrameDialog
    {
        public MapViewFrameDialog()
        {
            InitializeComponent();
            // Focus is set within the dialog's own focus scope, so the name box is the focused
            // element there.
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), TextBoxName);

            var dispatcherService = ServiceLocator.Get<IDispatcherService>();

            // SelectAll is queued through the dispatcher rather than called inline, so it runs
            // after the constructor has returned.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                TextBoxName.SelectAll();
            });
        }
    }

    public class MapViewFrameDialogInfo
    {
        public MapViewFrameDialogInfo(MapViewFrame mapViewFrame, ServerId serverId)
        {
            MapViewFrame = mapViewFrame;
            ServerId = serverId;
        }

        public MapViewFrame MapViewFrame { get; }

        public ServerId ServerId { get; }
    }
}
