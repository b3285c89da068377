namespace Client.Application.WhatsNew.Private
{
    using System.Windows.Input;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using CA.Core.Net;
    using CA.Core.Processes;
    using Client.Common;
    using Client.Common.UI.Customization;

    /// <summary>
    /// What callers use of <see cref="WhatIsNewSplashViewModel"/>.
    /// </summary>
    internal interface IWhatIsNewSplashViewModel : IDialogViewModelBase
    {
        string ProductName { get; set; }

        string WhatsNewAddress { get; set; }

        ICustomizationClientSettings CustomizationClientSettings { get; set; }

        IInternetAvailabilityService InternetAvailabilityService { get; }

        ICommand OpenWhatsNewCommand { get; }

        ICommand OpenOnlineWhatsNewCommand { get; }

        ICommand CloseDialogCommand { get; }
    }
}
