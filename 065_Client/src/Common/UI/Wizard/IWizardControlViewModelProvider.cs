/*
 * Builds a wizard control view model from a reference-type state, its pages, and the complete and
 * cancel callbacks.
 */
using System.Collections.Generic;

namespace Client.Common.UI.Wizard;

public interface IWizardControlViewModelProvider<TState>
    where TState : class
{
    IWizardControlViewModel<TState> Provide(TState wizardState, IEnumerable<IWizardPage<TState>> wizardPages, System.Action completeWizardAction, System.Action cancelWizardAction);
}
