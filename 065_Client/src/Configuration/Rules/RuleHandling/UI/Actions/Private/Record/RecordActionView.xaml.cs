/*
 * Code-behind for the record action's WPF view; its constructor only loads the control's
 * XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Record
{
    /// <summary>
    /// Interaction logic for RecordActionView.xaml
    /// </summary>
    public partial class RecordActionView : UserControl
    {
        public RecordActionView()
        {
            InitializeComponent();
        }
    }
}
