/*
 * Steps the user through a list of parameter view models one at a time and returns the parameters
 * that were confirmed. OpenAsync makes the first view model current, then polls every 200 ms until
 * CurrentViewModel becomes null. NextCommand records the current parameter and advances, or sets
 * null after the last one. CancelCommand clears the current view model and cancels the token, so
 * the wait throws. The window is closed either way, and isClosing keeps Cancel from closing it a
 * second time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Client.LiveView.OnScreenControl.UI
{
    public class OnScreenControlWindowViewModel : Telvonex.UI.Mvvm.WindowViewModelBase
    {
        #region Constructor
        public OnScreenControlWindowViewModel()
        {
            NextCommand = new Telvonex.UI.Mvvm.RelayCommand(NavigateToNext, CanNavigateToNext);
            CancelCommand = new Telvonex.UI.Mvvm.RelayCommand(Cancel);
        }
        #endregion

        #region Properties
        public ICommand NextCommand { get; private set; }
        public Telvonex.UI.Mvvm.RelayCommand CancelCommand { get; private set; }
        public IList<OnScreenControlParameterViewModelBase> InputViewModels { get; set; }
        public Telvonex.UI.Mvvm.IViewModelBase HostViewModel { get; set; }
        public OnScreenControlParameterViewModelBase CurrentViewModel
        {
            get { return Get<OnScreenControlParameterViewModelBase>(nameof(CurrentViewModel)); }
            set { Set(value, nameof(CurrentViewModel)); }
        }
        #endregion

        #region Public methods
        public async Task<IList<ParameterBase>> OpenAsync()
        {
            // Any wait left from an earlier OpenAsync call is cancelled before a new token source
            // replaces it.
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
            var ct = cts.Token;
            isClosing = false;
            inputParameters = new List<ParameterBase>();
            CurrentViewModel = InputViewModels?.FirstOrDefault();

            try
            {
                // With a null or empty InputViewModels there is nothing to wait for, so the window
                // closes at once and an empty list is returned.
                if (CurrentViewModel != null)
                {
                    while (CurrentViewModel != null)
                    {
                        await Task.Delay(200, ct);
                    }

                    // If the loop ended because of Cancel, this throws OperationCanceledException
                    // instead of returning a partial list.
                    ct.ThrowIfCancellationRequested();
                }
            }
            finally
            {
                // Runs on success and on cancellation alike. isClosing is set first, so a later
                // Cancel returns without closing again.
                isClosing = true;
                CloseCommand.Execute(null);
            }

            return inputParameters;
        }
        #endregion

        #region Private methods
        private void NavigateToNext()
        {
            // With three view models, Next at index 2 adds the third parameter and sets
            // CurrentViewModel to null, which ends the wait in OpenAsync.
            var currentIndex = InputViewModels.IndexOf(CurrentViewModel);
            inputParameters.Add(CurrentViewModel.Parameter);

            if (currentIndex == InputViewModels.Count - 1)
            {
                CurrentViewModel = null;
            }
            else
            {
                CurrentViewModel = InputViewModels[currentIndex + 1];
            }
        }

        private bool CanNavigateToNext()
        {
            // Next is enabled only when the current view model allows it, and it is disabled when
            // there is none.
            return CurrentViewModel?.CanNavigateToNext ?? false;
        }
        private void Cancel()
        {
            if (isClosing)
            {
                return;
            }

            isClosing = true;
            CloseCommand.Execute(null);
            CurrentViewModel = null;
            // Cancel the token source, causing await points to throw exceptions.
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }
        #endregion

        #region Member variables
        private IList<ParameterBase> inputParameters;
        private CancellationTokenSource cts;
        private bool isClosing;
        #endregion
    }
}
