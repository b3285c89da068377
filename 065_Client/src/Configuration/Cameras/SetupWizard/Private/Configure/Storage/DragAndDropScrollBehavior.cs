/*
 * Auto-scrolls a ScrollViewer horizontally during a drag, one line toward whichever edge the
 * pointer is within Tolerance of, and refuses the drop when the drag's original source has no
 * StorageView ancestor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Storage
{
    internal class DragAndDropScrollBehavior : BehaviorBase<ScrollViewer>
    {
        private const double Tolerance = 60;

        protected override void Initialize()
        {
            base.Initialize();
            base.AssociatedObject.PreviewDragOver += this.OnPreviewDragOver;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            base.AssociatedObject.PreviewDragOver -= this.OnPreviewDragOver;
        }

        private void OnPreviewDragOver(object sender, DragEventArgs e)
        {
            double dragSwipePosition = e.GetPosition(this.AssociatedObject).X;
            var storageView = FindAncestor<StorageView>((Visual) e.OriginalSource);

            // The event is handled with no effect but the method does not return, so edge
            // scrolling below still happens outside a StorageView.
            if (storageView == null)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }


            // With an ActualWidth of 500, X below 60 scrolls left, X above 440 scrolls right, and
            // anything in between does nothing.
            if (dragSwipePosition < Tolerance)
            {
                this.AssociatedObject.LineLeft();
            }
            else if (dragSwipePosition > this.AssociatedObject.ActualWidth - Tolerance)
            {
                this.AssociatedObject.LineRight();
            }
        }

        private static T FindAncestor<T>(DependencyObject current)
            where T : DependencyObject
        {
            // The search starts at the parent, so the starting element itself is never matched; it
            // returns null at the tree root.
            current = VisualTreeHelper.GetParent(current);

            while (current != null)
            {
                if (current is T)
                {
                    return (T)current;
                }

                current = VisualTreeHelper.GetParent(current);
            }

            return null;
        }
    }
}
