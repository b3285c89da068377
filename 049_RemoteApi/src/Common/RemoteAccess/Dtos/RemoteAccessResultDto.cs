namespace WindowsClientApi.Common.RemoteAccess.Dtos
{
    /// <summary>
    /// Result of a remote access operation.
    /// </summary>
    public enum RemoteAccessResultDto
    {
        /// <summary>
        /// The operation was canceled.
        /// </summary>
        Canceled,

        /// <summary>
        /// The operation succeeded.
        /// </summary>
        Ok,

        /// <summary>
        /// The operation failed.
        /// </summary>
        Failed,

        /// <summary>
        /// No SolmeBex account is defined.
        /// </summary>
        NoSolmeBexAccountDefined,

        /// <summary>
        /// The credentials are not valid.
        /// </summary>
        InvalidCredentials,

        /// <summary>
        /// No contact.
        /// </summary>
        NoContact,

        /// <summary>
        /// The SolmeBex account has changed.
        /// </summary>
        SolmeBexAccountHasChanged,

        // The names the newer client pages give the same results.
        Success = Ok,
        Failure = Failed,
        AccountChanged = SolmeBexAccountHasChanged,
        MyTelvonexAccountHasChanged = SolmeBexAccountHasChanged,
        MyTelvonexAccountNotSet = NoSolmeBexAccountDefined,
        NoContactWithMyTelvonex = NoContact,

        // Values the newer client pages use.
        InvalidSeal = 7,
        ExpiredSession = 8
    }
}
