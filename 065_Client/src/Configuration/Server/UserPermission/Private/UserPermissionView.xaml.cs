/*
 * Code-behind for the user permission view. It exposes the per-view dialog settings, which hold
 * default widths for the five identity list columns, as a dependency property so the XAML can bind
 * to them.
 */
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Configuration.Tab;
using Telvonex.ClientCommunication.Servers;
using CA.Core.ApplicationSettings;

namespace Client.Configuration.Server.UserPermission.Private
{
    public partial class UserPermissionView
    {
        /// <summary>
        /// Registered as a dependency property so bindings in the view's XAML can read the
        /// settings.
        /// </summary>
        public static readonly System.Windows.DependencyProperty SettingsProperty = System.Windows.DependencyProperty.Register(nameof(Settings), typeof(IDialogSettings), typeof(UserPermissionView));

        public UserPermissionView()
        {
            InitializeComponent();
            // The lambda is handed to the factory as the way to build defaults, registering the
            // Name, Type, Details, Domain and Role column keys with their standard widths.
            // Settings is assigned after InitializeComponent.
            Settings = DialogSettingsFactory.Acquire<UserPermissionView>(() => new DialogSettings()
                .Register("Name", DefaultColumnWidths.IdentityName)
                .Register("Type", DefaultColumnWidths.IdentityTypeIcon)
                .Register("Details", DefaultColumnWidths.IdentityDetails)
                .Register("Domain", DefaultColumnWidths.DomainName)
                .Register("Role", DefaultColumnWidths.RoleName));
        }

        public IDialogSettings Settings
        {
            get { return (IDialogSettings)this.GetValue(SettingsProperty); }
            // The private setter leaves the constructor as the only place in the class that
            // assigns the settings.
            private set { this.SetValue(SettingsProperty, value); }
        }
    }
}
