namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// A view model of an item that can be selected in a list or tree.
    /// </summary>
    public abstract class SelectableItemViewModelBase : ViewModelBase, ISelectable
    {
        public bool IsSelected
        {
            get => Get<bool>();
            set => Set(value);
        }
    }
}
