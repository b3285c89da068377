/*
 * Code-behind for the trigger selection dialog: the constructor builds the XAML content, and
 * loading sizes and positions the window from the screen.
 */
using System.Windows;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers
{
    public partial class SelectTriggerDialog : Common.RenderWindow.ChromeDialogWindow
    {
        public SelectTriggerDialog()
        {
            this.InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.SetHeightAndPositionFromScreen();
        }
    }
}
