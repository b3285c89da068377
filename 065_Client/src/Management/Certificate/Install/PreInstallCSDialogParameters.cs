/*
 * Carries the pre-install certificate list and two flags into PreInstallCSDialogViewModel: one
 * picks the OK button text, the other is passed on as CanContinue.
 */
using System.Collections.Generic;

namespace Client.Management.Certificate.Install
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
