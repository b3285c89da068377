namespace WindowsClientApi.Common.SolmeBex.Dtos
{
    /// <summary>
    /// Result of verify & clean up of the SolmeBex account.
    /// </summary>
    public enum SolmeBexAccountResultDto
    {
        /// <summary>
        /// The SolmeBex account and remote access state was successfully verified and cleaned up.
        /// </summary>
        Ok,

        /// <summary>
        /// Failed to fetch latest account and remote connect state from SolmeBex (unknown reason). 
        /// </summary>
        Failed,

        /// <summary>
        /// SolmeBex account was removed because no longer valid (in SolmeBex).
        /// </summary>
        InvalidCredentials,

        /// <summary>
        /// SolmeBex account was removed because it is missing in SolmeBex.
        /// </summary>
        NoContact,

        /// <summary>
        /// Remote access connection was disabled because remote access subscription expired.
        /// </summary>
        RemoteAccessEnabled
    }
}
