/*
 * Exposes the selected server as a settable id, with three selection-change events that all carry
 * the same event-args type.
 */
using System;

namespace Telvonex.ClientCommunication.Servers
{
    public interface IServerSelectionService
    {
        event EventHandler<SelectedServerChangedEventArgs> SelectedServerChanging;
        event EventHandler<SelectedServerChangedEventArgs> SelectedServerChanged;
        event EventHandler<SelectedServerChangedEventArgs> SystemSelectedServerChanged;

        ServerId SelectedServerId { get; set; }
    }
}
