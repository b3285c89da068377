namespace Client.LiveView.Views.Data
{
    using Telvonex.ClientCommunication.Servers;
    using Client.Common;

    /// <summary>
    /// Data object that holds information about a viewgroup view frame, including position in view.
    /// </summary>
    public class ViewGroupLayoutItem : LayoutItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewGroupLayoutItem"/> class.
        /// </summary>
        /// <param name="id"> The provided id. </param>
        /// <param name="version"> Version number. </param>
        /// <param name="serverId"> The current server id. </param>
        /// <param name="viewIsOwned">Flag indicating if the view is owned by the current user or if it is public.</param>
        public ViewGroupLayoutItem(int? id, int? version, ServerId serverId, bool viewIsOwned) :
            base(id, version, serverId, viewIsOwned)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewGroupLayoutItem"/> class.
        /// </summary>
        /// <param name="viewFrame"> The present view frame. </param>
        /// <param name="viewIsOwned">Flag indicating if the view is owned by the current user or if it is public.</param>
        /// <param name="viewIndex"> The view index for opening the correct view. </param>
        public ViewGroupLayoutItem(ViewFrame viewFrame, bool viewIsOwned, int viewIndex) : base(viewFrame.ServerId, viewFrame, viewIsOwned)
        {
            // The view index is stored as the slot's LayoutIndex, so it decides where the item
            // sorts.
            LayoutIndex = viewIndex;
        }

        /// <summary>
        /// A new item for a frame, e.g. a dynamic split whose layout items were arranged automatically (autoArrange).
        /// </summary>
        public ViewGroupLayoutItem(ViewFrame viewFrame, bool autoArrange = false) : this(viewFrame, false, 0)
        {
            AutoArrange = autoArrange;
        }

        /// <summary>
        /// Gets a value indicating whether the frame's layout items were arranged automatically when the item was made.
        /// </summary>
        public bool AutoArrange { get; }

        /// <summary>
        /// This constructor is used only by Clone, to keep the same frame reference and index.
        /// </summary>
        private ViewGroupLayoutItem(int? id, int? version, ServerId serverId, bool viewIsOwned, ViewFrame viewFrame, int viewIndex) : base(id, version, serverId, viewIsOwned)
        {
            ViewFrame = viewFrame;
            LayoutIndex = viewIndex;
        }

        /// <summary>Gets the <see cref="FolderViewFrame"/> that either this instance or it's parent represents.</summary>
        /// <value>Either <see cref="FolderViewFrame"/> or null. </value>
        public FolderViewFrame FolderViewFrame
        {
            get
            {
                var viewframe = ViewFrame as FolderViewFrame;
                var parent = Parent as FolderViewFrame;
                // The item's own folder takes precedence over its parent folder.
                return viewframe ?? parent;
            }
        }

        /// <summary>
        /// Creates a new <see cref="ViewGroupLayoutItem"/> that is a copy of the current instance.
        /// </summary>
        /// <returns>A copy of the current instance.</returns>
        public override object Clone()
        {
            // ViewFrame is passed by reference, so the clone shares the same frame.
            var clone = new ViewGroupLayoutItem(Id, Version, ServerId, ViewIsOwned, ViewFrame, LayoutIndex) { ForcedQuality = ForcedQuality };
            clone.UpdateObject(this);
            return clone;
        }

        /// <summary>
        /// Copies the supplied data model information into this object
        /// </summary>
        /// <param name="model">The model to get data from</param>
        /// <returns>True if any value has been updated</returns>
        protected override bool UpdateObject(DatabaseModel model)
        {
            ViewGroupLayoutItem viewGroupLayoutItem = (ViewGroupLayoutItem)model;
            return base.UpdateObject(viewGroupLayoutItem);
        }
    }
}
