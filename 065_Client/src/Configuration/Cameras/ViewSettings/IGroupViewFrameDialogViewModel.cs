/*
 * Dialog view model contract that exposes an editable group name and an editable title.
 */
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Cameras.ViewSettings
{
    public interface IGroupViewFrameDialogViewModel : IDialogViewModelBase
    {
        string GroupName { get; set; }

        string Title { get; set; }
    }
}
