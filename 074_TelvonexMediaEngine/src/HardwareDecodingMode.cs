namespace Telvonex.MediaEngine
{
    /// <summary>
    /// Lists the available hardware decoding modes
    /// </summary>
    public enum HardwareDecodingMode
    {
        /// <summary>
        /// Numeric values are fixed explicitly; Auto is the default in StreamConfiguration.
        /// </summary>
        Off = 0,
        On = 1,
        Auto = 2
    }
}
