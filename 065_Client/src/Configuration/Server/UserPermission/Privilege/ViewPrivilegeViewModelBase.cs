/*
 * Common bindable shape for rows in the view privilege tree. Its defaults describe a plain,
 * non-header row with an empty name, and subclasses override what their data backs. Only Children
 * raises change notifications through Get and Set.
 */
using System.Collections.ObjectModel;
using Telvonex.UI.Mvvm;
using Client.Common.UI;

namespace Client.Configuration.Server.UserPermission.Privilege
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
