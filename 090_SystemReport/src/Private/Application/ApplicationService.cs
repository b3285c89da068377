using Telvonex.UI.Mvvm;
using SystemReport.Private.UI;
using System;

namespace SystemReport.Private.Application
{
    /// <summary>
    /// Class application service.
    /// </summary>
    /// <seealso cref="IApplicationService" />
    public class ApplicationService : IApplicationService
    {
        #region Fields

        private readonly IViewService viewService;
        /// <summary>
        /// Called on every Run, so each run gets the view model the provider returns rather than
        /// one held from construction.
        /// </summary>
        private readonly Func<MainWindowViewModel> mainWindowProvider;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationService" /> class.
        /// </summary>
        /// <param name="viewService">Service, that handle view windows.</param>
        /// <param name="mainWindowProvider">provider function for MainWindow instance.</param>
        public ApplicationService(IViewService viewService, Func<MainWindowViewModel> mainWindowProvider)
        {
            this.viewService = viewService;
            this.mainWindowProvider = mainWindowProvider;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs this application.
        /// </summary>
        public void Run()
        {
            // The view model is obtained first and passed to Show, which pairs it with the main
            // window.
            MainWindowViewModel mainWindowViewModel = mainWindowProvider.Invoke();
            viewService.Show<MainWindow>(mainWindowViewModel);
        }

        #endregion
    }
}
