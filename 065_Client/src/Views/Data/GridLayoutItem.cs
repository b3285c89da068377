/*
 * Places a child view frame on a grid as a rectangle of cells given by Column, Row, Width and
 * Height, plus an optional preset. Cloning creates an item with the same Id, Version and ServerId
 * and then copies the geometry and preset. A server update overwrites all of them from the
 * incoming item.
 */
namespace Client.Views.Data
{
    using System.Diagnostics;
    using Client.Common;

    [DebuggerDisplay("[{Column}, {Row}, {Width}, {Height}]")]
    public class GridLayoutItem : LayoutItem
    {
        public GridLayoutItem(int? id, int? version, Telvonex.ClientCommunication.Servers.ServerId serverId)
            : base(id, version, serverId)
        {
        }

        /// <summary>
        /// For new items: this constructor sets no Id or Version itself, only the view frame,
        /// geometry and layout index.
        /// </summary>
        public GridLayoutItem(ViewFrame viewFrame, int column, int row, int width, int height, int layoutIndex)
            : base(viewFrame)
        {
            LayoutIndex = layoutIndex;
            Column = column;
            Row = row;
            Width = width;
            Height = height;
        }

        public GridLayoutItem(int? id, int? version, ViewFrame viewFrame, int column, int row, int width, int height, int layoutIndex)
        : base (viewFrame)
        {
            Id = id;
            Version = version;
            LayoutIndex = layoutIndex;
            Column = column;
            Row = row;
            Width = width;
            Height = height;
        }

        public int Column
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public int Row
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public int Width
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public int Height
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Null when no preset is set.
        /// </summary>
        public string PresetName => Preset?.Name;

        public override LayoutItem CreateInstanceForClone()
        {
            return new GridLayoutItem(Id, Version, ServerId);
        }

        public override void DeepCopy(LayoutItem clone)
        {
            GridLayoutItem gridClone = (GridLayoutItem)clone;
            gridClone.Column = Column;
            gridClone.Row = Row;
            gridClone.Width = Width;
            gridClone.Height = Height;
            gridClone.Preset = Preset;
        }

        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            GridLayoutItem updatedModel = (GridLayoutItem)model;
            // The method returns the base update's result; the geometry and preset assignments
            // below do not change it.
            var result = base.UpdateObject(updatedModel, parameter);
            Column = updatedModel.Column;
            Row = updatedModel.Row;
            Width = updatedModel.Width;
            Height = updatedModel.Height;
            Preset = updatedModel.Preset;

            return result;
        }
    }
}
