using Client.Configuration.Rules.RuleHandling.Data;
using System.Collections.Generic;
using System.ComponentModel;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Rules.ManualTriggerWizard.Private
{
    /// <summary>
    /// Represents the view model interface for editing button configurations.
    /// </summary>
    public interface IEditButtonConfigurationControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the ID of the button.
        /// </summary>
        int? ButtonId { get; set; }

        /// <summary>
        /// Gets or sets the version of the button.
        /// </summary>
        int ButtonVersion { get; set; }

        /// <summary>
        /// Gets or sets the label of the button.
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// Gets or sets the tooltip of the button.
        /// </summary>
        string Tooltip { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the button is a toggle button.
        /// </summary>
        bool IsToggleButton { get; set; }

        /// <summary>
        /// Gets or sets the label of the untoggle state.
        /// </summary>
        string UntoggleLabel { get; set; }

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
        /// Gets or sets the ID of the copied button.
        /// </summary>
        /// <remarks>
        /// This property is used when creating a new button by copying settings.
        /// By storing the ID we can skip this in the lookup when copying the state.
        /// </remarks>
        int? CopiedButtonId { get; set; }

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        void Initialize();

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

        /// <summary>
        /// Registers the validators for the view model.
        /// </summary>
        void RegisterValidators();
    }
}
