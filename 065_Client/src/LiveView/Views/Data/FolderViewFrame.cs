namespace Client.LiveView.Views.Data
{
    using System;
    using System.Linq;

    using Telvonex.ClientCommunication.Servers;


    /// <summary>
    /// Base class for container view frames whose layout items can be searched recursively.
    /// </summary>
    public abstract class FolderViewFrame : ContainerViewFrame
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FolderViewFrame" /> class.
        /// </summary>
        /// <remarks>
        /// Adding an explicit default constructor since WPF throws <see cref="ArgumentException" />.
        /// </remarks>
        protected FolderViewFrame()
        { 
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderViewFrame"/> class.
        /// </summary>
        /// <param name="id">The favorite id.</param>
        /// <param name="version">The version id.</param>
        /// <param name="serverId">The server ID.</param>
        protected FolderViewFrame(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
        }
        
        /// <summary>
        /// Finds the layout item by Id.
        /// </summary>
        /// <param name="id">The Id.</param>
        /// <returns>The LayoutItem for the specified Id. Returns null if not found.</returns>
        internal LayoutItem FindLayoutItemById(int id)
        {
            // Each top-level item starts its own search with a null parsed list, so the cycle
            // guard only spans one child's subtree, and the first match in LayoutItems order wins.
            return LayoutItems
                .Select(child => child.FindById(id, null))
                .FirstOrDefault(retval => retval != null);
        }

        /// <summary>
        /// Finds the layout item by index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The LayoutItem for the specified index. Returns null if not found.</returns>
        internal LayoutItem FindLayoutItemByIndex(int index)
        {
            // Searches by ViewFrame.ViewIndex, not by LayoutIndex, so the index refers to the view
            // and not to the cell position.
            foreach (var layoutItem in this.LayoutItems)
            {
                var retval = layoutItem.FindByIndex(index, null);

                if (retval != null)
                {
                    return retval;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the layout item by ViewFrame Id.
        /// </summary>
        /// <param name="viewFrameId">The ViewFrame Id.</param>
        /// <returns>The LayoutItem for the specified ViewFrame Id. Returns null if not found.</returns>
        internal LayoutItem FindLayoutItemByViewFrameId(int viewFrameId)
        {
            return this.LayoutItems
                .Select(child => child.FindByViewFrameId(viewFrameId, null))
                .FirstOrDefault(retval => retval != null);
        }

        /// <summary>
        /// Determines whether this ViewFrame container contains the specified searched item.
        /// </summary>
        /// <param name="searchedItem">The searched item.</param>
        /// <returns>
        /// <c>true</c> if the searched item is in this container; otherwise, <c>false</c>.
        /// </returns>
        internal bool Contains(ViewFrame searchedItem)
        {
            // Recurses only into FolderViewFrame children; a cell holding another kind of
            // container is compared by Equals but never searched inside.
            foreach (var child in this.LayoutItems)
            {
                var viewFrame = child.ViewFrame;

                // An item whose ViewFrame is null throws here, because Equals is called on the
                // child's frame.
                if (viewFrame.Equals(searchedItem))
                {
                    return true;
                }

                // There is no visited list here, so a folder that contains itself, directly or
                // indirectly, recurses without end.
                if (viewFrame is FolderViewFrame folder && folder.Contains(searchedItem))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
