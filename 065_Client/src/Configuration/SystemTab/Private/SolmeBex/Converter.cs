/*
 * Maps the service's account result DTO to the client's account result enum, case for case, for
 * Ok, Failed, InvalidCredentials, NoContact and RemoteAccessEnabled. Any other value fails through
 * the asserter with a message naming it.
 */
using Telvonex.Core.Contracts;
using CA.Core.Text;
using WindowsClientApi.Common.SolmeBex.Dtos;
using SolmeBexAccountResult = Client.Configuration.SystemTab.MyTelvonexAccountResult;

namespace Client.Configuration.SystemTab.Private.SolmeBex
{
    internal static class Converter
    {
        internal static SolmeBexAccountResult ToSolmeBexAccountResult(SolmeBexAccountResultDto dto)
        {
            switch (dto)
            {
                case SolmeBexAccountResultDto.Ok:
                    return SolmeBexAccountResult.Ok;
                case SolmeBexAccountResultDto.Failed:
                    return SolmeBexAccountResult.Failed;
                case SolmeBexAccountResultDto.InvalidCredentials:
                    return SolmeBexAccountResult.InvalidCredentials;
                case SolmeBexAccountResultDto.NoContact:
                    return SolmeBexAccountResult.NoContact;
                case SolmeBexAccountResultDto.RemoteAccessEnabled:
                    return SolmeBexAccountResult.RemoteAccessEnabled;
                default:
                    // Catches any value outside the five handled members, such as an undefined
                    // integer cast to the enum.
                    throw Asserter.FailException(Txt.I($"Unknown result {dto}"));
            }
        }
    }
}
