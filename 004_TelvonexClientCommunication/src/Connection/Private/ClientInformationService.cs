/*
 * Describes the local client as a ClientInformationDto: machine name, current Windows account name
 * and SID, and the preferred language tag. The SID is null when the current identity has no user
 * SID.
 */
using CA.Core.Localization;
using System.Security.Principal;
using WindowsClientApi.Common.Remoting;

namespace Telvonex.ClientCommunication.Connection.Private;

internal class ClientInformationService : IClientInformationService
{
    readonly IPreferredLanguageService preferredLanguageService;

    public ClientInformationService(IPreferredLanguageService preferredLanguageService)
    {
        this.preferredLanguageService = preferredLanguageService;
    }

    public ClientInformationDto GetClientInformation()
    {
        string userName = WindowsIdentity.GetCurrent().Name;
        string userSid = WindowsIdentity.GetCurrent().User?.ToString();
        string preferredLanguageCodeTag = preferredLanguageService.TryGetPreferredLanguage();

        return new ClientInformationDto(System.Environment.MachineName, userName, userSid, preferredLanguageCodeTag);
    }
}
