namespace Client.LiveView.Views.Data
{
    using Telvonex.ClientCommunication.Servers;
    using Client.Common;

    /// <summary>
    /// View frame containing a single view in "hotspotted" mode.
    /// </summary>
    public class HotspotViewFrame : ContainerViewFrame
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HotspotViewFrame"/> class.
        /// </summary>
        public HotspotViewFrame()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HotspotViewFrame"/> class.
        /// </summary>
        /// <param name="id">The favorite id.</param>
        /// <param name="version">The version.</param>
        /// <param name="serverId">The server ID.</param>
        public HotspotViewFrame(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
        }

        #region Public properties
        /// <summary>
        /// The initial layout item. Hotspots were created from this layout item at one time.
        /// </summary>
        public HotspotLayoutItem InitialLayoutItem
        {
            get
            {
                // An empty frame returns null, which UnsetHotspot treats as having nothing to
                // restore.
                if (this.LayoutItems.Count == 0)
                {
                    return null;
                }

                // The last item is returned, not the first. The setter keeps at most one item, so
                // the two are the same.
                var first = this.LayoutItems[this.LayoutItems.Count - 1];

                // Throws InvalidCastException if some other code added a different kind of layout
                // item.
                return (HotspotLayoutItem)first;
            }

            set
            {
                // Assigning a value replaces any previous item, so a hotspot remembers exactly one
                // original cell.
                LayoutItems.Clear();

                if (value != null)
                {
                    LayoutItems.Add(value);
                }
            }
        }
        #endregion

        /// <summary>
        /// Clone this instance.
        /// </summary>
        public override object Clone()
        {
            var hotspotViewFrame = new HotspotViewFrame(this.Id, this.Version, this.ServerId);
            hotspotViewFrame.UpdateObject(this);

            return hotspotViewFrame;
        }

        #region Private methods
        /// <summary>
        /// Updates the object with the new model.
        /// </summary>
        /// <param name="model">The model.</param>
        protected override bool UpdateObject(DatabaseModel model)
        {
            // The cast rejects other model types; the rest of the state, including
            // InitialLayoutItem, is copied by the base.
            var newViewFrame = (HotspotViewFrame)model;
            return base.UpdateObject(newViewFrame);
        }
        #endregion
    }
}
