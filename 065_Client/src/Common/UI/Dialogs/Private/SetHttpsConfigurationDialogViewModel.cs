/*
 * Backs the dialog for choosing how a device's HTTPS connection is handled. The constructor reads
 * the caller's parameters and the stored user settings to set the initial option, whether HTTPS
 * operations are supported, and whether the apply-to-all-devices choice is visible. The two
 * certificate commands forward to callbacks supplied in the parameters. The description text and
 * the recorder check are recomputed on every read, from product information and the device cache.
 */
namespace Client.Common.UI.Dialogs.Private;

using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Telvonex.Net;
using Telvonex.UI.Mvvm;

using CA.Core.ApplicationSettings;

using Client.Common.Cache.Devices;
using Client.Configuration.Discovery;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;

/// <summary>
/// Dialog state is set once in the constructor. After that, only AllowOnAllDevices, HttpsOptions,
/// Owner and the commands can be reassigned from outside.
/// </summary>
public class SetHttpsConfigurationDialogViewModel : DialogViewModelBase, ISetHttpsConfigurationDialogViewModel
{
    private readonly IProductInformation productInformation;
    private readonly IDeviceCacheService deviceCacheService;

    public SetHttpsConfigurationDialogViewModel(IProductInformation productInformation, IDefaultCameraConfigurationUserSettings userSettings, SetHttpsConfigurationParameters parameters, IDeviceCacheService deviceCacheService)
    {
        // Visibility is fixed at construction. AllowOnAllDevices itself always starts false, so
        // the option begins unchecked even when it is shown.
        this.AllowOnAllDevicesVisibility = parameters.AllowOnAllDevices ? Visibility.Visible : Visibility.Collapsed;
        this.productInformation = productInformation;
        this.deviceCacheService = deviceCacheService;

        // For ACAP1 devices the stored user preference is ignored and the option is forced to
        // Insecure.
        if (parameters.SelectedDeviceApiMode == ApiMode.ACAP1)
        {
            this.HttpsOptions = HttpsOptions.Insecure;
        }
        else
        {
            // If the stored setting does not match a defined HttpsOptions member, HttpsOnly is
            // used instead of casting the unknown value.
            this.HttpsOptions = Enum.IsDefined(typeof(HttpsOptions), userSettings.HttpsOptions) ? (HttpsOptions)userSettings.HttpsOptions : HttpsOptions.HttpsOnly;
        }

        // WebApi, Hybrid, and an ApiMode cast from -1 all count as supporting HTTPS operations.
        // ACAP1 and any other mode do not.
        this.IsSupportingHttpsOperations = parameters.SelectedDeviceApiMode == ApiMode.WebApi || parameters.SelectedDeviceApiMode == ApiMode.Hybrid || (int)parameters.SelectedDeviceApiMode == -1;
        this.AllowOnAllDevices = false;
        this.Owner = parameters.Owner;

        // The lambdas defer the calls to the parameters' callbacks until the commands run, not at
        // construction.
        this.ViewCertificateCommand = new RelayCommand(() => parameters.ViewCertificate());
        this.ViewCertificatesCommand = new RelayCommand(() => parameters.ViewCertificates());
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

    public bool IsSupportingHttpsOperations
    {
        get => Get<bool>();
        private set => Set(value);
    }

    /// <summary>
    /// This is the inverse of IsSupportingHttpsOperations, which is assigned only in the
    /// constructor.
    /// </summary>
    public bool ShowThirdPartyInfo => !this.IsSupportingHttpsOperations;

    public IViewModelBase Owner { get; set; }

    public HttpsOptions HttpsOptions
    {
        get => Get<HttpsOptions>();
        set => Set(value);
    }

    /// <summary>
    /// The resource text is formatted with the product's UI name in the current culture each time
    /// it is read.
    /// </summary>
    public string DialogDescription =>
        string.Format(
            System.Globalization.CultureInfo.CurrentCulture,
            Resources.SetHttpsConfigurationDialog_Description,
            this.productInformation.ProductUIName);

    public ICommand ViewCertificateCommand { get; set; }

    public ICommand ViewCertificatesCommand { get; set; }

    public bool HasNetworkRecorder
    {
        // Scans the cached device list on every read. An empty list gives false.
        get { return this.deviceCacheService.DeviceList.Any(device => device.ProductType == ProductType.Recorder); }
    }
}
