namespace Client.Configuration.Application.MyTelvonex
{
    /// <summary>
    /// Outcome of an account check; Success is the name the verifier gives Ok.
    /// </summary>
    public enum MyTelvonexAccountResult
    {
        Canceled = 0,
        Ok = 1,
        Failed,
        InvalidCredentials,
        NoContact,
        RemoteAccessEnabled,
        Success = Ok,
    }
}
