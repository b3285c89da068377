/*
 * Code-behind for the output-action view; its constructor only builds the XAML-defined layout
 * through InitializeComponent and holds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Common.UI.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.IO
{
    /// <summary>
    /// Interaction logic for IOActionView.xaml
    /// </summary>
    public partial class IOActionView : UserControl
    {
        public IOActionView()
        {
            InitializeComponent();
        }
    }
}
