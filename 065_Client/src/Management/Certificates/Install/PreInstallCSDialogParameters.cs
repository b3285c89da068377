/*
 * Immutable carrier that passes the certificate rows into PreInstallCSDialogViewModel, together
 * with two flags: whether the passphrase can be entered again and whether continuing is allowed.
 */
using System.Collections.Generic;

namespace Client.Management.Certificates.Install
{
  public class PreInstallCSDialogParameters
  {
    public PreInstallCSDialogParameters(IReadOnlyList<PreInstallCertificateViewModel> certificates, bool canReenterPassword, bool canContinue)
    {
      Certificates = certificates;
      CanReenterPassword = canReenterPassword;
      CanContinue = canContinue;
    }

    public IReadOnlyList<PreInstallCertificateViewModel> Certificates { get; }

    public bool CanReenterPassword { get; }

    public bool CanContinue { get; }
  }
}
