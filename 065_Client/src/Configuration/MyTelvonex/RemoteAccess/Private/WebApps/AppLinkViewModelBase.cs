/*
 * Shared base for the app-link items: the constructor wires ShowAppWebPageCommand to a method that
 * asks the subclass for its address through GetWebAddress, logs it, and starts it through the
 * IShell with a normal window style.
 */
namespace Client.Configuration.MyTelvonex.RemoteAccess.Private.WebApps
{
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.Core.Logging;
    using Client.Common.OS;
    using Telvonex.UI.Mvvm;

    internal abstract class AppLinkViewModelBase : ViewModelBase, IAppLinkItemViewModel
    {
        private readonly IShell shell;

        protected AppLinkViewModelBase(IShell shell)
        {
            this.shell = shell;
            this.ShowAppWebPageCommand = new RelayCommandAsync(this.ShowAppWebPageAsync);
        }

        public ICommand ShowAppWebPageCommand
        {
            get => this.Get<ICommand>();
            private set => this.Set(value);
        }

        private Task ShowAppWebPageAsync()
        {
            var url = this.GetWebAddress();
            Log.Info($"ControlEvent - Showing app webpage: {url}");
            return this.shell.StartAsync(url, "", ProcessWindowStyle.Normal);
        }

        /// <summary>
        /// Read each time the command runs, not cached.
        /// </summary>
        protected abstract string GetWebAddress();
    }
}
