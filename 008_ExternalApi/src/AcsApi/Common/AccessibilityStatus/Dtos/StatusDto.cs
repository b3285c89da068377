namespace ExternalApi.AcsApi.Common.AccessibilityStatus.Dtos
{
    /// <summary>
    /// Whether a device or camera can be reached. Values start at 1, so a default of 0 means the
    /// status was never set.
    /// </summary>
    public enum StatusDto
    {
        Ok = 1,
        Unauthenticated,
        NotAccessible
    }
}
