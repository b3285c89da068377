using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Common;

namespace Client.LiveView.Views.Data
{
    /// <summary>
    /// Represents a dependency object for map layout items.
    /// </summary>
    public class MapLayoutItemDO : LayoutItemDO
    {
        /// <summary>
        /// Identifies the <see cref="PosX"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PosXProperty = DependencyProperty.Register("PosX", typeof(double), typeof(MapLayoutItemDO));

        /// <summary>
        /// Identifies the <see cref="PosY"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PosYProperty = DependencyProperty.Register("PosY", typeof(double), typeof(MapLayoutItemDO));

        /// <summary>
        /// Initializes a new instance of the <see cref="MapLayoutItemDO"/> class.
        /// </summary>
        /// <param name="id">Database ID of the object.</param>
        /// /// <param name="version">Version of the database object.</param>
        /// <param name="serverId">Server ID of where the object is stored.</param>
        /// <param name="viewIsOwned">Determines if admin owns the view or not.</param>
        public MapLayoutItemDO(int? id, int? version, ServerId serverId, bool viewIsOwned)
            : base(id, version, serverId, viewIsOwned)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapLayoutItemDO"/> class.
        /// </summary>
        /// <param name="viewFrameDO">View frame on the map.</param>
        /// <param name="viewIsOwned">Determines is the user is owner or admin.</param>
        /// <param name="x">X position on the map.</param>
        /// <param name="y">Y position on the map.</param>
        public MapLayoutItemDO(ViewFrameDO viewFrameDO, bool viewIsOwned, double x, double y)
            : base(viewFrameDO, viewIsOwned)
        {
            // Map coordinates of the item. They are kept next to the frame reference so each
            // placement of a frame on a map has its own position.
            PosX = x;
            PosY = y;
            // The frame is assigned here as well as being handed to the base constructor.
            ViewFrameDO = viewFrameDO;
        }

        /// <summary>
        /// Gets or sets the X position on the map.
        /// </summary>
        public double PosX
        {
            get => (double)GetValue(PosXProperty);

            set => SetValue(PosXProperty, value);
        }

        /// <summary>
        /// Gets or sets the Y position on the map.
        /// </summary>
        public double PosY
        {
            get => (double)GetValue(PosYProperty);

            set => SetValue(PosYProperty, value);
        }

        /// <summary>
        /// Creates an exact copy of this instance.
        /// </summary>
        /// <returns>An exact copy of this instance.</returns>
        public override object Clone()
        {
            // The copy keeps the identity and the ownership flag. Everything else arrives through
            // UpdateObject.
            MapLayoutItemDO layoutItem = new(Id, Version, ServerId, ViewIsOwned);

            layoutItem.UpdateObject(this);
            return layoutItem;
        }

        /// <summary>
        /// Refreshes this instance with data from the object in parameter.
        /// </summary>
        /// <param name="dependencyObject">Object to copy properties from.</param>
        /// <returns>True if the View is modified.</returns>
        protected override bool UpdateObject(DbDo dependencyObject)
        {
            // Hard cast. A source of any other DbDo type throws InvalidCastException.
            MapLayoutItemDO mapLayoutItem = (MapLayoutItemDO)dependencyObject;

            // The modified flag comes only from this call, which passes false. Position changes
            // copied below never set the returned flag. For example, moving an item from (10, 20)
            // to (30, 40) alone returns whatever this call returned.
            bool isModified = UpdateObject(mapLayoutItem, false);

            // Positions are copied after the shared layout data, so they always end up equal to
            // the source's.
            PosX = mapLayoutItem.PosX;
            PosY = mapLayoutItem.PosY;
            return isModified;
        }
    }
}
