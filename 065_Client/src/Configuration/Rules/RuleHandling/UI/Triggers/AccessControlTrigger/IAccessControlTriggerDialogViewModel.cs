using System.Collections.ObjectModel;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Rules.RuleHandling.UI.Actions;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.AccessControlTrigger
{
    /// <summary>
    /// Dialog for choosing an access control door or point as a rule trigger.
    /// </summary>
    public interface IAccessControlTriggerDialogViewModel : IDialogViewModelBase
    {
        /// <summary>
        /// Gets whether the currently selected trigger type is an access control door trigger.
        /// </summary>
        bool AccessControlDoorTriggerSelected { get; }

        /// <summary>
        /// Gets whether the currently selected trigger type is an access control point trigger.
        /// </summary>
        bool AccessControlPointTriggerSelected { get; }

        /// <summary>
        /// Gets the collection of access points that can be selected as a trigger source.
        /// </summary>
        ObservableCollection<AccessControlPointViewModel> SelectableAccessPoints { get;  }

        /// <summary>
        /// Gets the collection of doors that can be selected as a trigger source.
        /// </summary>
        ObservableCollection<AccessControlDoorViewModel> SelectableDoors { get; }

        /// <summary>
        /// Gets or sets the selected access point as the trigger source.
        /// </summary>
        AccessControlPointViewModel SelectedAccessPoint { get; set; }

        /// <summary>
        /// Gets or sets the selected door as the trigger source.
        /// </summary>
        AccessControlDoorViewModel SelectedDoor { get; set; }

        /// <summary>
        /// Gets or sets the selected trigger type of AccessControlDoor.
        /// </summary>
        AccessControlTriggerTypeViewModel SelectedTriggerType { get; set; }

        /// <summary>
        /// Gets or sets the ID of the server that the trigger is associated with.
        /// </summary>
        ServerId ServerId { get; set; }

        /// <summary>
        /// Gets or sets the trigger model being configured.
        /// </summary>
        TriggerModel Trigger { get; set; }

        /// <summary>
        /// Gets the list of available trigger types for access control.
        /// </summary>
        ObservableCollection<AccessControlTriggerTypeViewModel> TriggerTypes { get; }

        /// <summary>
        /// Gets or sets the command that closes the dialog with the given result.
        /// </summary>
        ICommand DialogResultCommand { get; set; }
    }
}
