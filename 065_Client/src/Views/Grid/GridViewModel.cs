/*
 * View model for a grid container. It exposes the grid frame from its layout item and a collection
 * of selected children that is emptied when the grid is deselected. It also exposes flags for a
 * single-cell layout and for editing as the root view. While loaded, it listens to the frame's
 * layout items so that IsOneGridOnly is re-announced when cells are added or removed.
 */
using System.ComponentModel;
using Client.Views.Data;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using System.Collections.Specialized;

namespace Client.Views.Grid
{
    public class GridViewModel : ContainerViewBase
    {
        public GridViewModel(LayoutItem layoutItem, ViewBase parent, System.Guid tabId) : base(layoutItem, parent, tabId)
        {
            SelectedChildren = new ConcurrentObservableCollection<object>();
        }

        /// <summary>
        /// Null when there is no layout item or its frame is not a grid frame.
        /// </summary>
        public GridViewFrame ViewFrame => LayoutItem?.ViewFrame as GridViewFrame;

        public IConcurrentObservableCollection<object> SelectedChildren
        {
            get => Get<IConcurrentObservableCollection<object>>();
            set => Set(value);
        }

        /// <summary>
        /// True only for a 1×1 grid; false without a frame.
        /// </summary>
        public bool IsOneGridOnly => ViewFrame?.ColumnCount == 1 && ViewFrame?.RowCount == 1;

        /// <summary>
        /// Only a root view with no parent counts, so a nested grid in edit mode reports false.
        /// </summary>
        public bool IsEditingThisView => IsEditMode && (Parent == null);

        public override bool IsEditMode
        {
            get => base.IsEditMode;
            set
            {
                base.IsEditMode = value;
                // IsEditingThisView is computed, so its change is raised by hand here.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsEditingThisView)));
            }
        }

        public override bool IsSelected
        {
            get => Get<bool>();
            set
            {
                Set(value);

                if (!value)
                {
                    // Deselecting the grid drops every child selection.
                    SelectedChildren.Clear();
                }
            }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            if (ViewFrame != null)
            {
                // Subscribed here and removed in OnUnloaded, which keeps the handler bound to the
                // loaded lifetime.
                ViewFrame.LayoutItems.CollectionChanged += OnCollectionChanged;
            }
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            if (ViewFrame != null)
            {
                ViewFrame.LayoutItems.CollectionChanged -= OnCollectionChanged;
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsOneGridOnly)));
        }
    }
}
