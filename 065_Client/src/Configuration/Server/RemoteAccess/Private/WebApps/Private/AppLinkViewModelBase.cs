using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.OS;

namespace Client.Configuration.Server.RemoteAccess.Private.WebApps.Private
{
    /// <summary>
    /// A base view model for link objects.
    /// </summary>
    internal abstract class AppLinkViewModelBase : ViewModelBase, IAppLinkItemViewModel
    {
        /// <summary>Instance of <see cref="IShell"/> used for executing a process/application.</summary>
        private readonly IShell shell;

        /// <summary>Initializes a new instance of the <see cref="AppLinkViewModelBase"/> class.</summary>
        /// <param name="shell">
        /// Instance of <see cref="IShell"/> used for executing a process/application.
        /// </param>
        protected AppLinkViewModelBase(IShell shell)
        {
            this.shell = shell;
            // Created once in the constructor, so every subclass gets the command without wiring
            // it. GetWebAddress is only called when the command runs, not during construction.
            ShowAppWebPageCommand = new RelayCommandAsync(ShowAppWebPageAsync);
        }

        /// <summary>
        /// Gets a command that starts a process with a web page showing app in a link.
        /// </summary>
        public ICommand ShowAppWebPageCommand
        {
            get { return Get<ICommand>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Gets the web address of the web page.
        /// </summary>
        /// <returns>The web address of the web page.</returns>
        protected abstract string GetWebAddress();

        /// <summary>
        /// Shows the web page of the app in a link.
        /// </summary>
        /// <returns>Asynchronous operation for showing the web page.</returns>
        private Task ShowAppWebPageAsync()
        {
            var webPageAddress = GetWebAddress();

            // The full address is written to the log each time a link is used.
            Log.Info($"ControlEvent - Showing app webpage: {webPageAddress}");
            // Starts the address with no arguments and a normal window. The returned task is the
            // one the relay command awaits, so failures surface there.
            return shell.StartAsync(webPageAddress, "", ProcessWindowStyle.Normal);
        }
    }
}
