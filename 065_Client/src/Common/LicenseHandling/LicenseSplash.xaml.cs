/*
 * Code-behind for a window whose content is defined in XAML; constructing it only loads that
 * markup.
 */
using System.Windows;

namespace Client.Common.LicenseHandling
{
    public partial class LicenseSplash : Window
    {
        public LicenseSplash()
        {
            InitializeComponent();
        }
    }
}
