namespace Client.LiveView.Views.Data
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using Telvonex.ClientCommunication.Servers;

    /// <summary>
    /// Data object that holds information about the root node, which is an upstream transparent FolderViewFrame.
    /// </summary>
    public class RootViewFrame : FolderViewFrame
    {
        /// <summary>
        /// Initializes a new instance of the RootViewFrame class.
        /// </summary>
        public RootViewFrame()
        {
            // The handler is attached in the constructor so that every item added later gets this
            // root as its parent.
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the RootViewFrame class.
        /// </summary>
        /// <param name="id">The provided id.</param>
        /// <param name="version">Version number.</param>
        /// <param name="serverId">The current server id.</param>
        public RootViewFrame(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {
            Init();
        }

        /// <summary>
        /// Gets all ViewGroupItems for all sub views
        /// </summary>
        /// <returns>
        /// The list of all ViewGroupItems
        /// </returns>
        public IList<ViewGroupItem> GetAllViewGroupItems()
        {
            IList<ViewGroupItem> viewItems = new List<ViewGroupItem>();
            AddViews(LayoutItems, viewItems);
            return viewItems;
        }

        /// <summary>
        /// Find a view based on the provided id.
        /// </summary>
        /// <param name="id">The view frame id.</param>
        /// <returns>The <see cref="ViewFrame"/> that matches the Id or null if no match was found.</returns>
        public ViewFrame FindView(int id)
        {
            // A slot whose ViewFrame is null throws here; only direct children are searched.
            return LayoutItems.FirstOrDefault(v => v.ViewFrame.Id == id)?.ViewFrame;
        }

        /// <summary>
        /// Throws an InvalidOperationException since a RootViewFrame cannot be cloned.
        /// </summary>
        /// <returns>Does not return anything since it throws an exception.</returns>
        public override object Clone()
        {
            // The root has no copy semantics; callers must not clone it.
            throw new InvalidOperationException("Cannot clone Root view");
        }

        private void Init()
        {
            LayoutItems.CollectionChanged += LayoutItems_CollectionChanged;
        }

        private static void AddViews(LayoutItemsCollection layoutItems, IList<ViewGroupItem> viewItems)
        {
            foreach (LayoutItem layoutItem in layoutItems)
            {
                // Every item needs both an Id and a ViewFrame; either being null throws.
                viewItems.Add(new ViewGroupItem { Id = layoutItem.Id.Value, Name = layoutItem.ViewFrame.Name });
            }
        }

        private void LayoutItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add sets the parent; Reset, Replace and Remove leave the existing parents as
            // they are.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // The cast assumes the root holds only ViewGroupLayoutItem; any other type throws
                // InvalidCastException.
                foreach (ViewGroupLayoutItem newLayoutItem in e.NewItems)
                {
                    newLayoutItem.Parent = this;
                }
            }
        }
    }
}
