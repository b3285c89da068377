/*
 * View-model contract for a password box: the password text, a dummy-display flag, enablement,
 * validity and a clear operation.
 */
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Controls.SecurePassword;

public interface ISecurePasswordBoxViewModel : IViewModelBase
{
    string Password { get; set; }

    bool IsShowingDummyPassword { get; set; }

    bool IsEnabled { get; set; }

    bool IsValid { get; }

    void ClearPassword();
}
