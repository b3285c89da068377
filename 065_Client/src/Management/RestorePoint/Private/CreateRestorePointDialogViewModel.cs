/*
 * Backs the dialog's Description text. It registers a validator at construction, so an empty or
 * whitespace-only description fails validation and shows the resource prompt.
 */
using Telvonex.UI.Mvvm;
using Client.Common.UI.ValidationRules;
using Client.Properties;

namespace Client.Management.RestorePoint.Private
{
    internal class CreateRestorePointDialogViewModel : DialogViewModelBase, ICreateRestorePointDialogViewModel
    {
        public CreateRestorePointDialogViewModel()
        {
            RegisterValidators(() => Description, new NotNullOrWhiteSpaceValidationRule(Resources.CreateRestorePoint_EnterDescription));
        }

        public string Description
        {
            get => Get<string>();
            set => Set(value);
        }
    }
}
