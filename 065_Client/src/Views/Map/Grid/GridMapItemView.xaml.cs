/*
 * Code-behind for the grid map item, plus a view model that passes its three constructor arguments
 * to MapItemViewBase and reports the SplitView resource as its telemetry name.
 */
using System.Windows.Controls;
using Telvonex.UI.Mvvm;
using Client.Common.Telemetering;
using Client.Views.Data;

namespace Client.Views.Map.Grid
{
    public partial class GridMapItemView : UserControl
    {
        public GridMapItemView()
        {
            InitializeComponent();
        }
    }

    public class GridMapItemViewModel : MapItemViewBase
    {
        public GridMapItemViewModel(LayoutItem layoutItem, ViewBase parent, System.Guid tabId)
            : base(layoutItem, parent, tabId)
        {
        }

        public override string TelemetryName => UserInteractionTelemetryResources.SplitView;
    }
}
