/*
 * Shows an editor window for an HTTPS trigger that is bound to the given view model. Trigger and
 * ServerId are forwarded unchanged. On load it focuses the name box and gives the view model the
 * command that closes the dialog.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.RenderWindow;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.HttpsTrigger
{
    /// <summary>
    /// Interaction logic for HttpsTriggerDialog.xaml
    /// </summary>
    public partial class HttpsTriggerDialog : ChromeWindow, ITriggerDialog
    {
        public HttpsTriggerDialog(string title, HttpsTriggerDialogViewModel viewModel)
        {
            this.InitializeComponent();
            this.Title = title;
            this.DataContext = viewModel;
        }

        public HttpsTriggerDialogViewModel ViewModel => (HttpsTriggerDialogViewModel)this.DataContext;

        public TriggerModel Trigger
        {
            // Unlike the component dialog, no cast happens here; the view model casts later, in
            // OnLoaded and OnOk.
            get { return this.ViewModel.Trigger; }
            set { this.ViewModel.Trigger = value; }
        }

        public ServerId ServerId
        {
            get { return this.ViewModel.ServerId; }
            set { this.ViewModel.ServerId = value; }
        }

        private void HandleOnLoaded(object sender, RoutedEventArgs e)
        {
            this.NameTextBox.Focus();

            // Setting DialogResult on a modal window closes it, so the view model ends the dialog
            // by executing this command with true or false.
            this.ViewModel.DialogResultCommand = new RelayCommand(result => this.DialogResult = (bool)result);
        }
    }
}
