/*
 * Declares a window that raises an event asking for its size and position to be updated.
 */
using System;

namespace Telvonex.MediaEngine.UI
{
    public interface IMediaEngineWindow
    {
        event EventHandler RequestSizePositionUpdate;
    }
}
