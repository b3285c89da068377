namespace Client.Views
{
    using System;

    using Telvonex.UI.Mvvm.ConcurrentCollection;

    /// <summary>
    /// A view that holds other views (grid, sequence, map); its children are filled in by the view
    /// model service from the container's layout items.
    /// </summary>
    public abstract class ContainerViewBase : ViewBase
    {
        protected ContainerViewBase(Data.LayoutItem layoutItem, ViewBase parent, Guid tabId)
            : base(layoutItem, parent, tabId)
        {
            Children = new ConcurrentObservableCollection<ViewBase>();
        }

        public IConcurrentObservableCollection<ViewBase> Children { get; }

        /// <summary>
        /// Called once the children are in place.
        /// </summary>
        public virtual void Initilize()
        {
        }
    }
}
