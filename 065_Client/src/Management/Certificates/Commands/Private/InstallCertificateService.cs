/*
 * Walks the user through installing certificate files on devices in three steps the caller runs in
 * order: GetFilePaths picks the files, GetCertificatesWithoutIssue collects passwords and filters
 * out certificates that failed a pre-install check, and ShowInstallDialog installs the rest. Each
 * dialog gets a fresh view model from an injected factory delegate. Between calls, the only state
 * kept is the last import directory in the user settings. An empty list from a step means the user
 * cancelled or nothing can be installed.
 */
using System;

using System.Collections.Generic;

using System.Diagnostics.CodeAnalysis;

using System.Linq;



using Telvonex.Core.Contracts;

using Client.Management.Certificates.Install;

using Client.Management.DeviceManagement.List.DeviceList;

using Client.Management.Settings;

using Client.Properties;

using CA.Core.IO;

using Telvonex.UI.Mvvm;

using WindowsClientApi.DeviceHandling.Certificates;



namespace Client.Management.Certificates.Commands.Private

{
  internal class InstallCertificateService : IInstallCertificateService

  {

    /// <summary>
    /// Outcome of the pre-install check over all certificates returned by one password dialog, as
    /// computed by GetInstallStatus.
    /// </summary>
    private enum InstallStatus

    {

      All,

      Partial,

      /// <summary>
      /// Every certificate has an issue, and at least one of them is a wrong password.
      /// </summary>
      WrongPassword,

      /// <summary>
      /// Every certificate has an issue and none is a wrong password, so nothing can be installed.
      /// </summary>
      None

    }



    private readonly IManagementUserSettings managementUserSettings;

    /// <summary>
    /// The password and pre-install factories take their dialog parameters as input; the install
    /// factory takes none.
    /// </summary>
    private readonly Func<CertificatePasswordDialogParameters, CertificatePasswordDialogViewModel> pwdProvider;

    private readonly Func<InstallCSDialogViewModel> installProvider;

    private readonly Func<PreInstallCSDialogParameters, PreInstallCSDialogViewModel> preInstallProvider;



    public InstallCertificateService(IManagementUserSettings managementUserSettings,

      Func<CertificatePasswordDialogParameters, CertificatePasswordDialogViewModel> pwdProvider, 

      Func<InstallCSDialogViewModel> installProvider, Func<PreInstallCSDialogParameters, PreInstallCSDialogViewModel> preInstallProvider)

    {

      this.managementUserSettings = managementUserSettings;

      this.pwdProvider = pwdProvider;

      this.installProvider = installProvider;

      this.preInstallProvider = preInstallProvider;

    }



    public IReadOnlyList<string> GetFilePaths(IViewService viewService, IViewModelBase owner, CertificateTypeDto certificateType)

    {

      var ofdSettings = new OpenFileDialogSettings

      {

        Title = GetTitle(certificateType),

        DefaultExt = ".pfx",

        Filter = Resources.FileFilter_PKCS12CertificateFiles + "|*.pfx;*.p12",

        RestoreDirectory = true,

        MultipleSelect = true,

        InitialDirectory = managementUserSettings.DefaultCertificateImportDirectory

      };



      bool? dialogResult = viewService.ShowOpenFileDialog(owner, ofdSettings);

      // Only a confirmed dialog counts; false or null returns an empty list and leaves the stored
      // directory unchanged.
      if (dialogResult == true)

      {

        // Only the first selected file feeds the stored default import directory, through
        // PathUtilities.GetSafePath.
        managementUserSettings.DefaultCertificateImportDirectory =

          PathUtilities.GetSafePath(ofdSettings.FileNames.First());

        return ofdSettings.FileNames.ToList();

      }

      return new List<string>();

    }



    public IReadOnlyList<PreInstallCertificateViewModel> GetCertificatesWithoutIssue(IViewService viewService, IViewModelBase owner, IReadOnlyList<DeviceViewModel> validDevices, IReadOnlyList<string> filePaths, CertificateTypeDto certificateType)

