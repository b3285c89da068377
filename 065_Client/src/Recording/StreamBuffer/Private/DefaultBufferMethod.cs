using System;

using Client.Properties;

namespace Client.Recording.StreamBuffer.Private
{
    /// <summary>
    /// <see cref="IDefaultBufferMethod"/> implementation.
    /// Declared internal because it should be only accessed through prism injection.
    /// </summary>
    internal class DefaultBufferMethod : IDefaultBufferMethod
    {
        /// <summary>
        /// Returns whether the application uses memory buffer.
        /// If the process is running 64x and the a default value can not be read from the settings memory buffer will be used. 
        /// If process is running 32 x and a default value cannot be read from the settings the memory buffer will not be used.
        /// </summary>
        /// <returns>True if the memory method is used by default, false it not.</returns>
        public bool IsUsingMemoryBuffer()
        {
            bool isUsingMemory;
            // If the setting is empty or unparsable, the default depends on the platform: 64-bit
            // processes use memory and 32-bit processes do not.
            if (!bool.TryParse(Properties.Settings.Default.UseMemoryBuffer, out isUsingMemory))
            {
                return Environment.Is64BitProcess;
            }

            return isUsingMemory;
        }
    }
}
