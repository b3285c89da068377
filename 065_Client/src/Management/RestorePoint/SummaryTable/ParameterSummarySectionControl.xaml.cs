/*
 * Code-behind for a WPF control whose constructor only loads its XAML-defined component tree.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Client.Management.RestorePoint.SummaryTable
{
    public partial class ParameterSummarySectionControl
    {
        public ParameterSummarySectionControl()
        {
            this.InitializeComponent();
        }
    }
}
