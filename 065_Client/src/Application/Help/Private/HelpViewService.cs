/*
 * Opens a window for a view model on a new STA thread that runs its own WPF dispatcher, so the
 * window is serviced apart from the main UI thread. Closing such a window only hides it until the
 * application exits; at that point the close also stops that thread's dispatcher. CloseOnOwnThread
 * and ActivateOnOwnThread reach the window through the view model's View and run their work on the
 * window's own dispatcher.
 */
using System;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.Localization;
using System.Threading;

namespace Client.Application.Help.Private
{
    internal class HelpViewService : IHelpViewService
    {
        private readonly ILocalizationService localizationService;

        public HelpViewService(ILocalizationService localizationService)
        {
            this.localizationService = localizationService;
        }

        public void ShowOnOwnThread<T>(IWindowViewModelBase viewModel) where T : Window, new()
        {
            Parameter.RequiresNotNull(viewModel);

            Thread thread = new Thread(() =>
            {
                localizationService.InitializeLanguageSettings();
                var window = new T { DataContext = viewModel };
                // the window is joined to its view model as the view service does (the view model's View, through which
                // its own CloseCommand closes the window and CloseOnOwnThread/ActivateOnOwnThread find it)
                ViewServiceBehaviors.SetIsConnectedToViewModel(window, true);
                window.Show();
                
                // Shared by the two handlers below. The Exit handler, running on the main thread,
                // sets it and then calls CloseOnOwnThread, whose blocking Dispatcher.Invoke makes
                // the Closing handler see true.
                var isApplicationShuttingDown = false;

                // Outside shutdown the close is cancelled and the window hidden, so the window and
                // its thread live on for ActivateOnOwnThread to show again. At shutdown the
                // dispatcher is stopped instead, which lets Dispatcher.Run return and this
                // foreground thread end.
                window.Closing += (sender, args) =>
                {
                    if (isApplicationShuttingDown)
                        window.Dispatcher.InvokeShutdown();
                    else
                    {
                        args.Cancel = true;
                        window.Hide();
                    }
                    
                };
                
                // The Exit subscription is queued onto the main application's dispatcher, the
                // thread that owns Application.Current.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    System.Windows.Application.Current.Exit += (sender, args) =>
                    {
                        isApplicationShuttingDown = true;
                        CloseOnOwnThread(viewModel);
                    };
                }));

                // Let the dispatcher run on this thread until shutdown.
                System.Windows.Threading.Dispatcher.Run();
            });
            // WPF windows need a single-threaded apartment, and the state must be set before
            // Start.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }
        
        public void CloseOnOwnThread(IViewModelBase viewModel)
        {
            Parameter.RequiresNotNull(viewModel);

            if (viewModel.View == null)
            {
                Log.Error("ViewModel doesn't have view");
                return;
            }

            var ownerWindow = viewModel.View.FindOwner();
            if (ownerWindow == null)
            {
                Log.Error("Could not find window to activate");
                return;
            }

            // Invoke waits until the window thread has run Close, including its Closing handler.
            ownerWindow.Dispatcher.Invoke(() =>
            {
                ownerWindow.Close();
            });
        }

        public bool ActivateOnOwnThread(IViewModelBase viewModel)
        {
            Parameter.RequiresNotNull(viewModel);

            if (viewModel.View == null)
            {
                Log.Error("ViewModel doesn't have view");
                return false;
            }

            var ownerWindow = viewModel.View.FindOwner();
            if (ownerWindow == null)
            {
                Log.Error("Could not find window to activate");
                return false;
            }

            // BeginInvoke only queues Show and Activate, so true means the window was found, not
            // that it is already visible. Show is needed because closing only hid the window.
            ownerWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                ownerWindow.Show();
                ownerWindow.Activate();
            }));

            return true;
        }
    }
}
