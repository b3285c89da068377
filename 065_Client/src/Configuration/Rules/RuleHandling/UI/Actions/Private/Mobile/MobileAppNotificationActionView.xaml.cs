/*
 * Code-behind for a WPF user control whose constructor only loads the layout defined in its XAML.
 */
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Mobile;

public partial class MobileAppNotificationActionView : UserControl
{
    public MobileAppNotificationActionView()
    {
        this.InitializeComponent();
    }
}
