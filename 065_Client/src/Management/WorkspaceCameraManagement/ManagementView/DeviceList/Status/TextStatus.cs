/*
 * Plain status view model whose short and extended texts are supplied by the caller and set once
 * in the constructor.
 */
using Telvonex.UI.Mvvm;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Status
{
    public class TextStatus : ViewModelBase, IStatusViewModel
    {
        public TextStatus(string description, string extendedDescription)
        {
            Description = description;
            ExtendedDescription = extendedDescription;
        }

        public string Description { get; private set; }
        public string ExtendedDescription { get; private set; }
    }
}
