/*
 * Shows a notification test's status text and response in a modal window. The caller sets
 * StatusText and Response before ShowDialog, OnLoaded hides the response area when the response is
 * empty, and the close button ends the dialog with a true result.
 */
using System.Windows;
using System.Windows.Controls;
using Telvonex.Core.Logging;
using Client.Common.RenderWindow;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    /// <summary>
    /// Interaction logic for HttpNotificationTestResultDialog.xaml
    /// </summary>
    public partial class HttpNotificationTestResultDialog : ChromeWindow
    {
        private static readonly DependencyProperty StatusTextProperty =
            DependencyProperty.Register(nameof(StatusText), typeof(string), typeof(HttpNotificationTestResultDialog));

        private static readonly DependencyProperty ResponseProperty =
            DependencyProperty.Register(nameof(Response), typeof(string), typeof(HttpNotificationTestResultDialog));

        /// <summary>
        /// OnLoaded computes this property once; it is not recalculated when Response changes.
        /// </summary>
        private static readonly DependencyProperty ResponseVisibilityProperty =
            DependencyProperty.Register(nameof(ResponseVisibility), typeof(Visibility), typeof(HttpNotificationTestResultDialog));

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpNotificationTestResultDialog"/> class.
        /// </summary>
        public HttpNotificationTestResultDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the status text
        /// </summary>
        public string StatusText
        {
            get { return (string)GetValue(StatusTextProperty); }
            set { SetValue(StatusTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the response text
        /// </summary>
        public string Response
        {
            get { return (string)GetValue(ResponseProperty); }
            set { SetValue(ResponseProperty, value); }
        }

        /// <summary>
        /// Gets or sets the response visibility
        /// </summary>
        public Visibility ResponseVisibility
        {
            get { return (Visibility)GetValue(ResponseVisibilityProperty); }
            set { SetValue(ResponseVisibilityProperty, value); }
        }

        private void OnCloseClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The area is shown by default and collapsed only for a null or empty Response, so a
            // reply made of blank spaces still shows.
            ResponseVisibility = Visibility.Visible;

            if (string.IsNullOrEmpty(Response))
            {
                ResponseVisibility = Visibility.Collapsed;
            }
        }
    }
}
