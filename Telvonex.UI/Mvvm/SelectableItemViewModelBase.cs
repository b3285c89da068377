namespace Telvonex.UI.Mvvm
{
    using System;

    /// <summary>
    /// A view model of an item that can be selected in a list or tree; IsSelectedChanged tells when the selection
    /// state changes.
    /// </summary>
    public abstract class SelectableItemViewModelBase : ViewModelBase, ISelectable
    {
        public event EventHandler<SelectedStateChangedEventArgs> IsSelectedChanged;

        public bool IsSelected
        {
            get => Get<bool>();
            set
            {
                if (Set(value))
                {
                    IsSelectedChanged?.Invoke(this, new SelectedStateChangedEventArgs(value));
                }
            }
        }
    }
}
