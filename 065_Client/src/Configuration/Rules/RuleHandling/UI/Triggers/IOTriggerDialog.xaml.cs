/*
 * Lets the user configure an I/O trigger by choosing a port and whether it fires on the port's
 * output or input state, plus a hysteresis time. When the window loads, it fetches the server's
 * ports in the background and builds a grouped, sorted, enabled-only view of them. It then
 * resolves the trigger's stored port id against that list and rebuilds the two state choices. The
 * state choice and hysteresis stay in dialog properties and are copied back to the trigger only
 * when OK runs, while the resolved port is written onto the trigger as soon as it is found.
 */
using Client.Configuration.Devices.IO;
namespace Client.Configuration.Rules.RuleHandling.UI.Triggers
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Input;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.UI;

    using Client.Common.RenderWindow;
    using Client.Configuration.IO;
    using Client.Configuration.IO.Data;
    using Client.Configuration.IO.UI;
    using Client.Configuration.Rules.RuleHandling.Data.Triggers;

    public partial class IOTriggerDialog : ChromeWindow, ITriggerDialog
    {
        /// <summary>
        /// Port service resolved once in the constructor and used to fetch the ports of ServerId
        /// when the window loads.
        /// </summary>
        private readonly IIOPorts ioPorts;
        /// <summary>
        /// Index 0 stands for Output and 1 for Input, matching the order in which UpdateStatesList
        /// adds entries to Alternatives.
        /// </summary>
        public static readonly DependencyProperty SelectedStateIndexProperty = DependencyProperty.Register("SelectedStateIndex", typeof(int), typeof(IOTriggerDialog));
        public static readonly DependencyProperty IOListCollectionViewProperty = DependencyProperty.Register("IOListCollectionView", typeof(ListCollectionView), typeof(IOTriggerDialog));
        public static readonly DependencyProperty AlternativesProperty = DependencyProperty.Register("Alternatives", typeof(ObservableCollection<IOStateRepresentation>), typeof(IOTriggerDialog));
        public static readonly DependencyProperty HysteresisProperty = DependencyProperty.Register("Hysteresis", typeof(System.TimeSpan), typeof(IOTriggerDialog));

        /// <summary>
        /// The change callback lets a trigger assigned after the ports have loaded still get its
        /// port resolved and its state index imported.
        /// </summary>
        public static readonly DependencyProperty IOTriggerProperty = DependencyProperty.Register(
            "IOTrigger",
            typeof(IOTriggerModel),
            typeof(IOTriggerDialog),
            new PropertyMetadata(IOTrigger_PropertyChanged));

        /// <summary>
        /// Unfiltered server result, including disabled ports the view hides, so a trigger whose
        /// stored id names a disabled port can still be matched.
        /// </summary>
        private IList<IOPortModel> ports;

        public IOTriggerDialog()
        {
            this.InitializeComponent();
            // Must exist before UpdateStatesList runs, since that method returns without doing
            // anything while Alternatives is null.
            this.Alternatives = new ObservableCollection<IOStateRepresentation>();

            this.ioPorts = ServiceLocator.Get<IIOPorts>();

            this.UpdateStatesList();
            this.SelectedStateIndex = 0;
        }

        public ServerId ServerId { get; set; }

        public int SelectedStateIndex
        {
            get
            {
                return (int)this.GetValue(SelectedStateIndexProperty);
            }

            set
            {
                this.SetValue(SelectedStateIndexProperty, value);
            }
        }

        public ListCollectionView IOListCollectionView
        {
            get
            {
                return (ListCollectionView)this.GetValue(IOListCollectionViewProperty);
            }

            set
            {
                this.SetValue(IOListCollectionViewProperty, value);
            }
        }

        public ObservableCollection<IOStateRepresentation> Alternatives
        {
            get
            {
                return (ObservableCollection<IOStateRepresentation>)this.GetValue(AlternativesProperty);
            }

            private set
            {
                this.SetValue(AlternativesProperty, value);
            }
        }

        public System.TimeSpan Hysteresis
        {
            get
            {
                return (System.TimeSpan)this.GetValue(HysteresisProperty);
            }

            set
            {
                this.SetValue(HysteresisProperty, value);
            }
        }

        public TriggerModel Trigger
        {
            get
            {
                return this.IOTrigger;
            }

            set
            {
                // An `as` cast, so assigning a trigger of any other type stores null here rather
                // than throwing.
                this.IOTrigger = value as IOTriggerModel;
            }
        }

        public IOTriggerModel IOTrigger
        {
            get
            {
                return (IOTriggerModel)this.GetValue(IOTriggerProperty);
            }

            set
            {
                this.SetValue(IOTriggerProperty, value);
            }
        }

        private static void IOTrigger_PropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var dialog = (IOTriggerDialog)o;
            var newTrigger = e.NewValue as IOTriggerModel;

            // Before the ports arrive the view is null and nothing happens here; GetIOPortsAsync
            // repeats the same port and state steps once loading completes.
            if (newTrigger != null && dialog.IOListCollectionView != null)
            {
                dialog.UpdateSelectedPort(newTrigger);
                dialog.ImportSelectedStateIndex();
            }
        }

        private void ImportSelectedStateIndex()
        {
            // Only Input maps to index 1; every other state, Output included, falls through to
            // index 0.
            if (this.IOTrigger.TriggerState == WindowsClientApi.DeviceHandling.IO.IOState.Input)
            {
                this.SelectedStateIndex = 1;
                return;
            }

            this.SelectedStateIndex = 0;
        }

        private void ExportSelectedStateIndex()
        {
            // Inverse of ImportSelectedStateIndex: 0 becomes Output, and any other index,
            // including -1 for no selection, is stored as Input.
            if (this.SelectedStateIndex == 0)
            {
                this.IOTrigger.TriggerState = WindowsClientApi.DeviceHandling.IO.IOState.Output;
                return;
            }

            this.IOTrigger.TriggerState = WindowsClientApi.DeviceHandling.IO.IOState.Input;
        }

        private void ExportHysteresis()
        {
            this.IOTrigger.Hysteresis = this.Hysteresis;
        }

        private void UpdateStatesList()
        {
            // Does nothing until a trigger with a resolved port exists, because each state entry
            // is built from that port.
            if (this.Alternatives != null && this.IOTrigger != null && this.IOTrigger.Port != null)
            {
                // The index is saved before Clear and restored after both entries are re-added, so
                // rebuilding the list does not lose the user's Output or Input choice.
                var selected = this.SelectedStateIndex;
                this.Alternatives.Clear();
                this.Alternatives.Add(
                    new IOStateRepresentation(
                        WindowsClientApi.DeviceHandling.IO.IOState.Output,
                        this.IOTrigger.Port));
                this.Alternatives.Add(
                    new IOStateRepresentation(
                        WindowsClientApi.DeviceHandling.IO.IOState.Input,
                        this.IOTrigger.Port));
                this.SelectedStateIndex = selected;
            }
        }

        /// <summary>
        /// Resolves the trigger's stored PortId against the full port list and falls back to the
        /// first port in the view. For example, a PortId of 7 that matches no port makes
        /// FirstOrDefault return null, so the first enabled port in device-grouped, name-sorted
        /// order is used. A trigger without a PortId keeps whatever Port it already had.
        /// </summary>
        private void UpdateSelectedPort(IOTriggerModel selectedTrigger)
        {
            if (selectedTrigger != null)
            {
                if (selectedTrigger.PortId.HasValue && this.ports != null)
                {
                    this.IOTrigger.Port = this.ports
                        .FirstOrDefault(port => port.Id == selectedTrigger.PortId);
                }
            }

            // Reached both when no port matched and when none was ever set; an empty view leaves
            // Port null, so UpdateStatesList keeps the old entries.
            if (this.IOTrigger.Port == null && !this.IOListCollectionView.IsEmpty)
            {
                this.IOTrigger.Port = this.IOListCollectionView.GetItemAt(0) as IOPortModel;
            }

            this.UpdateStatesList();
        }

        /// <summary>
        /// The port has already been written to the trigger while it was being resolved, so OK only
        /// copies the two values the dialog still holds separately.
        /// </summary>
        private void ExecuteOK(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Execute OK");

            // Handle the trigger state
            this.ExportSelectedStateIndex();

            // Handle the hysteresis
            this.ExportHysteresis();

            this.DialogResult = true;
        }

        private void CanExecuteOK(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (this.Alternatives != null || this.IOListCollectionView != null)
            {
                // OK is enabled only once ports have loaded, the state list has entries, and a
                // port is selected in the combo box.
                if (this.Alternatives.Count > 0 && this.IOListCollectionView.Count > 0 && this.ComboBoxPort.SelectedItem != null && this.ComboBoxStates != null)
                {
                    e.CanExecute = true;
                }
            }

            e.Handled = true;
        }
        
        private void ComboBoxPort_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            Log.Info("ControlEvent - ComboBoxPort selection changed");
            // Rebuilds the Output and Input entries from IOTrigger.Port so they reflect the
            // current port.
            this.UpdateStatesList();
        }
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);
            // Port loading runs without being awaited; CrashOnFaulted surfaces a failed load
            // instead of leaving the exception unobserved.
            this.GetIOPortsAsync().CrashOnFaulted();

            // Asks WPF to re-run CanExecuteOK now, because OK's availability depends on data the
            // window has just started to load.
            CommandManager.InvalidateRequerySuggested();
        }

        private async Task GetIOPortsAsync()
        {
            this.ports = await this.ioPorts.GetIOPortsAsync(this, this.ServerId, null);
            // A null result from the service becomes an empty list, so the view always exists
            // after loading and the port-change callback can act.
            this.IOListCollectionView = new ListCollectionView(this.ports?.ToList() ?? new List<IOPortModel>());
            this.IOListCollectionView.GroupDescriptions.Add(new PropertyGroupDescription("Device"));
            this.IOListCollectionView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            // Only enabled ports are shown; any item that is not an IOPortModel throws instead of
            // being silently filtered out.
            this.IOListCollectionView.Filter = o =>
                                                 {
                                                     var port = o as IOPortModel;
                                                     if (!(o is IOPortModel))
                                                     {
                                                         throw new System.ArgumentException("o must be of IOPortModel type", "o");
                                                     }
                                                     return port.IsEnabled;
                                                 };
            // Assumes IOTrigger was assigned before the ports arrived, since every following step
            // reads or writes the trigger directly.
            this.UpdateSelectedPort(this.IOTrigger);
            this.UpdateStatesList();
            this.ImportSelectedStateIndex();

            // Seeds the dialog's hysteresis from the trigger; ExportHysteresis copies it back only
            // on OK.
            this.Hysteresis = this.IOTrigger.Hysteresis;
        }
    }
}
