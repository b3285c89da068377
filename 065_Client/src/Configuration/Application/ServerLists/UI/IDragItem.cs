/*
 * Drag-and-drop contract: check a drop target, perform the drop, and report the allowed drag
 * effects and the adorner visibility.
 */
using System.Windows;

namespace Client.Configuration.Application.ServerLists.UI
{
    public interface IDragItem
    {
        bool IsInsertionAdornerVisible { get; }

        bool CanDropTo(object targetContainer, object targetItem);
        void DropTo(object targetContainer, object targetItem);

        DragDropEffects AllowedDragDropEffects { get; }
    }
}
