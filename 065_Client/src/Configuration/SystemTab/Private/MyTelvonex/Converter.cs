namespace Client.Configuration.SystemTab.Private.MyTelvonex
{
    using Telvonex.Core.Contracts;
    using CA.Core.Text;
    using WindowsClientApi.Common.MyTelvonex.Dtos;

    internal static class Converter
    {
        /// <summary>
        /// Maps the server's result one to one; Canceled has no transfer value because only the client produces it.
        /// </summary>
        internal static MyTelvonexAccountResult ToMyTelvonexAccountResult(this MyTelvonexAccountResultDto dto)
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
                default:
                    throw Asserter.FailException(Txt.I($"Unknown result {dto}"));
            }
        }
    }
}
