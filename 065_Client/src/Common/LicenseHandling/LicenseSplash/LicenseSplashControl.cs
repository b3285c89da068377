/*
 * Declares a lookless WPF control whose visuals come entirely from a default style keyed on its
 * own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Common.LicenseHandling.LicenseSplash
{
   public class LicenseSplashControl : Control
    {
        static LicenseSplashControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LicenseSplashControl), new FrameworkPropertyMetadata(typeof(LicenseSplashControl)));
        }
    }
}
