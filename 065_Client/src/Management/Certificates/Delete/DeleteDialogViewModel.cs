/*
 * Backs the delete dialog. Callers pass in the target devices and the certificate rows, the user
 * checks rows, and OK sends the checked rows and the devices to the remote service to start a
 * deletion job. The view model listens to each row's PropertyChanged to keep
 * AnyCheckedCertificates current, and it removes those handlers when the rows are replaced or the
 * view unloads. A toggle command flips the check state of the rows currently selected in the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.RenderWindow;
using Client.Common.Telemetering;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.Certificates.Install;
using Client.Themes;
using Client.Themes.Svg;
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.Delete
{
  public class DeleteDialogViewModel : DialogViewModelBase
  {
    private readonly ICertificateManagementRemoteService certificateManagementRemoteService;
    private readonly Func<Dot1XCertificateDto, CertificateViewModel> certificateViewModelProvider;

    /// <summary>
    /// Empty until UpdateDevices is called, so pressing OK before that sends an empty device list.
    /// </summary>
    private IList<DeviceViewModel> validDevices = new List<DeviceViewModel>();

    public DeleteDialogViewModel(
      ICertificateManagementRemoteService certificateManagementRemoteService,
      Func<Dot1XCertificateDto, CertificateViewModel> certificateViewModelProvider)
    {
      this.certificateManagementRemoteService = certificateManagementRemoteService;
      this.certificateViewModelProvider = certificateViewModelProvider;
      CheckSelectedCertificatesCommand = new RelayCommand(ToggleCheckSelectedCertificates);
      Certificates = new ObservableCollection<CertificateViewModel>();
      SelectedItems = new ObservableCollection<object>();
    }

    public ObservableCollection<CertificateViewModel> Certificates { get; }

    /// <summary>
    /// Gets a command for marking all selected certificates.
    /// </summary>
    public ICommand CheckSelectedCertificatesCommand { get; }

    /// <summary>
    /// Gets a collection of selected objects.
    /// </summary>
    public ObservableCollection<object> SelectedItems { get; }

    public bool AnyCheckedCertificates
    {
      get
      {
        return Get<bool>();
      }

      set
      {
        Set(value);
      }
    }

    public override async System.Threading.Tasks.Task OnLoadedAsync()
    {
      await base.OnLoadedAsync();
    }

    public override void OnUnloaded()
    {
      base.OnUnloaded();
      // Detaches the handlers so the certificate rows no longer call into this dialog after it
      // unloads.
      UnRegisterPropertyChanged();
    }

    public void UpdateDevices(IEnumerable<DeviceViewModel> devices)
    {
      Parameter.RequiresNotNull(devices);
      // Copies the sequence into a new list, so later changes to the caller's sequence don't reach
      // the job.
      validDevices = devices.ToList();
    }

    public void UpdateCertificates(IEnumerable<CertificateViewModel> certificates)
    {
      Parameter.RequiresNotNull(certificates);

      // The handlers must come off the old rows before Clear, because after Clear Certificates no
      // longer lists those rows.
      UnRegisterPropertyChanged();

      Certificates.Clear();
      foreach (var cert in certificates)
      {
        Certificates.Add(cert);
        cert.PropertyChanged += this.CertificateViewModelOnPropertyChanged;
      }
    }

    protected override async System.Threading.Tasks.Task<bool> OnOkAsync()
    {
      var checkedCertificates = Certificates.Where(cert => cert.IsChecked).ToList();

      // Passes this view model, the devices and the checked rows to the service, and returns the
      // service's result unchanged.
      return await this.certificateManagementRemoteService.StartDeleteCertificatesJobAsync(this, validDevices, checkedCertificates);
    }

    private void CertificateViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (sender is CertificateViewModel && e.PropertyName.Equals(nameof(CertificateViewModel.IsChecked), StringComparison.Ordinal))
      {
        // Rechecks every row on each IsChecked change, so the flag drops back to false when the
        // last row is unchecked.
        AnyCheckedCertificates = Certificates.Any(cert => cert.IsChecked);
      }
    }

    private void UnRegisterPropertyChanged()
    {
      foreach (var cert in Certificates)
      {
        cert.PropertyChanged -= this.CertificateViewModelOnPropertyChanged; 
      }
    }

    private void ToggleCheckSelectedCertificates()
    {
      var selectedCerts = SelectedItems.Cast<CertificateViewModel>().ToList();

      // Example: with three selected rows of which two are checked, All gives false, so all three
      // become checked, and pressing again unchecks all three. With nothing selected, All returns
      // true and the loop does nothing. Every selected item must be a CertificateViewModel, or
      // Cast throws.
      var shouldSelectAll = !selectedCerts.All(device => device.IsChecked);
      foreach (var cert in selectedCerts)
      {
        cert.IsChecked = shouldSelectAll;
      }
    }
  }
}
