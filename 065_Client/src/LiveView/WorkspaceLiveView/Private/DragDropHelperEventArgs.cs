namespace Client.LiveView.WorkspaceLiveView.Private
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// A drag of a tree view item: the dragged item, the item under the mouse (null when the drag begins) and the
    /// effects a handler allows.
    /// </summary>
    public class DragDropHelperEventArgs : EventArgs
    {
        public DragDropHelperEventArgs(TreeViewItem source, TreeViewItem destination, DragDropEffects effects)
        {
            this.Source = source;
            this.Destination = destination;
            this.Effects = effects;
        }

        public TreeViewItem Source { get; }

        public TreeViewItem Destination { get; }

        public DragDropEffects Effects { get; set; }
    }
}
