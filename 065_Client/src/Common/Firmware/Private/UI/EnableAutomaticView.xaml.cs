/*
 * Code-behind for the MyTelvonex account view. It puts keyboard focus on the user name box,
 * selects its text, and opens the MyTelvonex link in the browser.
 */
namespace Client.Common.Firmware.Private.UI {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Navigation;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.Core.Logging;
    using Telvonex.UI.UIDispatcher;
    using CA.Core.OS;

    /// <summary>
    /// Interaction logic for EnableAutomaticView.xaml
    /// </summary>
    public partial class EnableAutomaticView {
        public EnableAutomaticView()
            : this(ServiceLocator.Get<IDispatcherService>()) {
        }

        private EnableAutomaticView(IDispatcherService dispatcherService) {
            InitializeComponent();

            FocusManager.SetFocusedElement(this, userNameTextBox);

            // The selection is queued on the UI thread instead of running inside the constructor,
            // after focus has already been assigned.
            dispatcherService.BeginDispatchOnUIThread(() => {
                userNameTextBox.SelectAll();
            });
        }

        private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e) {
            Log.Info("ControlEvent - browse to MyTelvonex clicked.");
            Shell.Start(e.Uri.OriginalString, this, Properties.Resources.Failed_InternetBrowser, Title);
        }
    }
}
