/*
 * Hosts a WPF user control whose code-behind loads its XAML and exposes a License dependency
 * property holding a LicenseBaseDO, so a parent view can bind a license object into the control.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Telvonex.ClientCommunication.Prism;
using Client.Common.Cache;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Configuration.Server.License.Data;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using Microsoft.Practices.Composite.Presentation.Commands;

namespace Client.Configuration.Server.License.UI
{
    /// <summary>
    /// Interaction logic for LicenseServerAccessControl.xaml
    /// </summary>
    public partial class LicenseServerAccessControl : UserControl
    {
        public LicenseServerAccessControl()
        {
            // Builds the visual tree from the XAML, so named elements and bindings exist after
            // this call.
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so the default value is null and no change callback runs
        /// when the value changes.
        /// </summary>
        public static readonly DependencyProperty LicenseProperty =
            DependencyProperty.Register("License", typeof(LicenseBaseDO), typeof(LicenseServerAccessControl));

        public LicenseBaseDO License
        {
            get { return (LicenseBaseDO)GetValue(LicenseProperty); }
            // Bindings set the dependency property directly, not through this wrapper, so any
            // logic added here would not run for bound values.
            set { SetValue(LicenseProperty, value); }
        }
    }
}
