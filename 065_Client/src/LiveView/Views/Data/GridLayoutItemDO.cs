#region Using Directives

using System.Diagnostics;
using System.Windows;
using Telvonex.ClientCommunication.Servers;

#endregion

namespace Client.LiveView.Views.Data
{
    /// <summary>
    /// Represents a view in a grid mode layout
    /// </summary>
    [DebuggerDisplay("[{Column}, {Row}, {Width}, {Height}]")]
    public class GridLayoutItemDO : LayoutItemDO
    {
        #region Fields

        /// <summary>
        /// DependencyProperty as the backing store for Column.
        /// </summary>
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.Register("Column", typeof(int), typeof(GridLayoutItemDO));

        /// <summary>
        /// DependencyProperty as the backing store for Row.
        /// </summary>
        public static readonly DependencyProperty RowProperty = DependencyProperty.Register("Row", typeof(int), typeof(GridLayoutItemDO));

        /// <summary>
        /// DependencyProperty as the backing store for Width.
        /// </summary>
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(int), typeof(GridLayoutItemDO));

        /// <summary>
        /// DependencyProperty as the backing store for Height.
        /// </summary>
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(int), typeof(GridLayoutItemDO));

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Database Id</param>
        /// <param name="version">Database version</param>
        /// <param name="serverId">Server</param>
        /// <param name="viewIsOwned">True if viewFrameDO is owned by this instance</param>
        public GridLayoutItemDO(int? id, int? version, ServerId serverId, bool viewIsOwned)
            : base(id, version, serverId, viewIsOwned)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewFrameDO">Associated ViewFrame</param>
        /// <param name="viewIsOwned">True if viewFrameDO is owned by this instance</param>
        /// <param name="column">Column</param>
        /// <param name="row">Row</param>
        /// <param name="width">Column width</param>
        /// <param name="height">Row height</param>
        /// <param name="layoutIndex">The layout index of this item</param>
        public GridLayoutItemDO(ViewFrameDO viewFrameDO, bool viewIsOwned, int column, int row, int width, int height, int layoutIndex)
            : base(viewFrameDO, viewIsOwned)
        {
            // LayoutIndex is set first, before the grid geometry.
            this.LayoutIndex = layoutIndex;
            this.Column = column;
            this.Row = row;
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Database Id</param>
        /// <param name="version">Database version</param>
        /// <param name="viewFrame">Associated ViewFrame</param>
        /// <param name="viewIsOwned">True if viewFrameDO is owned by this instance</param>
        /// <param name="column">Column</param>
        /// <param name="row">Row</param>
        /// <param name="width">Column width</param>
        /// <param name="height">Row height</param>
        /// <param name="layoutIndex">The layout index of this item</param>
        public GridLayoutItemDO(int? id, int? version, ViewFrameDO viewFrame, bool viewIsOwned, int column, int row, int width, int height, int layoutIndex)
            : base(viewFrame, viewIsOwned)
        {
            // Id and Version are set after the base constructor, which passes no ids and no
            // server.
            this.Id = id;
            this.Version = version;
            this.LayoutIndex = layoutIndex;
            this.Column = column;
            this.Row = row;
            this.Width = width;
            this.Height = height;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the column
        /// </summary>
        public int Column
        {
            get { return (int)GetValue(ColumnProperty); }
            set { SetValue(ColumnProperty, value); }
        }

        /// <summary>
        /// Gets or sets the row
        /// </summary>
        public int Row
        {
            get { return (int)GetValue(RowProperty); }
            set { SetValue(RowProperty, value); }
        }

        /// <summary>
        /// Gets or sets the width of the grid element
        /// </summary>
        public int Width
        {
            get { return (int)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the height of the grid element
        /// </summary>
        public int Height
        {
            get { return (int)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        #endregion

        #region Public Methods

        ///<inheritdoc />
        public override object Clone()
        {
            // The server is passed through this constructor because the UpdateObject chain does
            // not copy it.
            GridLayoutItemDO retval = new GridLayoutItemDO(this.Id, this.Version, this.ServerId, this.ViewIsOwned);
            
            // Uses the default overload, so the view frame is deep-cloned rather than shared.
            retval.UpdateObject(this);

            return retval;
        }
        #endregion

        #region Protected Methods

        ///<inheritdoc />
        protected override bool UpdateObject(Common.DbDo dependencyObject)
        {
            // Throws InvalidCastException unless the source is a GridLayoutItemDO.
            GridLayoutItemDO updateObject = (GridLayoutItemDO)dependencyObject;
            bool retVal = base.UpdateObject(updateObject);

            // Geometry is copied even when the base update failed on a version conflict and
            // returned false.
            this.Column = updateObject.Column;
            this.Row = updateObject.Row;
            this.Width = updateObject.Width;
            this.Height = updateObject.Height;

            return retVal;
        }

        #endregion Protected Methods
    }
}
