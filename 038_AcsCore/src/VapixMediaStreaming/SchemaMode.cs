namespace AcsCore.VapixMediaStreaming
{
    /// <summary>
    /// Whether a camera is reached over http or https.
    /// </summary>
    public enum SchemaMode
    {
        Http = 0,
        Https = 1,
    }
}
