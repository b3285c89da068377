using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Telvonex.UI.Modules.Uac
{
    /// <summary>
    /// A button for an action that needs elevation: it carries the shield icon while the process
    /// is not elevated.
    /// </summary>
    public class ShieldButton : Button
    {
        public static readonly DependencyProperty IsShieldVisibleProperty = DependencyProperty.Register(
            nameof(IsShieldVisible), typeof(bool), typeof(ShieldButton), new PropertyMetadata(true));

        public ShieldButton()
        {
            this.IsShieldVisible = !UacUtilities.HasAdminPrivileges();
        }

        public bool IsShieldVisible
        {
            get => (bool)this.GetValue(IsShieldVisibleProperty);
            set => this.SetValue(IsShieldVisibleProperty, value);
        }

        public static BitmapSource ShieldImage => Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Shield.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
    }
}
