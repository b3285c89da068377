/*
 * Runs the step-by-step input window for a camera feature's parameters. OpenAsync shows the first
 * input view model, then polls every 200 ms until CurrentViewModel becomes null. NavigateToNext
 * collects each confirmed parameter and moves on, while Cancel clears the current view and cancels
 * the token. OpenAsync then either returns the collected list or throws on cancel, and always
 * closes the window.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.LiveView.CameraFeatures.UI
{
    public class CameraFeatureWindowViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Filled in confirmation order by NavigateToNext and returned by OpenAsync; a new list is
        /// made for each opening.
        /// </summary>
        private IList<ParameterBase> inputParameters;

        public CameraFeatureWindowViewModel()
        {
            NextCommand = new RelayCommand(NavigateToNext, CanNavigateToNext);
            CancelCommand = new RelayCommand(Cancel);
        }

        public ICommand NextCommand { get; private set; }

        public RelayCommand CancelCommand { get; private set; }

        public IList<CameraFeatureParameterViewModelBase> InputViewModels { get; set; }


        public IViewModelBase HostViewModel { get; set; }

        public CameraFeatureParameterViewModelBase CurrentViewModel { get { return Get<CameraFeatureParameterViewModelBase>(); } set { Set(value); } }

        private CancellationTokenSource cts;
        private bool isClosing;

        public async Task<IList<ParameterBase>> OpenAsync()
        {
            // A previous wait still running is cancelled before its token source is replaced.
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
            var ct = cts.Token;
            isClosing = false;
            inputParameters = new List<ParameterBase>();
            // With no input view models the loop is skipped and an empty list comes back after the
            // window closes.
            CurrentViewModel = InputViewModels?.FirstOrDefault();
            try
            {
                if (CurrentViewModel != null)
                {
                    while (CurrentViewModel != null)
                    {
                        // Cancel makes this delay throw TaskCanceledException, which passes
                        // through the finally block to the caller.
                        await Task.Delay(200, ct);
                    }

                    // Also catches a cancel that lands after the last delay ended but before the
                    // loop test.
                    ct.ThrowIfCancellationRequested();
                }
            }
            finally
            {
                // Closing the window as a cancelled command (if this happens before or after deciding the parameters)
                isClosing = true;
                // Set before closing so a Cancel that runs after this returns early and does not
                // close the window a second time.
                CloseCommand.Execute(null);
            }

            return inputParameters;
        }

        private void NavigateToNext()
        {
            // For example, with three inputs and the third shown, currentIndex is 2 and equals
            // Count minus 1, so CurrentViewModel becomes null and OpenAsync returns.
            var currentIndex = InputViewModels.IndexOf(CurrentViewModel);
            // Adds the current input's parameter object, which its view model has already updated
            // with the chosen value.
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
            // Enabled only when an input is shown and reports that it may advance.
            return CurrentViewModel?.CanNavigateToNext ?? false;
        }

        private void Cancel()
        {
            // Guards against closing twice, whether the first close came from here or from
            // OpenAsync.
            if (isClosing)
            {
                return;
            }
            isClosing = true;
            CloseCommand.Execute(null);
            // Clearing CurrentViewModel ends the polling loop, and the cancel makes a pending
            // delay throw.
            CurrentViewModel = null;
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }
    }
}
