/*
 * Code-behind for the map map item, plus a view model that passes its three constructor arguments
 * to MapItemViewBase and reports the Map resource as its telemetry name.
 */
using System.Windows.Controls;
using Telvonex.UI.Mvvm;
using Client.Common.Telemetering;
using Client.Views.Data;

namespace Client.Views.Map.Map
{
    public partial class MapMapItemView : UserControl
    {
        public MapMapItemView()
        {
            InitializeComponent();
        }
    }

    public class MapMapItemViewModel : MapItemViewBase
    {
        public MapMapItemViewModel(LayoutItem layoutItem, ViewBase parent, System.Guid tabId)
            : base(layoutItem, parent, tabId)
        {
        }

        public override string TelemetryName => UserInteractionTelemetryResources.Map;
    }
}
