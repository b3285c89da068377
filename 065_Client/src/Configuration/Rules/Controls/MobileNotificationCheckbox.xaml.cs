/*
 * A CheckBox whose appearance and content come entirely from its XAML, which the constructor loads
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace Client.Configuration.Rules.Controls
{
    /// <summary>
    ///     Interaction logic for MobileNotificationCheckBox.xaml
    /// </summary>
    internal sealed partial class MobileNotificationCheckBox : CheckBox
    {
        public MobileNotificationCheckBox()
        {
            InitializeComponent();
        }
    }
}
