/*
 * Edits a single I/O port. The Port dependency property holds the IOPortModel being edited, and
 * States offers only Active and Inactive as choices. The constructor focuses the name box and
 * queues a select-all on the dispatcher, so it runs after construction finishes. The OK command
 * can always execute. It sets DialogResult to true, which closes a modally shown dialog, only when
 * DataBindingHelper.ValidateAndUpdate reports success. A failed validation leaves the dialog open.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Client.Common.RenderWindow;
using Telvonex.UI;
using Telvonex.ClientCommunication.Prism;
using Telvonex.UI.UIDispatcher;
using Client.Configuration.IO.Data;
using Client.Common.UI.UIHelpers;
using WindowsClientApi.DeviceHandling.IO;

namespace Client.Configuration.IO.UI
{
    public partial class IOPortDialog : ChromeWindow
    {
        public IOPortDialog()
        {
            InitializeComponent();

            // Set after InitializeComponent, through the private setter, so callers can read the
            // list but cannot replace it.
            States = new ObservableCollection<IOState>() { IOState.Active, IOState.Inactive };

            FocusManager.SetFocusedElement(this, TextBoxName);
            // Queued instead of called directly, so the text is selected after the current
            // dispatcher work, including the rest of construction.
            ServiceLocator.Get<IDispatcherService>().BeginDispatchOnUIThread(() => TextBoxName.SelectAll());
        }

        public ObservableCollection<IOState> States
        {
            get { return (ObservableCollection<IOState>)GetValue(StateProperty); }
            private set { SetValue(StateProperty, value); }
        }

        public IOPortModel Port
        {
            get { return (IOPortModel)GetValue(PortProperty); }
            set { SetValue(PortProperty, value); }
        }

        public static readonly DependencyProperty PortProperty =
            DependencyProperty.Register("Port", typeof(IOPortModel), typeof(IOPortDialog));
        public static readonly DependencyProperty StateProperty = 
            DependencyProperty.Register("States", typeof(ObservableCollection<IOState>), typeof(IOPortDialog));

        void ExecuteOK(object sender, ExecutedRoutedEventArgs e)
        {
            // DialogResult is left unset on failure, so the dialog stays open for correction.
            if (DataBindingHelper.ValidateAndUpdate(this))
            {
                DialogResult = true;
            }
        }

        void CanExecuteOK(object sender, CanExecuteRoutedEventArgs e)
        {
            // Marked handled so the command's availability is not looked up further. Any check is
            // left to ExecuteOK.
            e.CanExecute = true;
            e.Handled = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.SetupResizing();
        }
    }
}
