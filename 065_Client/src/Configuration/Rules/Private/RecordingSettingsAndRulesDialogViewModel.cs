/*
 * Tracks the server chosen in a dialog by building a server-selection child view model and copying
 * its initial choice into SelectedServerId. While the dialog is loaded, it mirrors each later
 * selection change into that property.
 */
using System.Runtime.CompilerServices;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.ServerSelection;
using Client.Properties;

namespace Client.Configuration.Rules.Private
{
    public class RecordingSettingsAndRulesDialogViewModel : DialogViewModelBase, IRecordingSettingsAndRulesDialogViewModel
    {
        public RecordingSettingsAndRulesDialogViewModel(DialogServerSelectionViewModelProvider dialogServerSelectionViewModelProvider)
        {
            // The permission predicate limits the choice to servers where CanManageSystem is true.
            var arguments = new ServerSelectionControlParameters(ServerId.Empty, true,
                permission => permission.CanManageSystem, false);

            ServerSelectionViewModel = dialogServerSelectionViewModelProvider(arguments);
            SelectedServerId = ServerSelectionViewModel.SelectedServerId;
        }

        /// <summary>
        /// Static, so every instance of this dialog shares one value.
        /// </summary>
        public static int SelectedIndex { get; set; }
        public IDialogServerSelectionControlViewModel ServerSelectionViewModel { get; }

        public ServerId SelectedServerId
        {
            get => Get<ServerId>();
            set => Set(value);
        }

        public override void OnLoaded()
        {
            // Subscribing here and unsubscribing in OnUnloaded keeps updates to the time the
            // dialog is shown; the two must stay paired, or repeated loads attach duplicate
            // handlers.
            ServerSelectionViewModel.ServerSelectionChanged += OnSelectedServerChanged;
        }

        public override void OnUnloaded()
        {
            ServerSelectionViewModel.ServerSelectionChanged -= OnSelectedServerChanged;
        }

        private void OnSelectedServerChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            SelectedServerId = e.SelectedServerId;
        }
    }
}
