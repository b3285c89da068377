using Telvonex.ClientCommunication.Servers;

namespace Client.LiveView.Views.Data
{
    /// <summary>
    /// Represents a (hotspot) layout item
    /// </summary>
    public class HotspotLayoutItemDO : LayoutItemDO
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Database Id</param>
        /// <param name="version">Database version</param>
        /// <param name="serverId">Server</param>
        /// <param name="viewIsOwned">True if viewFrameDO is owned by this instance</param>
        public HotspotLayoutItemDO(int? id, int? version, ServerId serverId, bool viewIsOwned)
            : base(id, version, serverId, viewIsOwned)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewFrameDO">Associated ViewFrame</param>
        /// <param name="viewIsOwned">True if viewFrameDO is owned by this instance</param>
        public HotspotLayoutItemDO(ViewFrameDO viewFrameDO, bool viewIsOwned)
            : base(viewFrameDO, viewIsOwned)
        {
        }

        #endregion Constructors

        #region Public Methods

        ///<inheritdoc />
        public override object Clone()
        {
            // UpdateObject deep-clones the view frame through the default overload, so the clone
            // does not share it.
            HotspotLayoutItemDO retval = new HotspotLayoutItemDO(this.Id, this.Version, this.ServerId, this.ViewIsOwned);

            retval.UpdateObject(this);

            return retval;
        }

        #endregion Public Methods
    }
}
