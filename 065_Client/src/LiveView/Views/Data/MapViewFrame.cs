namespace Client.LiveView.Views.Data
{
    using System.Windows;
    using Telvonex.ClientCommunication.Servers;
    using Client.Common;

    /// <summary>
    /// Data object that holds information about a map.
    /// </summary>
    public class MapViewFrame : ContainerViewFrame
    {
        /// <summary>
        /// Dependency property for <see cref="MapImage"/> property.
        /// </summary>
        public static readonly DependencyProperty MapImageProperty =
            DependencyProperty.Register("MapImage", typeof(MapImage), typeof(MapViewFrame));
      
        /// <summary>
        /// Initializes a new instance of the <see cref="MapViewFrame"/> class.
        /// </summary>
        public MapViewFrame()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapViewFrame"/> class.
        /// </summary>
        /// <param name="id">Id of the <see cref="MapViewFrame" /> object.</param>
        /// <param name="version">Version of the <see cref="MapViewFrame" /> object.</param>
        /// <param name="serverId">
        /// Server id for the server owning this <see cref="MapViewFrame" />.
        /// </param>
        public MapViewFrame(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {
        }

        /// <summary>
        /// Gets or sets the <see cref="MapImage"/>.
        /// </summary>
        /// <value>The <see cref="MapImage"/> to use.</value>
        public MapImage MapImage
        {
            get
            {
                return Get<MapImage>();
            }
            
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Creates a new <see cref="MapViewFrame"/> that is a copy of the current instance.
        /// </summary>
        /// <returns>A copy of the current instance.</returns>
        public override object Clone()
        {
            var clone = new MapViewFrame(Id, Version, ServerId);
            clone.UpdateObject(this);
            return clone;
        }

        /// <summary>
        /// Copies the supplied model into this object
        /// </summary>
        /// <param name="model">The model to get data from</param>
        /// <returns>True if any value has been updated</returns>
        protected override bool UpdateObject(DatabaseModel model)
        {
            var mapViewFrame = model as MapViewFrame;
            // A model that is not a MapViewFrame becomes null here and is passed on to the base.
            var changed = base.UpdateObject(mapViewFrame);

            // A null source image keeps the current MapImage instead of clearing it.
            if (mapViewFrame?.MapImage != null)
            {
                // The image is cloned so that the two frames do not share one mutable MapImage.
                MapImage = mapViewFrame.MapImage.Clone() as MapImage;
            }

            return changed;
        }
    }
}
