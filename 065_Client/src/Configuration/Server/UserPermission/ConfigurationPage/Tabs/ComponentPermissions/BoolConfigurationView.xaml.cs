/*
 * A control without code-behind logic: its static constructor points its default style key at its
 * own type, so WPF applies the style defined for it.
 */
namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs.ComponentPermissions
{
    using System.Windows;
    using System.Windows.Controls;

    public class BoolConfigurationView : Control
    {
        static BoolConfigurationView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BoolConfigurationView), new FrameworkPropertyMetadata(typeof(BoolConfigurationView)));
        }
    }
}
