using System;
using System.Linq;
using System.Windows;
using Telvonex.UI.Mvvm;
using CA.Core.Properties;
using Client.Properties;
using Client.Tabs;
using Client.Tabs.Settings;
using Microsoft.Web.WebView2.Core;

namespace Client.Common.UI.Controls.Web.Private.Handlers
{
    /// <summary>
    /// Handles Javascript dialogs, notably input prompts.
    /// </summary>
    public class CustomJsDialogHandler : ICustomJsDialogHandler
    {
        private readonly IViewService viewService;
        private readonly ITabService tabService;
        private readonly Func<PromptBoxViewModel> promptBoxViewModelProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomJsDialogHandler"/> class.
        /// </summary>
        public CustomJsDialogHandler(IViewService viewService, ITabService tabService, Func<PromptBoxViewModel> promptBoxViewModelProvider)
        {
            this.viewService = viewService;
            this.tabService = tabService;
            this.promptBoxViewModelProvider = promptBoxViewModelProvider;
        }

        /// <summary>
        /// Gets or sets the owner window.
        /// </summary>
        public Window? Owner { get; set; }

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        public string? Address { get; set; }

        /// <summary>
        /// Gets or sets the tab identifier.
        /// </summary>
        public Guid? TabId { get; set; }

        /// <summary>
        /// Gets the host of the Url if available.
        /// </summary>
        private string? Host => GetHost(Address);

        /// <summary>
        /// Gets the title. Firmware Web Proxy shows the tab name instead of the address.
        /// </summary>
        /// <remarks>
        /// Invokes the property <see cref="Host"/>.
        /// </remarks>
        private string Title => FromWebProxy ? Resources.PromptBoxViewModel_Title.FormatUI(TabName) : Resources.PromptBoxViewModel_Title.FormatUI(Host!);

        /// <summary>
        /// Gets or sets whether the dialog is from Web Proxy.
        /// </summary>
        private bool FromWebProxy { get; set; }

        /// <summary>
        /// Gets or sets the tab name.
        /// </summary>
        private string TabName { get; set; }

        /// <summary>
        /// Handles a Javascript action.
        /// </summary>
        /// <param name="sender">The sender object, can be CoreWebView2.</param>
        /// <param name="args">The <see cref="CoreWebView2ScriptDialogOpeningEventArgs"/> instance containing the event data.</param>
        public void HandleScriptDialogOpening(object sender, CoreWebView2ScriptDialogOpeningEventArgs args)
        {
            // FromWebProxy and TabName are instance state, so when no matching navigated-to tab is
            // found they keep the values from the previous dialog.
            var tab = tabService.Tabs.FirstOrDefault(t => t.TabId == TabId && t.IsNavigatedTo);
            if (tab is not null)
            {
                // Only DeviceWebPage tabs have their dialogs titled with the tab name instead of
                // the host.
                FromWebProxy = tab.Identifier == TabIdentifier.DeviceWebPage;
                TabName = tab.Name;
            }

            // The deferral keeps the page's script waiting while the modal dialog is open. The
            // finally block completes it even if a dialog throws, so the page is not left blocked.
            var deferral = args.GetDeferral();
            try
            {
                switch (args.Kind)
                {
                    case CoreWebView2ScriptDialogKind.Prompt:

                        // A fresh view model comes from the provider for every prompt, so earlier
                        // input is not carried over.
                        var viewModel = promptBoxViewModelProvider();

                        viewModel.Host = Host;
                        viewModel.Message = args.Message;
                        viewModel.UserInput = args.DefaultText;
                        viewModel.FromWebProxy = FromWebProxy;
                        viewModel.TabName = TabName;

                        // A false or null result leaves the prompt unaccepted, which the page sees
                        // as a cancelled prompt.
                        if (viewService.ShowDialog<PromptBoxView>(Owner, viewModel) is true)
                        {
                            // The text must be set before Accept, because it is only used for an
                            // accepted prompt.
                            args.ResultText = viewModel.UserInput;
                            args.Accept();
                        }
                        break;

                    case CoreWebView2ScriptDialogKind.Confirm:
                        var result = viewService.ShowMessageBox(
                            Owner!,
                            messageBoxText: args.Message,
                            caption: Title,
                            button: MessageBoxButton.OKCancel,
                            icon: MessageBoxImage.Information);
                        if (result is MessageBoxResult.OK)
                        {
                            args.Accept();
                        }
                        break;

                    case CoreWebView2ScriptDialogKind.Beforeunload:
                        var resultBeforeUnload = viewService.ShowMessageBox(
                            Owner!,
                            messageBoxText: args.Message,
                            caption: Title,
                            button: MessageBoxButton.OKCancel,
                            icon: MessageBoxImage.Warning);
                        // OK lets the page unload. Cancel leaves it unaccepted, so the user stays
                        // on the page.
                        if (resultBeforeUnload is MessageBoxResult.OK)
                        {
                            args.Accept();
                        }
                        break;

                    case CoreWebView2ScriptDialogKind.Alert:
                    // Kinds not listed above fall through to the alert handling.
                    default:
                        viewService.ShowMessageBox(
                            Owner!,
                            messageBoxText: args.Message,
                            caption: Title,
                            button: MessageBoxButton.OK,
                            icon: MessageBoxImage.Information);
                        // An alert is accepted however its box was closed.
                        args.Accept();
                        break;
                }
            }
            finally
            {
                deferral.Complete();
            }
        }

        private string? GetHost(string? address)
        {
            try
            {
                return new Uri(address!).Host;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                return address;
            }
        }
    }
}
