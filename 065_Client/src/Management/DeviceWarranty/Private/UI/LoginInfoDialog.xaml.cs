/*
 * Code-behind for the warranty sign-in info window; its constructor only loads the markup through
 * InitializeComponent.
 */
using Client.Common.RenderWindow;
using System.Diagnostics.CodeAnalysis;

namespace Client.Management.DeviceWarranty.Private.UI
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Semi-Approved")]
    public partial class LoginInfoDialog : ChromeWindow
    {
        public LoginInfoDialog()
        {
            InitializeComponent();
        }
    }
}
