/*
 * Dialog view model contract for attaching a button to cameras, exposing change notifications, the
 * camera list, a server and the button's details.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;

using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Data;

namespace Client.Configuration.Rules.ManualTriggerWizard.Private
{
    public interface IAddButtonToCamerasDialogViewModel : IDialogViewModelBase, INotifyPropertyChanged
    {
        IEnumerable<CameraViewModel> Cameras { get; set; }
        ServerId SelectedServerId { get; set; }
        /// <summary>
        /// Nullable; null means no button id is set.
        /// </summary>
        int? ButtonId { get; set; }
        string ButtonLabel { get; set; }
        string ButtonUntoggleLabel { get; set; }
    }
}
