/*
 * A status carrying caller-supplied texts and no device.
 */
using Telvonex.UI.Mvvm;

namespace Client.Management.DeviceManagement.List.DeviceList.Status
{
    internal sealed class TextStatus : ViewModelBase, IStatusViewModel
    {
        /// <summary>
        /// Neither string is checked, so a null value is stored and returned as given.
        /// </summary>
        public TextStatus(string description, string extendedDescription)
        {
            Description = description;
            ExtendedDescription = extendedDescription;
        }

        public string Description { get; }

        public string ExtendedDescription { get; }
    }
}
