using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Common;

namespace Client.LiveView.Views.Data
{
    /// <summary>
    /// This class represents the data that is used to display a map.
    /// </summary>
    public class MapViewFrameDO : ContainerViewFrameDO
    {
        /// <summary>
        /// Registered Dependency Property for MapImage property.
        /// </summary>
        public static readonly DependencyProperty MapImageProperty = DependencyProperty.Register("MapImage", typeof(MapImageDO), typeof(MapViewFrameDO));

        /// <summary>
        /// Initializes a new instance of the <see cref="MapViewFrameDO"/> class.
        /// </summary>
        public MapViewFrameDO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapViewFrameDO"/> class.
        /// </summary>
        /// <param name="id">Id of the object in the server database.</param>
        /// <param name="version">Version of the object in the server database.</param>
        /// <param name="serverId">Identity of the server where the object is stored.</param>
        public MapViewFrameDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
        }

        /// <summary>
        /// Gets or sets the MapImage value.
        /// </summary>
        public MapImageDO MapImage
        {
            get => (MapImageDO)GetValue(MapImageProperty);

            set => SetValue(MapImageProperty, value);
        }

        /// <summary>
        /// Creates an exact copy of this instance.
        /// </summary>
        /// <returns>An exact copy of this instance.</returns>
        public override object Clone()
        {
            MapViewFrameDO mapViewFrame = new(Id, Version, ServerId);

            mapViewFrame.UpdateObject(this);
            return mapViewFrame;
        }

        /// <summary>
        /// Update this instance with data from the object in the parameter.
        /// </summary>
        /// <param name="dependencyObject">Object to copy properties from.</param>
        /// <returns>True if the View is modified.</returns>
        protected override bool UpdateObject(DbDo dependencyObject)
        {
            // Soft cast. A source of another type becomes null and still reaches the base update.
            // The null check below then skips the map image.
            MapViewFrameDO mapViewFrame = dependencyObject as MapViewFrameDO;
            bool isModified = base.UpdateObject(mapViewFrame);
            // The map image is replaced only when the source has one. A source without an image
            // leaves the current MapImage in place.
            if (mapViewFrame is not null && mapViewFrame.MapImage is not null)
            {
                // The image is cloned rather than shared. Edits to one frame's image, including
                // its checksum array, do not reach the other frame.
                MapImage = mapViewFrame.MapImage.Clone() as MapImageDO;
            }

            return isModified;
        }
    }
}
