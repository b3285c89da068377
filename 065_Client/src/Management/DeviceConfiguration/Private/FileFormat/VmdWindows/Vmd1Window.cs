namespace Client.Management.DeviceConfiguration.Private.FileFormat.VmdWindows
{
    using System.Collections.Generic;

    /// <summary>
    ///     Contains information about a Vmd1 window.
    /// </summary>
    internal class Vmd1Window
    {
        /// <summary>
        ///     Initializes new instance of the <see cref="Vmd1Window" /> class.
        /// </summary>
        /// <param name="parameters">Settings in this Vmd1 window.</param>
        public Vmd1Window(IDictionary<string, string> parameters)
        {
            // The dictionary is kept by reference, so later changes by the caller show through.
            // Its keys make parameter names unique per window.
            this.Parameters = parameters;
        }

        /// <summary>
        ///     Gets the parameters configured for this Vmd1 window.
        /// </summary>
        public IDictionary<string, string> Parameters { get; private set; }
    }
}
