/*
 * Collects a passphrase for one or more certificate files. On OK it asks the pre-install service
 * to check those certificates against the chosen devices while progress is shown. The dialog's
 * code-behind writes Password as the user types. The results go into PreInstallCertificates, which
 * stays an empty list until OK completes.
 */
using Telvonex.UI.Mvvm;
using CA.Core.Certificates;
using Client.Management.Certificates.Private;
using Client.Management.DeviceManagement.List.DeviceList;
using Telvonex.Core.Extensions;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.IO;

namespace Client.Management.Certificates.Install
{
  public class CertificatePasswordDialogViewModel : DialogViewModelBase
  {
    private readonly IProgressService progressService;
    private readonly IPreInstallService preInstallService;
    private readonly IReadOnlyList<DeviceViewModel> validDevices;
    private readonly IReadOnlyList<string> certificateFilePaths;
    private readonly WindowsClientApi.DeviceHandling.Certificates.CertificateTypeDto certificateType;

    public CertificatePasswordDialogViewModel(IProgressService progressService, IPreInstallService preInstallService, CertificatePasswordDialogParameters parameters)
    {
      this.progressService = progressService;
      this.preInstallService = preInstallService;
      validDevices = parameters.ValidDevices;
      certificateFilePaths = parameters.CertificateFilePaths;
      certificateType = parameters.CertificateType;
      Password = string.Empty;
      PreInstallCertificates = new List<PreInstallCertificateViewModel>();
    }

    public string Password
    {
      get { return Get<string>(); }
      set { Set(value); }
    }

    public string Title
    {
      // Only the Client, Server and ClientServer types have a title. For any other type,
      // ResourceHelper throws when this property is read.
      get { return ResourceHelper.GetInstallTitle(certificateType); }
    }

    public IReadOnlyList<PreInstallCertificateViewModel> PreInstallCertificates { get; private set; }

    protected override async System.Threading.Tasks.Task<bool> OnOkAsync()
    {
      // Each file is read whole from disk here, before progress is shown. A missing or unreadable
      // file therefore throws out of OnOkAsync and the service is never called. Every entry gets
      // the same converted type and the password as it stands when OK is pressed.
      var certificateToBeInstalled = certificateFilePaths.Convert(path => new CertificateToBeInstalled(path, File.ReadAllBytes(path), Converter.ToInstallCertificateType(certificateType), Password));
      var result = await progressService.ShowProgressWithTelemetryAsync<bool>(this, async (model, ct) =>
      {
        model.Title = Title;
        model.Message = Resources.CertificateManagement_PreInstall_Progress;
        var preInstallInfo = await preInstallService.GetPreInstallInfoCSAsync(validDevices, certificateToBeInstalled, ct);
        // Replaces the list as a whole rather than adding to it.
        PreInstallCertificates = preInstallInfo;
        return true;
      }, UserInteractionTelemetryResources.ReadingCertificates);
      return result;
    }
  }
}
