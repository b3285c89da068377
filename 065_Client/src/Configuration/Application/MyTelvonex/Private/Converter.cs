/*
 * Translates the account-check result received as a DTO enum into the client-side result enum, one
 * case per value, so callers outside the communication layer work with the client type.
 */
#region Using Directives

using Telvonex.Core.Contracts;
using Telvonex.Core.Text;
using WindowsClientApi.Common.MyTelvonex.Dtos;

#endregion

namespace Client.Configuration.Application.MyTelvonex.Private
{
    internal static class Converter
    {
        internal static MyTelvonexAccountResult ToMyTelvonexAccountResult(MyTelvonexAccountResultDto dto)
        {
            switch (dto)
            {
                case MyTelvonexAccountResultDto.Ok:
                    return MyTelvonexAccountResult.Ok;

                case MyTelvonexAccountResultDto.Failed:
                    return MyTelvonexAccountResult.Failed;

                case MyTelvonexAccountResultDto.InvalidCredentials:
                    return MyTelvonexAccountResult.InvalidCredentials;

                case MyTelvonexAccountResultDto.NoContact:
                    return MyTelvonexAccountResult.NoContact;

                case MyTelvonexAccountResultDto.RemoteAccessEnabled:
                    return MyTelvonexAccountResult.RemoteAccessEnabled;

                // Any value not listed above is not mapped; an assertion failure exception
                // carrying the value is thrown instead.
                default:
                    throw Asserter.FailException(Txt.I($"Unknown result {dto}"));
            }
        }
    }
}
