/*
 * Shows a WPF dialog that exposes a bindable IsLocalSecurityMode flag, so a caller can set it,
 * open the dialog and read the result back afterwards. The OK handler logs the click and sets
 * DialogResult to true.
 */
using System.Windows;
using Client.Configuration.Server.UserPermission.Data;
using Telvonex.Core.Logging;

namespace Client.Configuration.Server.UserPermission.UI
{
    public partial class EditLocalSecurityDialog : Window
    {
        /// <summary>
        /// Registered without metadata, so the property defaults to false until a binding or the
        /// caller sets it.
        /// </summary>
        public static readonly DependencyProperty IsLocalSecurityModeProperty =
        DependencyProperty.Register("IsLocalSecurityMode", typeof(bool), typeof(EditLocalSecurityDialog));


        #region public bool IsLocalSecurityMode

        public bool IsLocalSecurityMode
        {
            get { return (bool)GetValue(IsLocalSecurityModeProperty); }
            set { SetValue(IsLocalSecurityModeProperty, value); }
        }

        #endregion

        public EditLocalSecurityDialog()
        {
            InitializeComponent();
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - ButtonOK_Click");
            // On a window opened with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return true.
            DialogResult = true;
        }
    }
}
