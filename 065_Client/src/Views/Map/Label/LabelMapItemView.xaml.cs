/*
 * Code-behind for the label map item, plus a view model that passes its three constructor
 * arguments to MapItemViewBase and reports the Label resource as its telemetry name.
 */
using System.Windows.Controls;
using Telvonex.UI.Mvvm;
using Client.Common.Telemetering;
using Client.Views.Data;

namespace Client.Views.Map.Label
{
    public partial class LabelMapItemView : UserControl
    {
        public LabelMapItemView()
        {
            InitializeComponent();
        }
    }

    public class LabelMapItemViewModel : MapItemViewBase
    {
        public LabelMapItemViewModel(LayoutItem layoutItem, ViewBase parent, System.Guid tabId)
            : base(layoutItem, parent, tabId)
        {
        }

        public override string TelemetryName => UserInteractionTelemetryResources.Label;
    }
}
