/*
 * Code-behind for the component action view; the constructor only loads the XAML-defined content
 * through InitializeComponent.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ComponentActionView.xaml
    /// </summary>
    public partial class ComponentActionView : UserControl
    {
        public ComponentActionView()
        {
            this.InitializeComponent();
        }
    }
}
