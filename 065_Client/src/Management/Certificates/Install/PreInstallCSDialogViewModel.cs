/*
 * Shows the pre-install results for certificates and labels the OK button from the flags it is
 * given.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;
using Client.Management.Certificates.Private;
using System.Collections.ObjectModel;
using System.Linq;

namespace Client.Management.Certificates.Install
{
  public class PreInstallCSDialogViewModel : DialogViewModelBase
  {
    public PreInstallCSDialogViewModel(PreInstallCSDialogParameters parameters)
    {
      Certificates = new ObservableCollection<PreInstallCertificateViewModel>(parameters.Certificates);
      // If the passphrase can be entered again, the button offers that; otherwise it offers to
      // continue.
      OkContent = parameters.CanReenterPassword ? Resources.CertificateManagement_EnterPassphrase : Resources.CertificateManagement_Continue;
      CanContinue = parameters.CanContinue;
      // The leading underscore makes WPF treat the next character as the button's access key.
      OkContent = "_" + OkContent; 
    }

    public ObservableCollection<PreInstallCertificateViewModel> Certificates { get; }

    public string Title
    {
      get
      {
        // Takes the title from the first row's type, so reading Title with an empty certificate
        // list makes First() throw.
        return ResourceHelper.GetInstallTitle(Client.Management.Certificates.Private.Converter.ToCertificateTypeDto(Certificates.First().CertificateType));
      }
    }

    public string OkContent { get; }

    public bool CanContinue { get; }
  }
}
