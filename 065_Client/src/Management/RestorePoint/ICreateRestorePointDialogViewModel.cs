/*
 * Dialog view model holding an editable restore point description.
 */
using Telvonex.UI.Mvvm;

namespace Client.Management.RestorePoint
{
    public interface ICreateRestorePointDialogViewModel : IDialogViewModelBase
    {
        string Description { get; set; }
    }
}
