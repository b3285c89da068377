/*
 * Defines the wizard host view model over a state type. It exposes the back, next and cancel
 * commands, the button visibility flags, the read-only page list, the current page, and the state
 * object that pages read and write.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;

namespace Client.Common.UI.Wizard
{
    public interface IWizardControlViewModel<TState>
    {
        bool ShowHelpButton { get; set; }
        bool ShowBackButton { get; set; }
        bool ShowNextButton { get; }
        bool ShowCancelButton { get; set; }

        ICommand BackCommand { get; }
        ICommand NextCommand { get; }
        ICommand CancelCommand { get; }

        ReadOnlyCollection<IWizardPage<TState>> WizardPages { get; }
        IWizardPage<TState> CurrentWizardPage { get; }
        TState WizardState { get; }
    }
}
