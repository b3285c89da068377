/*
 * Shows an editor window for a component trigger whose state lives in the view model passed to the
 * constructor. The ITriggerDialog members Trigger, ServerId and GroupName read and write that view
 * model. On load the window focuses the trigger combo box and gives the view model a command that
 * sets DialogResult, which closes the modal window.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.RenderWindow;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using System.Windows;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.ComponentTrigger
{
    /// <summary>
    /// Interaction logic for ComponentTriggerDialog.xaml
    /// </summary>
    public partial class ComponentTriggerDialog : ChromeWindow, ITriggerDialog
    {
        public ComponentTriggerDialog(ComponentTriggerDialogViewModel viewModel, string title)
        {
            this.InitializeComponent();
            this.Title = title;
            this.DataContext = viewModel;
        }

        /// <summary>
        /// Re-reads DataContext on every access, so replacing DataContext with an object of another
        /// type makes every forwarding property throw.
        /// </summary>
        public ComponentTriggerDialogViewModel ViewModel => (ComponentTriggerDialogViewModel)this.DataContext;

        public TriggerModel Trigger
        {
            get => this.ViewModel.TriggerInstance;
            // The cast means only a ComponentTriggerInstanceModel can be assigned; any other
            // TriggerModel subtype throws InvalidCastException.
            set => this.ViewModel.TriggerInstance = (ComponentTriggerInstanceModel)value;
        }

        public ServerId ServerId
        {
            get => this.ViewModel.ServerId;
            set => this.ViewModel.ServerId = value;
        }

        public string GroupName
        {
            get => this.ViewModel.GroupName;
            set => this.ViewModel.GroupName = value;
        }

        private void HandleOnLoaded(object sender, RoutedEventArgs e)
        {
            this.triggerComboBox.Focus();

            // The command exists only after Loaded, and its parameter must be a boxed bool or the
            // cast throws.
            this.ViewModel.DialogResultCommand = new RelayCommand(result => this.DialogResult = (bool)result);
        }
    }
}
