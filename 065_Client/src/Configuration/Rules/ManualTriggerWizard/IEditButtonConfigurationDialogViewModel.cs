using Client.Configuration.Rules.RuleHandling.Data;
using System.Collections.Generic;
using System.ComponentModel;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Configuration.Rules.ButtonHandling;

namespace Client.Configuration.Rules.ManualTriggerWizard
{
    /// <summary>
    /// Represents the dialog view model interface for editing button configurations.
    /// </summary>
    public interface IEditButtonConfigurationDialogViewModel : IDialogViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the button configuration.
        /// </summary>
        ButtonConfiguration Button { get; set; }

        /// <summary>
        /// Gets or sets the ID of the copied button.
        /// </summary>
        /// <remarks>
        /// This property is used when creating a new button by copying settings.
        /// The ID comes from the original button to be used for lookup when copying state.
        /// </remarks>
        int? CopiedButtonId { get; set; }

        /// <summary>
        /// Gets or sets the ID of the selected server.
        /// </summary>
        /// <remarks>
        /// This property is used to validate the server from the selected 
        /// camera/maps during button edit.
        /// </remarks>
        ServerId SelectedServerId { get; set; }

        /// <summary>
        /// Gets or sets the IDs of the selected camera bindings.
        /// </summary>
        IEnumerable<int> SelectedCameraBindings { get; set; }

        /// <summary>
        /// Gets or sets the IDs of the selected map bindings.
        /// </summary>
        IEnumerable<int> SelectedMapBindings { get; set; }

        /// <summary>
        /// Gets the camera bindings for the button.
        /// </summary>
        /// <returns>An enumerable of button camera binding updates.</returns>
        IEnumerable<ButtonCameraBindingUpdate> GetCameraBindings();

        /// <summary>
        /// Gets the map bindings for the button.
        /// </summary>
        /// <returns>An enumerable of button map binding updates.</returns>
        IEnumerable<ButtonMapBindingUpdate> GetMapBindings();
    }
}
