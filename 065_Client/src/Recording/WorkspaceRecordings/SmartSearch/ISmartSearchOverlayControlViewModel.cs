using Telvonex.ClientCommunication.Servers;
using System.Windows;

namespace Client.Recording.WorkspaceRecordings.SmartSearch
{
 
    /// <summary>
    /// Smart search overlay interface
    /// </summary>
    public interface ISmartSearchOverlayControlViewModel
    {
        /// <summary>
        /// The Smart search configuration parameters that is used during search.
        /// </summary>
        SmartSearchConfiguration SmartSearchConfiguration { get; }

        /// <summary>
        /// Checks if smart search is enabled for the metadata source, whether it has polygon presets or is sensitivity based. 
        /// </summary>
        bool IsSmartSearchEnabled { get; set; }

        /// <summary>
        /// Camera id that the overlay belongs to.
        /// </summary>
        int CameraId { get; set; }

        /// <summary>
        /// Server id that the overlay belongs to.
        /// </summary>
        ServerId ServerId { get; set; }

        /// <summary>
        /// Visibility of the overlay.
        /// </summary>
        Visibility OverlayVisibility { get; }

        /// <summary>
        /// Removes the polygon point that is selected
        /// </summary>
        void RemoveSelectedPoint();
        
        /// <summary>
        /// Reloads the small popup dialog that allows their own polygon presets, if they are user defined.
        /// </summary>
        void ReloadPolygonUserSetting();
    }
}
