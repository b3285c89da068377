/*
 * Code-behind for the e-mail action user control; its only logic is the constructor, which builds
 * the control from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Email
{
    /// <summary>
    /// Code-behind for EmailActionView.xaml
    /// </summary>
    public partial class EmailActionView : UserControl
    {
        #region Constructors and Destructor

        public EmailActionView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
