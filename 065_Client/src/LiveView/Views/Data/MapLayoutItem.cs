namespace Client.LiveView.Views.Data
{
    using Telvonex.ClientCommunication.Servers;
    using Client.Common;

    /// <summary>
    /// Data object that holds information about a view frame, including the position in a view.
    /// </summary>
    public class MapLayoutItem : LayoutItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MapLayoutItem"/> class.
        /// </summary>
        /// <param name="id"> The provided id. </param>
        /// <param name="version"> Version number. </param>
        /// <param name="serverId"> The current server id. </param>
        /// <param name="viewIsOwned">Flag indicating if the view is owned by the current user or if it is public.</param>
        public MapLayoutItem(int? id, int? version, ServerId serverId, bool viewIsOwned) : base(id, version, serverId, viewIsOwned)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapLayoutItem"/> class.
        /// </summary>
        /// <param name="viewFrame"> The present view frame. </param>
        /// <param name="viewIsOwned">Flag indicating if the view is owned by the current user or if it is public.</param>
        /// <param name="x"> The x position. </param>
        /// <param name="y"> The y position. </param>
        public MapLayoutItem(ViewFrame viewFrame, bool viewIsOwned, double x, double y) : base(viewFrame, viewIsOwned)
        {
            PosX = x;
            PosY = y;
            // ViewFrame is set again here after the base constructor has already received it; the
            // order relative to PosX and PosY is kept as is.
            ViewFrame = viewFrame;
        }

        /// <summary>Gets or sets the x position.</summary>
        /// <value>The x position in the map.</value>
        public double PosX
        {
            get
            {
                return Get<double>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>Gets or sets the y position.</summary>
        /// <value>The y position in the map.</value>
        public double PosY
        {
            get
            {
                return Get<double>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Creates a new <see cref="MapLayoutItem"/> that is a copy of the current instance.
        /// </summary>
        /// <returns>A copy of the current instance.</returns>
        public override object Clone()
        {
            // ForcedQuality is copied here because UpdateObject below does not copy it.
            var clone = new MapLayoutItem(Id, Version, ServerId, ViewIsOwned) { ForcedQuality = ForcedQuality };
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
            // This is a hard cast, so passing any other model type throws InvalidCastException.
            MapLayoutItem mapLayoutItem = (MapLayoutItem)model;
            // The two-argument overload is called with false instead of base.UpdateObject; its
            // meaning is defined in LayoutItem.
            var changed = UpdateObject(mapLayoutItem, false);

            // The position is always copied but does not count toward the returned changed flag.
            PosX = mapLayoutItem.PosX;
            PosY = mapLayoutItem.PosY;

            return changed;
        }
    }
}
