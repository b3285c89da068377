using System;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Wizard
{
    /// <summary>
    /// Base class for the view models of wizard pages: the defaults of <see cref="IWizardPage{TState}"/>,
    /// which the pages override where they differ.
    /// </summary>
    public abstract class WizardPageViewModelBase<TState> : ViewModelBase, IWizardPage<TState>
    {
        public virtual event EventHandler<EventArgs> NavigateToNext;

        public virtual event EventHandler<EventArgs> NavigateToPrevious;

        public virtual event EventHandler<EventArgs> CancelWizard;

        public virtual string Title => null;

        public virtual string TelemetryName => GetType().Name;

        public virtual bool CanNavigateToPrevious => true;

        public virtual bool CanNavigateToNext => true;

        public virtual bool ShowNextButton => true;

        public bool IsSkipped
        {
            get => Get<bool>();
            set => Set(value);
        }

        public virtual bool ApplyDataBeforeShown => false;

        public virtual WizardNextButtonText NextButtonText
        {
            get => Get<WizardNextButtonText>();
            set => Set(value);
        }

        public virtual WizardCancelButtonText CancelButtonText => WizardCancelButtonText.Cancel;

        public virtual bool CanCancelWizard => true;

        public virtual bool ShowCancelButton => true;

        public virtual bool ShowBackButton => true;

        public virtual bool ValidateWizardPageOnNext => false;

        public virtual Task<bool> OnNavigatingToNextAsync(TState wizardState)
        {
            return Task.FromResult(true);
        }

        public virtual Task ApplyWizardDataToPageAsync(TState wizardState, WizardDirection direction)
        {
            return Task.CompletedTask;
        }

        public virtual void AppendToWizardData(TState wizardState, WizardDirection direction)
        {
        }

        public virtual bool OnPreviewCancelWizard(TState wizardState)
        {
            return true;
        }
    }
}
