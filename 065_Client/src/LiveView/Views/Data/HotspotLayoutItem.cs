namespace Client.LiveView.Views.Data
{
    using Telvonex.ClientCommunication.Servers;

    /// <summary>
    /// Layout item holding the view shown in a hotspot.
    /// </summary>
    public class HotspotLayoutItem : LayoutItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HotspotLayoutItem"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="version">The version.</param>
        /// <param name="serverId">The server ID.</param>
        /// <param name="viewIsOwned">The view is owned.</param>
        public HotspotLayoutItem(int? id, int? version, ServerId serverId, bool viewIsOwned) : base(id, version, serverId, viewIsOwned)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HotspotLayoutItem"/> class.
        /// </summary>
        /// <param name="viewFrame">The view frame.</param>
        /// <param name="viewIsOwned">The view is owned.</param>
        public HotspotLayoutItem(ViewFrame viewFrame, bool viewIsOwned) : base(viewFrame, viewIsOwned)
        {
        }

        /// <summary>
        /// Clone the instance.
        /// </summary>
        public override object Clone()
        {
            // This follows the same pattern as the grid item: identity comes from the constructor
            // and the rest, including a cloned view, comes from UpdateObject.
            var retVal = new HotspotLayoutItem(Id, Version, this.ServerId, this.ViewIsOwned) { ForcedQuality = this.ForcedQuality };
            retVal.UpdateObject(this);

            return retVal;
        }
    }
}
