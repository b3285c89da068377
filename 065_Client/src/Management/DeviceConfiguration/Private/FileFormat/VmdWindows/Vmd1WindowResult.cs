namespace Client.Management.DeviceConfiguration.Private.FileFormat.VmdWindows
{
    using System.Collections.Generic;

    /// <summary>
    ///     Contains information about a Vmd1 window parsing result.
    /// </summary>
    internal class Vmd1WindowResult
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="Vmd1WindowResult" /> class.
        /// </summary>
        /// <param name="hasResult">True if there is a result.</param>
        /// <param name="windows">Vmd1 windows.</param>
        public Vmd1WindowResult(bool hasResult, IReadOnlyList<Vmd1Window> windows)
        {
            // HasResult separates a file without a window list from a file with an empty one. The
            // parser never passes null windows; it passes an empty list when the list element is
            // absent.
            this.HasResult = hasResult;
            this.Windows = windows;
        }

        /// <summary>
        ///     Gets a value indicating whether there is a result.
        /// </summary>
        public bool HasResult { get; private set; }

        /// <summary>
        ///     Gets the Vmd1 windows.
        /// </summary>
        public IReadOnlyList<Vmd1Window> Windows { get; private set; }
    }
}
