using Telvonex.ClientCommunication.Servers;

namespace Client.Views.Data;

public class ViewGroupLayoutItem : LayoutItem
{
    #region Constructor

    public ViewGroupLayoutItem(int? id, int? version, ServerId serverId)
        : base(id, version, serverId)
    {
    }

    /// <summary>
    /// ServerId comes from viewFrame, so viewFrame must not be null.
    /// </summary>
    public ViewGroupLayoutItem(ViewFrame viewFrame, int viewIndex) : base(viewFrame.ServerId, viewFrame)
    {
        LayoutIndex = viewIndex;
    }

    /// <summary>
    /// A new item for a frame, e.g. a dynamic split whose layout items were arranged automatically (autoArrange).
    /// </summary>
    public ViewGroupLayoutItem(ViewFrame viewFrame, bool autoArrange = false) : this(viewFrame, 0)
    {
        AutoArrange = autoArrange;
    }

    private ViewGroupLayoutItem(int? id, int? version, ServerId serverId, ViewFrame viewFrame, int viewIndex)
        : base(id, version, serverId)
    {
        ViewFrame = viewFrame;
        LayoutIndex = viewIndex;
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Whether the frame's layout items were arranged automatically when the item was made.
    /// </summary>
    public bool AutoArrange { get; }

    public override LayoutItem CreateInstanceForClone() => new ViewGroupLayoutItem(Id, Version, ServerId);

    /// <summary>
    /// Nothing beyond Id, Version and ServerId reaches the clone.
    /// </summary>
    public override void DeepCopy(LayoutItem clone)
    {
    }

    /// <summary>
    /// Returns the view frame if it is a folder, otherwise the parent if that is a folder. Returns
    /// null if neither is.
    /// </summary>
    public FolderViewFrame FolderViewFrame
    {
        get
        {
            FolderViewFrame result = ViewFrame as FolderViewFrame;
            FolderViewFrame folder = Parent as FolderViewFrame;
            if (result == null)
                result = folder;
            return result;
        }
    }

    #endregion
}
