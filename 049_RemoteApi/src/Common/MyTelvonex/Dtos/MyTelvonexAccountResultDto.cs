namespace WindowsClientApi.Common.MyTelvonex.Dtos
{
    /// <summary>
    /// Result of checking a MyTelvonex account on the server (the same values as SolmeBexAccountResultDto, under the
    /// product's other name).
    /// </summary>
    public enum MyTelvonexAccountResultDto
    {
        Ok,
        Failed,
        InvalidCredentials,
        NoContact,
        RemoteAccessEnabled
    }
}
