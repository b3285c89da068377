/*
 * Declares the replace-wizard summary page over WizardState, adding only a read-only subtitle.
 */
using System.ComponentModel;

using Telvonex.UI.Mvvm;

using Client.Common.UI.Wizard;



namespace Client.Management.RestorePoint.ReplaceWizard.Summary
{
    public interface IReplaceSummaryControlViewModel : IWizardPage<WizardState>, IViewModelBase, INotifyPropertyChanged
    {
        string SubTitle { get; }
    }
}
