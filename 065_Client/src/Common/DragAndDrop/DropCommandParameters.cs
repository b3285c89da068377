using System.Windows;

namespace Client.Common.DragAndDrop
{
    /// <summary>
    /// What a drop command gets: the dragged item, where it was dropped and whether Ctrl was held.
    /// The command sets IsHandled when it has taken the drop.
    /// </summary>
    public class DropCommandParameters
    {
        public DropCommandParameters(object dropSource, Point canvasPosition, bool isCtrlKeyPressed)
        {
            DropSource = dropSource;
            CanvasPosition = canvasPosition;
            IsCtrlKeyPressed = isCtrlKeyPressed;
        }

        public object DropSource { get; }

        public Point CanvasPosition { get; }

        public bool IsCtrlKeyPressed { get; }

        public bool IsHandled { get; set; }
    }
}
