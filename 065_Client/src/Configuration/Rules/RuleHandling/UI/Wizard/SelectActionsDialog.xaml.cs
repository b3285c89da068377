/*
 * Code-behind for a ChromeWindow whose content comes entirely from its paired XAML markup.
 */
using System.Windows.Controls;
using Client.Common.RenderWindow;

namespace Client.Configuration.Rules.RuleHandling.UI.Wizard {
    /// <summary>Interaction logic for SelectActionsDialog.xaml.</summary>
    public partial class SelectActionsDialog : ChromeWindow {
        public SelectActionsDialog() {
            // Loads the XAML content, so named elements are null until this call returns.
            InitializeComponent();
        }
    }
}
