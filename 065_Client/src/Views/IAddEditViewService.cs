/*
 * Pairs checks with actions for views: CanAddView, CanEditView and CanRemoveView match
 * OpenAddView, EditViewAsync and RemoveViewAsync. Adding is generic over the ViewFrame type and
 * targets a parent folder. Each action takes an owner view model.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Client.Views.Data;

namespace Client.Views
{
    public interface IAddEditViewService
    {
        bool CanAddView<T>(FolderViewFrame parent) where T : ViewFrame;

        bool CanEditView(LayoutItem item);

        bool CanRemoveView(IEnumerable<LayoutItem> items);

        void OpenAddView<T>(IViewModelBase owner, FolderViewFrame parent) where T : ViewFrame;

        Task EditViewAsync(IViewModelBase owner, LayoutItem item);

        Task RemoveViewAsync(IViewModelBase owner, IReadOnlyList<LayoutItem> items);
    }
}
