/*
 * Code-behind for the button type selection wizard page; it only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace Client.Configuration.Rules.ManualTriggerWizard.Private
{
    /// <summary>
    /// Interaction logic for SelectButtonTypeControl.xaml
    /// </summary>
    public partial class SelectButtonTypeControl : UserControl
    {
        public SelectButtonTypeControl()
        {
            InitializeComponent();
        }
    }
}
