/*
 * Code-behind for the live view trigger editor control; the constructor only loads the
 * XAML-defined layout through InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Live
{
    /// <summary>
    /// Interaction logic for LiveViewTriggerView.xaml
    /// </summary>
    public partial class LiveViewTriggerView : UserControl
    {
        public LiveViewTriggerView()
        {
            this.InitializeComponent();
        }
    }
}
