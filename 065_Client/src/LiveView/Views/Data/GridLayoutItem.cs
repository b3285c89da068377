using System.Diagnostics;
using WindowsClientApi.Streaming.MediaStreaming;
using Telvonex.ClientCommunication.Servers;
using Client.Common;

namespace Client.LiveView.Views.Data
{
    /// <summary>
    /// Grid layout item for grid view.
    /// </summary>
    [DebuggerDisplay("[{Column}, {Row}, {Width}, {Height}]")]
    public class GridLayoutItem : LayoutItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GridLayoutItem"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="version">The version.</param>
        /// <param name="serverId">The server ID.</param>
        /// <param name="viewIsOwned">The view is owned.</param>
        public GridLayoutItem(int? id, int? version, ServerId serverId, bool viewIsOwned) : base(id, version, serverId, viewIsOwned)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridLayoutItem"/> class.
        /// </summary>
        /// <param name="viewFrame">The view frame.</param>
        /// <param name="viewIsOwned">The view is owned.</param>
        /// <param name="column">The column.</param>
        /// <param name="row">The row.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="layoutIndex">Index of the layout.</param>
        public GridLayoutItem(ViewFrame viewFrame, bool viewIsOwned, int column, int row, int width, int height, int layoutIndex) : base(viewFrame, viewIsOwned)
        {
            // LayoutIndex is set before the geometry, but each setter raises its own change
            // through Set, so the order does not affect what observers end up with.
            this.LayoutIndex = layoutIndex;
            this.Column = column;
            this.Row = row;
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridLayoutItem"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="version">The version.</param>
        /// <param name="viewFrame">The view frame.</param>
        /// <param name="viewIsOwned">The view is owned.</param>
        /// <param name="column">The column.</param>
        /// <param name="row">The row.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="layoutIndex">Index of the layout.</param>
        public GridLayoutItem(int? id, int? version, ViewFrame viewFrame, bool viewIsOwned, int column, int row, int width, int height, int layoutIndex) : base(viewFrame, viewIsOwned)
        {
            // Id and Version are set here because the viewFrame base constructor leaves them
            // unset. This is the overload to use when rebuilding a persisted item.
            Id = id;
            Version = version;
            this.LayoutIndex = layoutIndex;
            this.Column = column;
            this.Row = row;
            this.Width = width;
            this.Height = height;
        }

        #region Public properties
        /// <summary>
        /// The column.
        /// </summary>
        public int Column { get { return Get<int>(); } set { Set(value); } }
        /// <summary>
        /// The row.
        /// </summary>
        public int Row { get { return Get<int>(); } set { Set(value); } }
        /// <summary>
        /// The width.
        /// </summary>
        public int Width { get { return Get<int>(); } set { Set(value); } }
        /// <summary>
        /// The height.
        /// </summary>
        public int Height { get { return Get<int>(); } set { Set(value); } }
        #endregion

        /// <summary>
        /// Clone the instance.
        /// </summary>
        public override object Clone()
        {
            // ForcedQuality is set in the initializer and then copied again by UpdateObject; the
            // cloned ViewFrame comes from the base update, which clones it.
            var retVal = new GridLayoutItem(Id, Version, this.ServerId, this.ViewIsOwned) { ForcedQuality = this.ForcedQuality };
            retVal.UpdateObject(this);

            return retVal;
        }

        /// <summary>
        /// Updates this instance's state with the state information another instance.
        /// </summary>
        /// <param name="model">An object, containing new state information</param>
        /// <returns>
        /// True if this instance's properties changed.
        /// </returns>
        /// <exception cref="DatabaseObjectVersionInvalidException">If the version of this object and the changed one differs.</exception>
        /// <remarks>
        /// This method is intended to be used when the database object version is known to have increased, but
        /// the Id is unchanged. If the Ids differ, the update is invalid.
        /// </remarks>
        protected override bool UpdateObject(DatabaseModel model)
        {
            // The cast throws InvalidCastException if the model is not a GridLayoutItem.
            var newLayoutItem = (GridLayoutItem)model;
            var retVal = base.UpdateObject(newLayoutItem);

            // The geometry is copied even when the base update returned false after a version
            // error, so the cell position always follows the source model.
            this.Column = newLayoutItem.Column;
            this.Row = newLayoutItem.Row;
            this.Width = newLayoutItem.Width;
            this.Height = newLayoutItem.Height;

            return retVal;
        }
    }
}
