/*
 * Declares a replace-wizard page over WizardState that reports diff retrieval through a busy flag
 * and separate progress-bar and error-message visibilities.
 */
using System.ComponentModel;
using System.Windows;

using Telvonex.UI.Mvvm;

using Client.Common.UI.Wizard;



namespace Client.Management.RestorePoint.ReplaceWizard.RetrieveDiff
{
    public interface IRetrieveReplaceDiffControlViewModel : IWizardPage<WizardState>, IViewModelBase, INotifyPropertyChanged
    {
        Visibility ProgressBarVisibility { get; }
        Visibility ErrorMessageVisibility { get; }
        bool IsRetrievingDiff { get; }
    }
}
