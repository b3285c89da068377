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
        /// The child after the given one, wrapping round to the first (the sequence's next page); null when the child is not one of them.
        /// </summary>
        public ViewBase NextChild(ViewBase child)
        {
            var index = Children.IndexOf(child);
            if (index == -1)
            {
                return null;
            }

            return Children[(index + 1) % Children.Count];
        }

        /// <summary>
        /// The child before the given one, wrapping round to the last (the sequence's previous page); null when the child is not one of them.
        /// </summary>
        public ViewBase PreviousChild(ViewBase child)
        {
            var index = Children.IndexOf(child);
            if (index == -1)
            {
                return null;
            }

            return Children[index == 0 ? Children.Count - 1 : index - 1];
        }

        /// <summary>
        /// Called once the children are in place.
        /// </summary>
        public virtual void Initialize()
        {
        }
    }
}
