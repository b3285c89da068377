/*
 * Declares the restore-wizard summary page over WizardState. It has a subtitle and a header, plus
 * paired visibilities that switch between a summary view and a no-configuration text.
 */
using System.ComponentModel;
using System.Windows;

using Telvonex.UI.Mvvm;

using Client.Common.UI.Wizard;



namespace Client.Management.RestorePoint.RestoreWizard.Summary
{
    public interface IRestoreSummaryControlViewModel : IWizardPage<WizardState>, IViewModelBase, INotifyPropertyChanged
    {
        string SubTitle { get; }
        Visibility SummaryVisibility { get; }
        Visibility NoConfigurationVisibility { get; }
        string NoConfigurationText { get; }
        string SummaryHeader { get; }
    }
}
