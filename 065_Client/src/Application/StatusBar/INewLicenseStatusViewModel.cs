/*
 * Status-bar contract: a license attention flag and a license management command.
 */
using System.Windows.Input;

namespace Client.Application.StatusBar;

public interface INewLicenseStatusViewModel
{
    bool LicenseManagementNeeded { get; }
    
    ICommand OpenLicenseManagementCommand { get; }
}
