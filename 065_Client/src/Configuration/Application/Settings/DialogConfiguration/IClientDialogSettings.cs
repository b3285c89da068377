using System.Collections.Generic;

namespace Client.Configuration.Application.Settings.DialogConfiguration
{
    /// <summary>
    /// Settings for a number of client dialogs. Each key is connected to one Dialog Settings.
    /// </summary>
    public interface IClientDialogSettings
    {
        /// <summary>
        /// Gets or sets the dialog settings.
        /// </summary>
        IDictionary<string, IDialogSettings> DialogSettings { get; set; }
    }
}
