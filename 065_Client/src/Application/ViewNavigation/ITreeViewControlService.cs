/*
 * Two request methods, each matched by name to an event, for selecting the view tab or all items.
 */
using System;

namespace Client.Application.ViewNavigation
{
    public interface ITreeViewControlService
    {
        event EventHandler<EventArgs> ViewTabRequested;

        event EventHandler<EventArgs> SelectAllItemsRequested;

        void SelectViewTab();

        void SelectAllItems();
    }
}
