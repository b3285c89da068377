using System;
using System.Windows;
using System.Windows.Controls;
using Client.Common.RenderWindow;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.HttpNotification
{
    /// <summary>
    /// Dialog to show the result of a HTTP Notification test.
    /// </summary>
    public partial class HttpNotificationTestResultDialog : ChromeWindow
    {
        /// <summary>
        /// Callers set StatusText and Response before ShowDialog.
        /// </summary>
        public HttpNotificationTestResultDialog()
        {
            InitializeComponent();
        } // End of HttpNotificationTestResultDialog

        #region Dependency Properties

        private static readonly DependencyProperty StatusTextProperty =
            DependencyProperty.Register("StatusText", typeof(string), typeof(HttpNotificationTestResultDialog));

        private static readonly DependencyProperty ResponseProperty =
            DependencyProperty.Register("Response", typeof(string), typeof(HttpNotificationTestResultDialog));

        /// <summary>
        /// The response text box binds to this value; OnLoaded sets it from the response.
        /// </summary>
        private static readonly DependencyProperty ResponseVisibilityProperty =
            DependencyProperty.Register("ResponseVisibility", typeof(Visibility), typeof(HttpNotificationTestResultDialog));

        #endregion

        #region Properties
        /// <summary>
        /// Status Text. e.g. 'Test Successful'.
        /// </summary>
        public string StatusText
        {
            get => (string)GetValue(StatusTextProperty);
            set => SetValue(StatusTextProperty, value);
        }

        /// <summary>
        /// Response reported from the HTTP Notification test.
        /// </summary>
        public string Response
        {
            get => (string)GetValue(ResponseProperty);
            set => SetValue(ResponseProperty, value);
        }
        
        public Visibility ResponseVisibility
        {
            get => (Visibility) GetValue(ResponseVisibilityProperty);
            set => SetValue(ResponseVisibilityProperty, value);
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Action to perform when the close button is clicked. Closes the dialog window.
        /// </summary>
        /// <param name="sender">The button that was clicked.</param>
        /// <param name="e">Data about the click event.</param>
        private void OnCloseClicked(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it and makes
            // ShowDialog return true.
            DialogResult = true;
        }

        /// <summary>
        /// Hides the response box when the response is null or empty. An empty value is what
        /// ShowTestResultDialog passes when unescaping fails.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ResponseVisibility = Visibility.Visible;
            if (string.IsNullOrEmpty(Response))
            {
                ResponseVisibility = Visibility.Collapsed;
            }
        }
        #endregion
    } // End of class HttpNotificationTestResultDialog
} // End of namespace
