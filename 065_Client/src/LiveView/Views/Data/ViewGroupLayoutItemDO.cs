using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Common;

namespace Client.LiveView.Views.Data
{
    /// <summary>
    /// Represents a dependency object for ViewGroup layout items.
    /// </summary>
    public class ViewGroupLayoutItemDO : LayoutItemDO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewGroupLayoutItemDO"/> class.
        /// </summary>
        /// <param name="id">Database ID of the object.</param>
        /// /// <param name="version">Version of the database object.</param>
        /// <param name="serverId">Server ID of where the object is stored.</param>
        /// <param name="viewIsOwned">Determines if admin owns the view or not.</param>
        public ViewGroupLayoutItemDO(int? id, int? version, ServerId serverId, bool viewIsOwned)
            : base(id, version, serverId, viewIsOwned)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewGroupLayoutItemDO"/> class.
        /// </summary>
        /// <param name="viewFrameDO">The dependency object this is a layout item for.</param>
        /// <param name="viewIsOwned">Determines is the user is owner or admin.</param>
        /// <param name="viewIndex">Index of view in viewframe.</param>
        public ViewGroupLayoutItemDO(ViewFrameDO viewFrameDO, bool viewIsOwned, int viewIndex)
            : base(viewFrameDO.ServerId, viewFrameDO, viewIsOwned)
        {
            // Position of the view within the frame.
            LayoutIndex = viewIndex;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewGroupLayoutItemDO"/> class.
        /// </summary>
        /// <param name="id">Database ID of the object.</param>
        /// /// <param name="version">Version of the database object.</param>
        /// <param name="serverId">Server ID of where the object is stored.</param>
        /// <param name="viewIsOwned">Determines if admin owns the view or not.</param>
        /// <param name="viewFrameDO">The dependency object this is a layout item for.</param>
        /// <param name="viewIndex">Index of view in viewframe.</param>
        private ViewGroupLayoutItemDO(int? id, int? version, ServerId serverId, bool viewIsOwned, ViewFrameDO viewFrameDO, int viewIndex)
            : base(id, version, serverId, viewIsOwned)
        {
            // Clone passes the frame and index here, so the copy has them before UpdateObject
            // runs, whatever that update copies.
            ViewFrameDO = viewFrameDO;
            LayoutIndex = viewIndex;
        }

        /// <summary>
        /// Gets the parent having the folder frame to allow switching layout for nested builtin layouts.
        /// </summary>
        public FolderViewFrameDO FolderViewFrame
        {
            get
            {
                // The item's own frame wins when it is a folder. Otherwise the parent is used if
                // it is a folder. The result is null when neither is a folder.
                FolderViewFrameDO frame = ViewFrameDO as FolderViewFrameDO;
                FolderViewFrameDO parent = Parent as FolderViewFrameDO;
                
                if (frame is not null)
                {
                    return frame;
                }

                return parent;
            }
        }

        /// <summary>
        /// Creates an exact copy of this instance.
        /// </summary>
        /// <returns>An exact copy of this instance.</returns>
        public override object Clone()
        {
            // The copy refers to the same ViewFrameDO instance as this item; the frame itself is
            // not cloned.
            ViewGroupLayoutItemDO layoutItem = new(Id, Version, ServerId, ViewIsOwned, ViewFrameDO, LayoutIndex);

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
            ViewGroupLayoutItemDO viewGroupLayoutItem = (ViewGroupLayoutItemDO)dependencyObject;

            // This type has no data of its own. The base update decides what is copied and the
            // modified flag.
            return base.UpdateObject(viewGroupLayoutItem);
        }
    }
}
