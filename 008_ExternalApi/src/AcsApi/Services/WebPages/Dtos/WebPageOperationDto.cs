namespace ExternalApi.AcsApi.Services.WebPages.Dtos
{
    /// <summary>
    /// What AddOrUpdateWebPage did: added a new page or updated the existing one.
    /// </summary>
    public enum WebPageOperationDto
    {
        Added,
        Updated
    }
}