    {

      var certificatesWithoutIssue = new List<PreInstallCertificateViewModel>();

      bool passwordsIncorrect;

      // Repeats only when the user chooses to re-enter passwords; each pass reopens the password
      // dialog with the same devices and files.
      do

      {

        passwordsIncorrect = false;

        var certificates = ShowPasswordDialog(viewService, owner, validDevices, filePaths, certificateType);

        // An empty list means the password dialog was not confirmed; the loop ends and an empty
        // result is returned.
        if (certificates.Any())

        {

          var certificatesWithIssue = certificates.Where(c => c.HasIssue).ToList();

          var installStatus = GetInstallStatus(certificates, certificatesWithIssue);

          switch (installStatus)

          {

            case InstallStatus.All:

              certificatesWithoutIssue = certificates.ToList();

              break;

            // Example: three certificates with one flagged; the user sees the flagged one and gets
            // the other two only by confirming, while declining returns an empty list.
            case InstallStatus.Partial:

              if (ShowPreInstallDialog(viewService, owner, certificatesWithIssue, false, true) == true)

              {

                certificatesWithoutIssue = certificates.Except(certificatesWithIssue).ToList();

              }

              break;

            case InstallStatus.WrongPassword:

              // A confirmed answer repeats the loop; any other answer ends it with an empty
              // result.
              bool retry = (ShowPreInstallDialog(viewService, owner, certificatesWithIssue, true, true) == true);

              if (retry)

              {

                passwordsIncorrect = true;

              }

              break;

            case InstallStatus.None:

              // Informational only: going on is not offered and the answer is ignored, so the
              // result stays empty.
              ShowPreInstallDialog(viewService, owner, certificatesWithIssue, false, false);

              break;

          }

        }

      } while (passwordsIncorrect);



      return certificatesWithoutIssue;

    }



    public bool? ShowInstallDialog(IViewService viewService, IViewModelBase owner, IReadOnlyList<PreInstallCertificateViewModel> certificatesWithoutIssue)

    {

      // A new view model is made for each call and loaded with the certificates before the dialog
      // opens; the dialog's result is returned unchanged.
      var installCSDialogVM = installProvider();

      installCSDialogVM.UpdateCertificates(certificatesWithoutIssue);

      return viewService.ShowDialog<InstallCSDialog>(owner, installCSDialogVM);

    }



    private static InstallStatus GetInstallStatus(IReadOnlyList<PreInstallCertificateViewModel> certificates, IReadOnlyList<PreInstallCertificateViewModel> certificatesWithIssue)

    {

      InstallStatus installStatus;

      if (certificatesWithIssue.Any())

      {

        // Partial is tested before wrong passwords, so clean certificates mixed with
        // wrong-password ones give Partial and offer no retry; a retry needs every certificate to
        // have an issue.
        if (certificates.Count != certificatesWithIssue.Count)

        {

          installStatus = InstallStatus.Partial;

        }

        else if (certificatesWithIssue.Any(c => c.PreInstallResult == CertificatePreInstallResult.WrongPassword))

        {

          installStatus = InstallStatus.WrongPassword;

        }

        else

        {

          installStatus = InstallStatus.None;

        }

      }

      else

      {

        installStatus = InstallStatus.All;

      }

      return installStatus;

    }



    private IReadOnlyList<PreInstallCertificateViewModel> ShowPasswordDialog(IViewService viewService, IViewModelBase owner, IReadOnlyList<DeviceViewModel> validDevices, IReadOnlyList<string> filePaths, CertificateTypeDto certificateType)

    {

      var pwdCSDialogParams = new CertificatePasswordDialogParameters(validDevices, filePaths, certificateType);

      var pwdCSDialogVm = pwdProvider(pwdCSDialogParams);



      bool? result = viewService.ShowDialog<CertificatePasswordDialog>(owner, pwdCSDialogVm);



      // Anything but a confirmed dialog yields an empty list, which the caller reads as cancelled.
      return result == true ? pwdCSDialogVm.PreInstallCertificates : new List<PreInstallCertificateViewModel>();

    }



    private bool? ShowPreInstallDialog(IViewService viewService, IViewModelBase owner, IReadOnlyList<PreInstallCertificateViewModel> certificatesWithIssue, bool reenterPassword, bool canContinue)

    {

      var preInstallDialogVm = preInstallProvider(new PreInstallCSDialogParameters(certificatesWithIssue, reenterPassword, canContinue));

      return viewService.ShowDialog<PreInstallCSDialog>(owner, preInstallDialogVm);

    }



    /// <summary>
    /// Maps each certificate type to its file dialog title; any other value throws the exception
    /// built by Asserter.FailException.
    /// </summary>
    [SuppressMessage("Style", "IDE0066:Convert switch statement to expression", Justification = "E-commerce switches to C# 8")]

    private static string GetTitle(CertificateTypeDto certificateType)

    {

      switch (certificateType)

      {

        case CertificateTypeDto.Client:

          return Resources.CertificateInstall_SelectFileDialog_Client;

        case CertificateTypeDto.Server:

          return Resources.CertificateInstall_SelectFileDialog_Server;

        case CertificateTypeDto.ClientServer:

          return Resources.CertificateInstall_SelectFileDialog_ClientServer;

        case CertificateTypeDto.ExternalCA:

          return Resources.CertificateInstall_SelectFileDialog_ExternalCA;

        default:

          throw Asserter.FailException($"Invalid certificate type:{certificateType}");

      }

    }

  }

}
