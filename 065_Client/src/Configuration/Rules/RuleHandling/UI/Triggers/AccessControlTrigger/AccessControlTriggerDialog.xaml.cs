/*
 * Code-behind for a dialog whose state lives in the view model passed in as DataContext. Trigger
 * and ServerId read and write straight through to that view model, and on load the dialog gives
 * the view model a command that sets DialogResult from a boolean argument.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Extensions;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.AccessControlTrigger
{
    /// <summary>
    /// Interaction logic for AccessControlTriggerDialog.xaml
    /// </summary>
    public partial class AccessControlTriggerDialog : ITriggerDialog
    {
        public AccessControlTriggerDialog(string title, IAccessControlTriggerDialogViewModel viewModel)
        {
            InitializeComponent();
            this.Title = title;
            this.DataContext = viewModel;
        }

        /// <summary>
        /// The cast throws InvalidCastException if DataContext is replaced by anything that does
        /// not implement the interface.
        /// </summary>
        public IAccessControlTriggerDialogViewModel ViewModel => (IAccessControlTriggerDialogViewModel)this.DataContext;

        public TriggerModel Trigger
        {
            get => this.ViewModel.Trigger;
            set => this.ViewModel.Trigger = value;
        }

        public ServerId ServerId
        {
            get => this.ViewModel.ServerId;
            set => this.ViewModel.ServerId = value;
        }

        private void HandleOnLoaded(object sender, RoutedEventArgs e)
        {
            // Passing anything but a boolean to this command makes the unboxing cast throw.
            this.ViewModel.DialogResultCommand = new RelayCommand(result => this.DialogResult = (bool)result);
        }
    }
}
