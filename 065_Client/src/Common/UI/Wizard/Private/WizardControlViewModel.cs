using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Wizard.Private;

/// <summary>
/// Leads the user through the wizard pages in their order. Next validates the page when the page asks for it,
/// lets it refuse the move, writes its data to the state and shows the next page that is not skipped; after the
/// last page the wizard is complete. Back writes the page data and shows the previous page that is not skipped.
/// A page whose <see cref="IWizardPage{TState}.ApplyDataBeforeShown"/> is true gets the state before it is shown,
/// any other page right after it is shown (an install page shows its progress); either skips itself from there.
/// The pages' own navigate and cancel events do the same as the buttons.
/// </summary>
public class WizardControlViewModel<TState> : ViewModelBase, IWizardControlViewModel<TState>
{
    private readonly Action completeWizardAction;
    private readonly Action cancelWizardAction;

    public WizardControlViewModel(TState wizardState, IEnumerable<IWizardPage<TState>> wizardPages, Action completeWizardAction, Action cancelWizardAction)
    {
        this.completeWizardAction = completeWizardAction;
        this.cancelWizardAction = cancelWizardAction;
        WizardState = wizardState;
        WizardPages = new ReadOnlyCollection<IWizardPage<TState>>(wizardPages.ToList());

        ShowHelpButton = true;
        ShowBackButton = true;
        ShowCancelButton = true;

        BackCommand = new RelayCommandAsync(GoBackAsync, CanGoBack);
        NextCommand = new RelayCommandAsync(GoNextAsync, () => CurrentWizardPage?.CanNavigateToNext == true);
        CancelCommand = new RelayCommand(Cancel, () => CurrentWizardPage?.CanCancelWizard != false);

        foreach (IWizardPage<TState> page in WizardPages)
        {
            page.NavigateToNext += (_, _) => RunNavigation(GoNextAsync());
            page.NavigateToPrevious += (_, _) => RunNavigation(GoBackAsync());
            page.CancelWizard += (_, _) => Cancel();
        }

        RunNavigation(ShowPageAsync(0, WizardDirection.Forward));
    }

    public bool ShowHelpButton
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool ShowBackButton
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool ShowNextButton => CurrentWizardPage?.ShowNextButton == true;

    public bool ShowCancelButton
    {
        get => Get<bool>();
        set => Set(value);
    }

    public ICommand BackCommand { get; }

    public ICommand NextCommand { get; }

    public ICommand CancelCommand { get; }

    public ReadOnlyCollection<IWizardPage<TState>> WizardPages { get; }

    public IWizardPage<TState> CurrentWizardPage
    {
        get => Get<IWizardPage<TState>>();
        private set
        {
            if (Set(value))
            {
                OnPropertyChanged(nameof(ShowNextButton));
            }
        }
    }

    public TState WizardState { get; }

    private int CurrentIndex => CurrentWizardPage == null ? -1 : WizardPages.IndexOf(CurrentWizardPage);

    private bool CanGoBack()
    {
        var page = CurrentWizardPage;
        return page != null && page.ShowBackButton && page.CanNavigateToPrevious
            && WizardPages.Take(CurrentIndex).Any(previous => !previous.IsSkipped);
    }

    private async Task GoNextAsync()
    {
        var page = CurrentWizardPage;
        if (page == null || (page.ValidateWizardPageOnNext && !page.Validate()))
        {
            return;
        }

        if (!await page.OnNavigatingToNextAsync(WizardState))
        {
            return;
        }

        page.AppendToWizardData(WizardState, WizardDirection.Forward);
        if (!await ShowPageAsync(CurrentIndex + 1, WizardDirection.Forward))
        {
            completeWizardAction?.Invoke();
        }
    }

    private async Task GoBackAsync()
    {
        var page = CurrentWizardPage;
        if (page == null)
        {
            return;
        }

        page.AppendToWizardData(WizardState, WizardDirection.Backwards);
        await ShowPageAsync(CurrentIndex - 1, WizardDirection.Backwards);
    }

    private void Cancel()
    {
        var page = CurrentWizardPage;
        if (page != null && (!page.CanCancelWizard || !page.OnPreviewCancelWizard(WizardState)))
        {
            return;
        }

        cancelWizardAction?.Invoke();
    }

    /// <summary>
    /// Shows the first page from <paramref name="index"/> on, in the direction given, that is not skipped.
    /// False when there is none.
    /// </summary>
    private async Task<bool> ShowPageAsync(int index, WizardDirection direction)
    {
        int step = direction == WizardDirection.Forward ? 1 : -1;
        for (; index >= 0 && index < WizardPages.Count; index += step)
        {
            var page = WizardPages[index];
            if (page.ApplyDataBeforeShown)
            {
                await page.ApplyWizardDataToPageAsync(WizardState, direction);
            }

            if (page.ApplyDataBeforeShown && page.IsSkipped)
            {
                continue;
            }

            CurrentWizardPage = page;
            if (!page.ApplyDataBeforeShown)
            {
                await page.ApplyWizardDataToPageAsync(WizardState, direction);
                if (page.IsSkipped)
                {
                    // It hands on what it holds as Next does (the restore points past a skipped time warning).
                    page.AppendToWizardData(WizardState, direction);
                    continue;
                }

                // The header and buttons read the page when it was shown: again, now that it has its data.
                OnPropertiesChanged(nameof(CurrentWizardPage), nameof(ShowNextButton));
            }

            CommandManager.InvalidateRequerySuggested();
            return true;
        }

        return false;
    }

    private static async void RunNavigation(Task navigation)
    {
        try
        {
            await navigation;
        }
        catch (Exception exception)
        {
            Log.Error($"Wizard navigation failed: {exception}");
        }
    }
}
