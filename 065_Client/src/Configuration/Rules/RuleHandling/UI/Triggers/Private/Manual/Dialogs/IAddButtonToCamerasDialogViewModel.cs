/*
 * Dialog view model for placing a button on cameras of the selected server; the button id and both
 * labels are nullable, and a separate untoggle label is held.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Dialogs;

using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Data;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Mvvm;
using Telvonex.ClientCommunication.Servers;

public interface IAddButtonToCamerasDialogViewModel : IDialogViewModelBase
{
    IConcurrentObservableCollection<CameraViewModel> Cameras { get; }
    ServerId SelectedServerId { get; set; }
    int? ButtonId { get; set; }
    string? ButtonLabel { get; set; }
    string? ButtonUntoggleLabel { get; set; }
}
