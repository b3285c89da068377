/*
 * Code-behind for the rollback confirmation window, a chrome window that only loads its
 * XAML-defined content when constructed.
 */
using Client.Common.RenderWindow;
using System.Diagnostics.CodeAnalysis;

namespace Client.Management.Firmware.Private.Rollback
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public partial class FirmwareRollbackDialog : ChromeWindow
    {
        public FirmwareRollbackDialog() : base()
        {
            InitializeComponent();
        }
    }
}
