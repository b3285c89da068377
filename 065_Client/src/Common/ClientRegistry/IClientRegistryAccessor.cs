namespace Client.Common.ClientRegistry
{
    /// <summary>
    /// Reads values from HKLM and writes values to HKCU, so a value that is written is not read
    /// back by TryGet.
    /// </summary>
    public interface IClientRegistryAccessor
    {
        /// <summary>
        /// Attempts to get a HKLM value from the key set provider in the ctor
        /// </summary>
        /// <typeparam name="T">type of value enforced by the method</typeparam>
        /// <param name="key">in: the key to attempt to get</param>
        /// <param name="value">out: the value, if exists in the source, otherwise type default and null</param>
        /// <param name="defaultValue">in: optionally supply a default if registry value is missing, or on error. default: null</param>
        /// <returns>TRUE if the value existed in the source</returns>
        bool TryGet<T>(string key, out T value, T defaultValue = default);

        /// <summary>
        /// Attempts to set a HKCU value
        /// </summary>
        /// <typeparam name="T">type of value enforced by the method</typeparam>
        /// <param name="key">in: the key to attempt to set</param>
        /// <param name="value">in: the value to set in the destion</param>
        /// <returns>TRUE if the value was set in destination</returns>
        bool TrySet<T>(string key, T value);
    }
}
