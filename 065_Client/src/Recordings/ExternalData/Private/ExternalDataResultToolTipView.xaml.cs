/*
 * Code-behind for the tooltip view that ExternalDataResultModel names as its ToolTipViewType; it
 * only loads its XAML.
 */
using Telvonex.UI.Mvvm;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Client.Recordings.ExternalData.Private
{
    public partial class ExternalDataResultToolTipView : UserControl
    {
        public ExternalDataResultToolTipView()
        {
            InitializeComponent();
        }
    }
}
