namespace Client.Common.AoaSettings.Private
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentCollection;
    using CA.Core.WebProxy.ProxyEndpointListener;
    using Client.Application.Hotkey;
    using Client.Common.UI.Controls.Web.LocalStorage;
    using Client.Common.UI.Controls.Web;
    using Client.Common.WebProxy;
    using Client.DeviceWeb;
    using JetBrains.Annotations;

    /// <summary>
    /// What callers use of <see cref="AoaSettingsWebViewModel"/>.
    /// </summary>
    public interface IAoaSettingsWebViewModel : IDialogViewModelBase
    {
        IWebBrowserViewModel WebBrowserViewModel { get; set; }

        IWebBrowserViewModel CachedWebBrowserViewModel { get; set; }

        IConcurrentObservableCollection<IWebBrowserViewModel> WebBrowserViewModels { get; }

        string Title { get; }

        int SelectedCameraIndex { get; set; }

        ICommand NextCommand { get; }

        ICommand BackCommand { get; }

        ConcurrentObservableCollection<AoaSettingsWebParameters> CameraList { get; set; }
    }
}
