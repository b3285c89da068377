/*
 * Base for rows in the view-privilege tree. It holds the observable Children collection and
 * defaults, a non-header with an empty name and plain auto-properties for the access flags, which
 * subclasses override with their own storage.
 */
using System.Collections.ObjectModel;
using Telvonex.UI.Mvvm;
using Client.Common.UI;

namespace Client.Configuration.Server.UserPermission.Private.Edit
{
    public abstract class ViewPrivilegeViewModelBase : SelectableItemViewModelBase
    {
        public ObservableCollection<IFilterableTreeViewItem> Children
        {
            get => Get<ObservableCollection<IFilterableTreeViewItem>>();
            set => Set(value);
        }

        public virtual bool IsHeader => false;

        public virtual string Name => string.Empty;

        public virtual bool HasWatchAccess { get; set; }

        public virtual bool HasEditAccess { get; set; }

        public virtual bool ShowEdit { get; set; }

        public virtual bool IsExpanded { get; set; }
    }
}
