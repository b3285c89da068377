namespace WindowsClientApi.Common.UserSearch
{
    /// <summary>
    /// Search function (user and group) supports search in Local SAM or Active Directory
    /// </summary>
    public enum ServerSearchTypeDto
    {
        /// <summary>
        /// No explicit values are given, so ActiveDirectory is 0 and is the default of this enum.
        /// </summary>
        ActiveDirectory,
        LocalSam,
        // The name the user permission page gives the same value.
        Local = LocalSam
    }
}
