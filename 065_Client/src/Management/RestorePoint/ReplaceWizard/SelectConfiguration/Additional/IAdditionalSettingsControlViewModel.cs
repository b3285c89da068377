/*
 * Declares a replace-wizard page over WizardState with one settable option: whether all action
 * rules are replaced.
 */
using System.ComponentModel;

using Telvonex.UI.Mvvm;

using Client.Common.UI.Wizard;



namespace Client.Management.RestorePoint.ReplaceWizard.SelectConfiguration.Additional
{
    public interface IAdditionalSettingsControlViewModel : IWizardPage<WizardState>, IViewModelBase, INotifyPropertyChanged
    {
        bool ReplaceAllActionRules { get; set; }
    }
}
