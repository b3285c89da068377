using System;

namespace Client.Common.Settings.Private
{
    /// <summary>
    /// Must be disposed when done so pending saves are finished.
    /// </summary>
    internal interface ISettingsSaver : IDisposable
    {
        /// <summary>
        /// Use to save up to one setting per call.
        /// </summary>
        /// <param name="settings">Setting to save.</param>
        void Save(ISettings settings);
    }
}
