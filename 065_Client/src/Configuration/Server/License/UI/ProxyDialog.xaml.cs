namespace Client.Configuration.Server.License.UI
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Data;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;

    using Client.Common.UI.UIHelpers;
    using Client.Configuration.Server.License.Data;

    using WindowsClientApi.Video.Licensing;

    /// <summary>
    ///     Interface logic for ProxyDialog.xaml.
    /// </summary>
    public partial class ProxyDialog : Window
    {
        private readonly ServerId serverId; 
        private readonly ILicenseManagement licenseManagement;
        private readonly ProxyInformationDO currentServerProxy;

        /// <summary>
        ///     Dependency Property for the ServerProxy property.
        /// </summary>
        public static readonly DependencyProperty ServerProxyProperty =
            DependencyProperty.Register("ServerProxy", typeof(ProxyInformationDO), typeof(ProxyDialog));

        /// <summary>
        /// Initializes a new instance of the <see cref="ProxyDialog"/> class.
        /// </summary>
        /// <param name="serverId">serverId</param>
        /// <param name="currentServerProxy">Current license configuration</param>
        /// <param name="licenseManagement">License management interface</param>
        public ProxyDialog(ServerId serverId, ProxyInformationDO currentServerProxy, ILicenseManagement licenseManagement)
        {
            this.InitializeComponent();
            this.serverId = serverId;
            this.currentServerProxy = currentServerProxy;
            this.licenseManagement = licenseManagement;
        }

        /// <summary>
        /// Gets or sets the ServerProxy property.
        /// </summary>
        public ProxyInformationDO ServerProxy
        {
            get => (ProxyInformationDO)this.GetValue(ServerProxyProperty);

            set => this.SetValue(ServerProxyProperty, value);
        }

        private async Task Window_LoadedAsync()
        {
            // A setting passed in by the caller wins; the server is queried only when none was
            // given.
            if (this.currentServerProxy != null)
            {
                this.ServerProxy = this.currentServerProxy;
            }
            else
            {
                // Until this returns, ServerProxy keeps its previous value and the bound controls
                // show nothing loaded.
                ProxyConfigurationDto currentServerLicense = await this.licenseManagement.ServerProxyAsync(this, this.serverId);
                this.ServerProxy = Data.DtoDOConverter.ConvertToDO(currentServerLicense);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Load handlers return void, so the task is handed to FailOnFaulted instead of being
            // awaited here.
            this.Window_LoadedAsync().FailOnFaulted();
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - Button OK clicked");
            if (this.RadioButtonDirectConnection.IsChecked == true)
            {
                // Direct connection replaces the whole setting, so address, port and bypass values
                // typed earlier are dropped.
                this.ServerProxy = new ProxyInformationDO { ProxyType = ProxyTypeDto.NoProxy };
                Log.Info("ControlEvent - Radio button direct connection checked");

                // Setting DialogResult closes a window opened with ShowDialog and returns true to
                // the caller, who reads ServerProxy.
                this.DialogResult = true;
            }
            else if (this.RadioButtonProxy.IsChecked == true)
            {
                Log.Info("ControlEvent - Radio button proxy checked");
                // The proxy path closes the dialog only when every binding in the window validates
                // and updates ServerProxy; on failure the dialog stays open.
                if (DataBindingHelper.ValidateAndUpdate(this))
                {
                    this.DialogResult = true;
                }
            }
        }
    }

    /// <summary>
    /// Proxy Type Converter class.
    /// </summary>
    public class ProxyTypeConverter : IValueConverter
    {
        /// <summary>
        /// The convert method
        /// </summary>
        /// <param name="value">The value</param>
        /// <param name="targetType">The target type</param>
        /// <param name="parameter">The parameter</param>
        /// <param name="culture">The culture</param>
        /// <returns>The converted value</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Each radio button binds with its own ProxyTypeDto as parameter, so it is checked
            // only when the current type equals it.
            if (value is ProxyTypeDto proxyType &&
                parameter is ProxyTypeDto proxyTypeValue)
            {
                return proxyType == proxyTypeValue;
            }

            // DoNothing leaves the target unchanged when the value or parameter is not a proxy
            // type, e.g. before ServerProxy is loaded.
            return Binding.DoNothing;
        }

        /// <summary>
        /// The convert back method
        /// </summary>
        /// <param name="value">The value</param>
        /// <param name="targetType">The target type</param>
        /// <param name="parameter">The parameter</param>
        /// <param name="culture">The culture</param>
        /// <returns>The convert back value</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A cleared radio button also arrives here; only a checked one (true) writes its
            // parameter back, so unchecking never overwrites the proxy type.
            if (((bool?)value).GetValueOrDefault() && (value != null) && (parameter != null))
            {
                return (ProxyTypeDto)parameter;
            }

            return Binding.DoNothing;
        }
    }
}
