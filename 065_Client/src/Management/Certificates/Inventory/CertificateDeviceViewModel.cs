using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using Client.Common.Certificates;
using WindowsClientApi.Common;

namespace Client.Management.Certificates.Inventory;

/// <summary>
/// The view model for the Device presentation connected to the given CertificateViewModel.
/// </summary>
public class CertificateDeviceViewModel : ViewModelBase, IFilterable
{
    /// <summary>
    /// Creates a CertificateDeviceViewModel.
    /// </summary>
    public CertificateDeviceViewModel(CertificateDeviceParameters device, CertificateViewModel certificateViewModel)
    {
        // Device data is copied once here. DeviceConnection must not be null, or this constructor
        // throws.
        this.Name = device.Name;
        this.MacAddress = device.MacAddress;
        this.IpAddress = device.DeviceConnection.IpAddress;
        this.Hostname = device.DeviceConnection.Hostname;
        // The certificate properties below read through this view model on every access, so they
        // follow its current DTOs rather than a snapshot.
        this.CertificateViewModel = certificateViewModel; 
    }

    /// <summary>
    /// Gets the Name of the device.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Gets the MacAddress of the device.
    /// </summary>
    public string MacAddress { get; }

    /// <summary>
    /// Gets the Ip Address of the device.
    /// </summary>
    public string IpAddress { get; }

    /// <summary>
    /// Gets the Hostname of the device.
    /// </summary>
    public string Hostname { get; }

    /// <summary>
    /// Gets or sets a value indicating whether InUse is true or not.
    /// </summary>
    public bool InUse { get; set; }

    /// <summary>
    /// Gets the IssuedBy.
    /// </summary>
    public string IssuedBy => this.CertificateViewModel.IssuedBy; 

    /// <summary>
    /// Gets the IssuedTo.
    /// </summary>
    public string IssuedTo => this.CertificateViewModel.IssuedTo; 
 
    /// <summary>
    /// Gets the ValidTo.
    /// </summary>
    public string ValidTo => this.CertificateViewModel.ValidTo;

    /// <summary>
    /// Gets a value indicating whether HasValidityPeriodWarning is true or not.
    /// </summary>
    public bool HasValidityPeriodWarning => CertificateViewModel.HasValidityPeriodWarning;
    
    /// <summary>
    /// Gets the validity period icon template.
    /// </summary>
    public string ValidityPeriodIconTemplate => CertificateViewModel.ValidityPeriodIconTemplate;
    
    /// <summary>
    /// Gets the ValidityPeriodWarningMessage.
    /// </summary>
    public string ValidityPeriodWarningMessage => CertificateViewModel.ValidityPeriodWarningMessage;

    /// <summary>
    /// Gets the CertificateViewModel.
    /// </summary>
    public CertificateViewModel CertificateViewModel { get; }

    /// <summary>
    /// Gets or sets the DeviceId.
    /// </summary>
    public IdDto DeviceId { get; set; }

    /// <inheritdoc/>
    public object[] GetFilterableObjects()
    {
        var filterableObjects = new List<object>();

        // Search covers device identity and certificate text only; InUse and DeviceId are not
        // searched. ValidTo is the culture-formatted string, so matches depend on the current
        // locale.
        filterableObjects.AddRange(new object[]
        {
            this.Name,
            this.MacAddress,
            this.IpAddress,
            this.Hostname,
            this.IssuedBy,
            this.IssuedTo,
            this.ValidTo
        });

        return filterableObjects.ToArray();
    }
}
