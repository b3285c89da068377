namespace Client.Common.UI.Controls.Web
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Hotkey = Client.Application.Hotkey;
    using Threading = Telvonex.Core.Threading;
    using UIDispatcher = Telvonex.UI.UIDispatcher;

    /// <summary>
    /// What callers use of <see cref="WebBrowserViewModel"/>.
    /// </summary>
    public interface IWebBrowserViewModel : IViewModelBase
    {
        event EventHandler<Threading.EventArgs<string>> FrameLoadStart;

        ICommand ForwardCommand { get; }

        ICommand BackCommand { get; }

        ICommand ReloadCommand { get; }

        IAcsWebBrowser Browser { get; set; }

        string Address { get; set; }

        BrowserSetup BrowserSetup { get; }

        /// <summary>
        /// The page gets the client's theme in its local storage (the browser setup's local storage setting).
        /// </summary>
        bool IsSetThemeEnabled { get; set; }

        /// <summary>
        /// The page gets the client's language in its local storage (the browser setup's local storage setting).
        /// </summary>
        bool IsSetLanguageEnabled { get; set; }

        ICommand ReloadPageCommand { get; set; }

        ICommand OpenDevToolsCommand { get; set; }

        ICommand OpenVirtualKeyboardCommand { get; set; }

        Visibility Visibility { get; set; }

        bool HasError { get; set; }

        bool IsNotFound { get; set; }

        bool IsCertificateError { get; set; }

        bool IsInternalError { get; set; }

        bool IsAuthenticatingThroughProxy { get; set; }

        bool IsWebContentVisible { get; }

        bool ShowsLoadedContent { get; }

        bool IsDeveloperOptionsVisible { get; set; }

        Func<string, bool> OnBeforeBrowseCallback { get; set; }

        Action RetryBrowserSetupCallback { get; set; }

        void SetFocus();

        Task<IReadOnlyList<Cookie>> GetCookiesAsync(IReadOnlyList<string> desiredNames);

        bool TrySetCookie(Cookie cookie, string address = null);

        Task DeleteCookiesAsync(IReadOnlyList<string> names, Uri url);

        Task<string> ExecuteScriptAsync(string script);

        void PrepareRequest(WebRequest request);

        void ForceNavigate(string url);

        void ReloadAfterProxyAuthentication(string url);

        void BeginProxyAuthentication();

        void ShowAuthenticationError();

        void ShowCertificateError();

        void ShowInitializationError();
    }
}
