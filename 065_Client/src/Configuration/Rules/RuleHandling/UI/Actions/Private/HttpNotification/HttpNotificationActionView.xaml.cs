using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.HttpNotification
{
    /// <summary>
    /// Code-behind for a user control for selecting parameters of an HTTP Notification rule
    /// </summary>
    public partial class HttpNotificationActionView : UserControl
    {
        #region Constructors
        
        /// <summary>
        /// Creates the named parts declared in the XAML, such as BodyTextBox; none of them can be
        /// reached before this call returns.
        /// </summary>
        public HttpNotificationActionView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
