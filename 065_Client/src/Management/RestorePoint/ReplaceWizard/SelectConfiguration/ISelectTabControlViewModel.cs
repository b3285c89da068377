/*
 * Declares a replace-wizard page over WizardState whose only added member is a settable tab index.
 */
using System.ComponentModel;

using Telvonex.UI.Mvvm;

using Client.Common.UI.Wizard;



namespace Client.Management.RestorePoint.ReplaceWizard.SelectConfiguration
{
    public interface ISelectTabControlViewModel : IWizardPage<WizardState>, IViewModelBase, INotifyPropertyChanged
    {
        int TabIndex { get; set; }
    }
}
