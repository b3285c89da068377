/*
 * Edits one I/O port in a modal dialog tied to a given server. The caller sets Port, and its
 * change handler passes the port and device ids to the name-uniqueness validation rule. On load
 * the dialog fetches the server's ports so the rule can compare names. OK closes the dialog with
 * true only when validation succeeds and the bindings are updated. States offers only On and Off.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI;
using Telvonex.UI.UIDispatcher;
using Client.Common.RenderWindow;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Devices.IO.Data;
using WindowsClientApi.DeviceHandling.IO;

namespace Client.Configuration.Devices.IO.UI
{
    /// <summary>
    /// Interaction logic for IOPortDialog.xaml
    /// </summary>
    public partial class IOPortDialog : ChromeWindow
    {
        /// <summary>
        /// Port_Changed dereferences the new value and its Id, so Port must be set to a non-null
        /// port that has an Id.
        /// </summary>
        public static readonly DependencyProperty PortProperty =
            DependencyProperty.Register("Port",
                                        typeof(IOPortDO),
                                        typeof(IOPortDialog),
                                        new PropertyMetadata(Port_Changed));

        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register("States",
                                        typeof(ObservableCollection<IOStateDto>),
                                        typeof(IOPortDialog));

        private readonly ServerId serverId;
        private readonly IIOPorts ioPorts;

        /// <summary>
        /// serverId selects which server's ports are loaded for the uniqueness check.
        /// </summary>
        public IOPortDialog(ServerId serverId)
        {
            this.serverId = serverId;

            InitializeComponent();

            States = new ObservableCollection<IOStateDto>();
            States.Add(IOStateDto.On);
            States.Add(IOStateDto.Off);

            ioPorts = ServiceLocator.Get<IIOPorts>();

            FocusManager.SetFocusedElement(this, TextBoxName);
            var dispatcher = ServiceLocator.Get<IDispatcherService>();
            // Select-all is queued on the UI thread so it runs after construction finishes.
            dispatcher.BeginDispatchOnUIThread(() => TextBoxName.SelectAll());
        }

        public ObservableCollection<IOStateDto> States
        {
            get { return (ObservableCollection<IOStateDto>)GetValue(StateProperty); }
            private set { SetValue(StateProperty, value); }
        }

        public IOPortDO Port
        {
            get { return (IOPortDO)GetValue(PortProperty); }
            set { SetValue(PortProperty, value); }
        }

        private static void Port_Changed(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var form = (IOPortDialog)o;
            form.portNameUniqueValidationRule.CurrentPortId = ((IOPortDO)(e.NewValue)).Id.Value;
            form.portNameUniqueValidationRule.CurrentDeviceId = ((IOPortDO)(e.NewValue)).Device.Id;
        }

        private void ExecuteOK(object sender, ExecutedRoutedEventArgs e)
        {
            if (DataBindingHelper.ValidateAndUpdate(this))
            {
                DialogResult = true;
            }
        }

        private void CanExecuteOK(object sender, CanExecuteRoutedEventArgs e)
        {
            // OK is always enabled. Validation happens in ExecuteOK instead.
            e.CanExecute = true;
            e.Handled = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);
            GetPortAsync().FailOnFaulted();
        }

        private async Task GetPortAsync()
        {
            // The port list is assigned before the checks, so the rule receives the ports even
            // when a check below throws. The exceptions reach FailOnFaulted.
            portNameUniqueValidationRule.Ports = await ioPorts.GetIOPortsAsync(this, serverId);
            
            if (Port == null)
            {
                throw new System.InvalidOperationException("Port property must not be null");
            }
            if (!Port.Id.HasValue)
            {
                throw new System.InvalidOperationException("Port.Id does not have a value");
            }
        }
    }
}
