using System;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Wizard
{
    /// <summary>
    /// Text on the next button.
    /// </summary>
    public enum WizardNextButtonText
    {
        /// <summary>
        /// It's not the last page. "Next" is shown.
        /// </summary>
        Next = 0,

        /// <summary>
        /// It's the last page, and a file is being imported. "Import" is shown.
        /// </summary>
        Import,

        /// <summary>
        /// It's the last page, and there is a file to install. "Install" is shown.
        /// </summary>
        Install,

        /// <summary>
        /// It's the last page, and this is not an Import or Install. "Finish" is shown.
        /// </summary>
        Finish,

        /// <summary>
        /// It's the last page, and the Wizard is in read only. "Close" is shown.
        /// </summary>
        Close,
    }

    /// <summary>
    /// Interface for pages in a wizard.
    /// </summary>
    public interface IWizardPage<in TState> : IViewModelBase
    {
        /// <summary>
        /// Raised when going from the wizard page to the next one.
        /// </summary>
        event EventHandler<EventArgs>? NavigateToNext;

        /// <summary>
        /// Raised when going from the wizard page to the previous one.
        /// </summary>
        event EventHandler<EventArgs>? NavigateToPrevious;

        /// <summary>
        /// Raised when the user wants to cancel the wizard.
        /// </summary>
        event EventHandler<EventArgs>? CancelWizard;

        /// <summary>
        /// The title of the page, can be used for instance in an info panel beside the wizard page content.
        /// </summary>
        string? Title { get; }

        /// <summary>
        /// Gets the telemetry name of the wizard page. Not safe for localization.
        /// </summary>
        string TelemetryName { get; }

        /// <summary>
        /// Gets a value indicating whether to enable the backward button.
        /// </summary>
        bool CanNavigateToPrevious { get; }

        /// <summary>
        /// Gets a value indicating whether to enable the forward button.
        /// </summary>
        bool CanNavigateToNext { get; }

        /// <summary>
        /// Gets a value indicating whether the forward button is shown at all.
        /// </summary>
        bool ShowNextButton { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the page should be skipped when going to the next wizard page.
        /// Will throw exceptions if called from the ctor.
        /// </summary>
        bool IsSkipped { get; set; }

        /// <summary>
        /// Gets a value indicating whether <see cref="ApplyWizardDataToPageAsync"/> should be performed
        /// before the <see cref="OnNavigatingToNextAsync"/> is performed.
        /// If the <see cref="ApplyWizardDataToPageAsync"/> method is unused, this method should return false.
        /// </summary>
        bool ApplyDataBeforeShown { get; }

        /// <summary>
        /// Gets or sets the text for the Next/Finish button.
        /// </summary>
        WizardNextButtonText NextButtonText { get; set; }

        /// <summary>
        /// Gets the text for the Cancel/Close button.
        /// </summary>
        WizardCancelButtonText CancelButtonText { get; }

        /// <summary>
        /// Set to false if wizard should not allow the user to cancel the wizard.
        /// Can for instance be used when the wizard has been read only.
        /// </summary>
        bool CanCancelWizard { get; }

        /// <summary>
        /// Set to false if the cancel button should not be shown.
        /// </summary>
        bool ShowCancelButton { get; }

        /// <summary>
        /// Set to False if the back button should not be shown.
        /// </summary>
        bool ShowBackButton { get; }

        /// <summary>
        /// Set to False if the <see cref="Validate"/> method should not be called when the Next button is pressed.
        /// </summary>
        bool ValidateWizardPageOnNext { get; }

        /// <summary>
        /// Checks that the input is valid.
        /// Used internally in the Wizard.
        /// </summary>
        /// <returns>True if valid.</returns>
        bool Validate();

        /// <summary>
        /// Should be used to trigger UI logic when the user navigates to next item, e.g. showing a dialog, trigger to delete credential, etc.
        /// The user is not navigated automatically when the Task is done.
        /// Avoid long running operations.
        /// </summary>
        /// <returns>true if if the navigation to the next step should be done.</returns>
        Task<bool> OnNavigatingToNextAsync(TState wizardState);

        /// <summary>
        /// Should be used to apply the wizard data to the page before it is shown.
        /// </summary>
        /// <remarks>
        /// Do not perform any remote operations here, as it is used in all modes (read, view, create) of the wizard.
        /// </remarks>
        Task ApplyWizardDataToPageAsync(TState wizardState, WizardDirection direction);

        /// <summary>
        /// Should be used to write the page data to the wizard data.
        /// </summary>
        void AppendToWizardData(TState wizardState, WizardDirection direction);

        /// <summary>
        /// Queried when the Cancel button is pressed. If the cancel action should continue, then return true.
        /// If a dialog is shown (eg. "Are you sure you want to cancel the operation" message box),
        /// and the user does NOT want to cancel the operation, then return false.
        /// </summary>
        /// <param name="wizardState">The <typeparamref name="TState"/> that the page handles.</param>
        /// <returns>True if the cancellation should continue.</returns>
        bool OnPreviewCancelWizard(TState wizardState);
    }
}
