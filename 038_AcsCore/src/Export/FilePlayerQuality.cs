namespace AcsCore.Export
{
    /// <summary>
    /// Defines the supported media quality level
    /// </summary>
    public enum FilePlayerQuality
    {
        /// <summary>
        /// Low quality
        /// </summary>
        Low,
        /// <summary>
        /// Medium quality
        /// </summary>
        Medium,
        /// <summary>
        /// High quality
        /// </summary>
        High
    }
}
