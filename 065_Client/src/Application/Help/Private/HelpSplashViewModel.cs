/*
 * View model for the help splash dialog, which offers online help, offline help or closing. Online
 * help opens OnlineAddress through the process service and leaves the dialog open. Offline help
 * closes the dialog with a true result and closing gives false, so the caller can tell the two
 * apart from the dialog result.
 */
using System;
using System.Windows.Input;
using Telvonex.Core.Logging;

namespace Client.Application.Help.Private
{
    internal class HelpSplashViewModel : Telvonex.UI.Mvvm.DialogViewModelBase, IHelpSplashViewModel
    {
        private readonly CA.Core.Processes.IProcessService processService;

        public HelpSplashViewModel(Client.Common.UI.Customization.ICustomizationClientSettings customizationClientSettings, Client.Common.IProductNames productNames, CA.Core.Processes.IProcessService processService, string onlineAddress)
        {
            this.CustomizationClientSettings = customizationClientSettings;
            this.OpenOnlineHelpCommand = new Telvonex.UI.Mvvm.RelayCommand(() => this.OpenOnlineHelp());
            this.OpenOfflineHelpCommand = new Telvonex.UI.Mvvm.RelayCommand(() => this.DialogResultCommand.Execute(true));
            this.CloseDialogCommand = new Telvonex.UI.Mvvm.RelayCommand(() => this.DialogResultCommand.Execute(false));
            this.processService = processService;
            this.ProductName = productNames.ClientProductName;
            this.OnlineAddress = onlineAddress;
        }

        public string ProductName
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string OnlineAddress
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public Client.Common.UI.Customization.ICustomizationClientSettings CustomizationClientSettings
        {
            get => this.Get<Client.Common.UI.Customization.ICustomizationClientSettings>();
            set => this.Set(value);
        }

        public ICommand OpenOnlineHelpCommand { get; }

        public ICommand OpenOfflineHelpCommand { get; }

        public ICommand CloseDialogCommand { get; }

        private void OpenOnlineHelp()
        {
            Log.Info("ControlEvent - Opening help in external browser");
            // The Uri constructor throws if OnlineAddress is null or is not an absolute URI,
            // before TryOpen is reached.
            this.processService.TryOpen(new Uri(this.OnlineAddress));
        }
    }
}
