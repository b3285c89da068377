/*
 * Window whose layout comes entirely from XAML; the code only loads it.
 */
using System.Windows;

namespace Client.Common.LicenseHandlingNew.Private
{
    public partial class LicenseSplashWindow : Window
    {
        public LicenseSplashWindow()
        {
            this.InitializeComponent();
        }
    }
}
