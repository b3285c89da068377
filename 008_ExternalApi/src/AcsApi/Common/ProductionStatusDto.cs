namespace ExternalApi.AcsApi.Common
{
    /// <summary>
    /// Release state of a web page a component adds to the client; components send "Release".
    /// </summary>
    public enum ProductionStatusDto
    {
        Release,
        Preview
    }
}
