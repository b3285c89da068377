using Telvonex.ClientCommunication.Servers;
using Client.LiveView.Views.Data;
namespace Client.LiveView.Views.Data
{
    /// <summary>
    /// Represents a hotspot in live view
    /// </summary>
    public class HotspotViewFrameDO : ContainerViewFrameDO
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public HotspotViewFrameDO()
            : base()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Database id</param>
        /// <param name="version">Database version</param>
        /// <param name="serverId">Server id</param>
        public HotspotViewFrameDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the initial layout when we swap. <br/>
        /// Returns null if <see cref="ViewFrameDO"/> layoutitem list is empty, otherwise returns the last element.<br/>
        /// </summary>
        public HotspotLayoutItemDO InitialLayoutItem
        {
            get
            {
                if (this.LayoutItems.Count == 0)
                {
                    return null;
                }

                // The last item is returned, although the setter keeps at most one. Throws
                // InvalidCastException if items added another way are not hotspot items.
                LayoutItemDO retval = this.LayoutItems[this.LayoutItems.Count - 1];
                return (HotspotLayoutItemDO)retval;
            }
            set
            {
                // Clearing first makes the hotspot hold exactly the new item, or nothing when
                // value is null.
                this.LayoutItems.Clear();

                if (value != null)
                {
                    this.LayoutItems.Add(value);
                }
            }
        }

        #endregion Properties

        #region Public Methods

        /// <inheritdoc/>
        public override object Clone()
        {
            HotspotViewFrameDO retval = new HotspotViewFrameDO(this.Id, this.Version, this.ServerId);

            retval.UpdateObject(this);

            return retval;
        }

        #endregion

        #region Protected Methods

        ///<inheritdoc />
        protected override bool UpdateObject(Common.DbDo dependencyObject)
        {
            // Throws InvalidCastException unless the source is a HotspotViewFrameDO.
            HotspotViewFrameDO updateObject = (HotspotViewFrameDO)dependencyObject;
            return base.UpdateObject(updateObject);
        }

        #endregion Protected Methods
    }
}
