using System;
using System.Collections.Generic;

namespace Client.Common.UI.Wizard.Private;

/// <summary>
/// Makes a new <see cref="WizardControlViewModel{TState}"/> for each wizard that asks, so every wizard has its own
/// pages, state and position.
/// </summary>
public class WizardControlViewModelProvider<TState> : IWizardControlViewModelProvider<TState>
    where TState : class
{
    public IWizardControlViewModel<TState> Provide(TState wizardState, IEnumerable<IWizardPage<TState>> wizardPages, Action completeWizardAction, Action cancelWizardAction)
    {
        return new WizardControlViewModel<TState>(wizardState, wizardPages, completeWizardAction, cancelWizardAction);
    }
}
