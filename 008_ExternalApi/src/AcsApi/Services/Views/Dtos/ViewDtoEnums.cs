namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    /// <summary>
    /// Type of a view.
    /// </summary>
    public enum ViewType
    {
        /// <summary>Type root folder.</summary>
        RootFolder,
        /// <summary>Type folder.</summary>
        Folder,
        /// <summary>Type video source.</summary>
        VideoSource,
        /// <summary>Type hotspot.</summary>
        Hotspot,
        /// <summary>Type split.</summary>
        Split,
        /// <summary>Type sequence.</summary>
        Sequence,
        /// <summary>Type map.</summary>
        Map,
        /// <summary>Type web page.</summary>
        WebPage,
        /// <summary>Type proxy web page.</summary>
        ProxyWebPage,
        /// <summary>Type device.</summary>
        Device,
        /// <summary>Type label.</summary>
        Label,
        /// <summary>Empty view.</summary>
        Empty
    }

    /// <summary>
    /// Privilege of a view's action.
    /// </summary>
    public enum ViewPrivilege
    {
        /// <summary>Edit current view.</summary>
        Edit,
        /// <summary>Move current view.</summary>
        Move,
        /// <summary>Remove current view.</summary>
        Remove
    }

    /// <summary>
    /// Position of a view's name.
    /// </summary>
    public enum NamePosition
    {
        /// <summary>View's name is hidden.</summary>
        Hidden,
        /// <summary>View's name is at bottom.</summary>
        Bottom,
        /// <summary>View's name is at top.</summary>
        Top
    }
}
