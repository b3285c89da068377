namespace Client.Application.Help.Private
{
    using System;
    using System.Windows.Input;
    using Telvonex.Core.Logging;

    /// <summary>
    /// What callers use of <see cref="HelpSplashViewModel"/>.
    /// </summary>
    internal interface IHelpSplashViewModel
    {
        string ProductName { get; set; }

        string OnlineAddress { get; set; }

        Client.Common.UI.Customization.ICustomizationClientSettings CustomizationClientSettings { get; set; }

        ICommand OpenOnlineHelpCommand { get; }

        ICommand OpenOfflineHelpCommand { get; }

        ICommand CloseDialogCommand { get; }
    }
}
