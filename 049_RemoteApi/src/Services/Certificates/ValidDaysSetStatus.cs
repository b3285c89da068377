namespace WindowsClientApi.Services.Certificates
{
    /// <summary>
    /// Outcome of setting the valid days.
    /// </summary>
    public enum ValidDaysSetStatus
    {
        Ok,
        Failed,
    }
}
