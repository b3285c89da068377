/*
 * View model for the HTTPS repair dialog. It offers a description that names the product, a
 * bindable AllowOnAllDevices flag, and a visibility that shows that option only when the
 * constructor asks for it.
 */
using CA.Core.ApplicationSettings;
using Client.Properties;
using System.Globalization;
using System.Windows;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Devices.AddEditDevices
{
    /// <summary>
    /// Called by views to render UI data.
    /// </summary>
    public class HttpsRepairViewModel : DialogViewModelBase
    {
        private readonly IProductInformation productInformation;

        public HttpsRepairViewModel(IProductInformation productInformation, bool allowOnAllDevices = false)
        {
            this.productInformation = productInformation;
            // Collapsed is the default, so the option takes no layout space unless
            // allowOnAllDevices is true.
            AllowOnAllDevicesVisibility = allowOnAllDevices ? Visibility.Visible : Visibility.Collapsed;
        }

        public Visibility AllowOnAllDevicesVisibility
        {
            get => Get<Visibility>();
            private set => Set(value);
        }

        public bool AllowOnAllDevices
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string DialogDescription => string.Format(CultureInfo.CurrentCulture, Resources.HttpsRepairDialog_Description, productInformation.ProductUIName);
    }
}
