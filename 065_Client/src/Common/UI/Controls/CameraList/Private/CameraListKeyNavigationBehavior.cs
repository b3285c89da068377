/*
 * Drives a list box's selection from arrow keys pressed on a separate element, so focus can stay
 * there while Up and Down cycle through the items. Initialize hooks that element's preview key
 * event and Uninitialize unhooks it. The handler moves the items' current position, wrapping at
 * both ends, then copies it into the selection and scrolls it into view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Controls.CameraList.Private
{
    public class CameraListKeyNavigationBehavior : BehaviorBase<ListBox>
    {
        /// <summary>
        /// This property has no change callback, so an element assigned after Initialize is never
        /// hooked.
        /// </summary>
        public static readonly DependencyProperty FocusedElementProperty = DependencyProperty.Register("FocusedElement", typeof(UIElement), typeof(CameraListKeyNavigationBehavior), new PropertyMetadata(null));

        public UIElement FocusedElement
        {
            get { return (UIElement)GetValue(FocusedElementProperty); }
            set { SetValue(FocusedElementProperty, value); }
        }

        protected override void Initialize()
        {
            base.Initialize();

            if (FocusedElement != null)
            {
                FocusedElement.PreviewKeyDown += HandleFocusedElementPreviewKeyDown;
            }
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            if (FocusedElement != null)
            {
                FocusedElement.PreviewKeyDown -= HandleFocusedElementPreviewKeyDown;
                // Once cleared, a later Initialize hooks nothing unless the element is set again.
                ClearValue(FocusedElementProperty);
            }
        }

        private void HandleFocusedElementPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var collection = AssociatedObject.Items;

            if (e.Key == Key.Up)
            {
                if (collection.CurrentItem == null)
                {
                    // With no current item, Up starts at the end; in a three-item list it selects
                    // the third.
                    collection.MoveCurrentToLast();
                }
                else
                {
                    collection.MoveCurrentToPrevious();
                    // Stepping back from the first item leaves the position before the start, so
                    // it wraps to the last item.
                    if (collection.IsCurrentBeforeFirst)
                    {
                        collection.MoveCurrentToLast();
                    }
                }
            }
            else if (e.Key == Key.Down)
            {
                if (collection.CurrentItem == null)
                {
                    collection.MoveCurrentToFirst();
                }
                else
                {
                    collection.MoveCurrentToNext();
                    // Stepping past the last item wraps to the first.
                    if (collection.IsCurrentAfterLast)
                    {
                        collection.MoveCurrentToFirst();
                    }
                }
            }

            // This runs for every key, so other keys simply reselect the current item. The event
            // is never marked handled.
            AssociatedObject.SelectedItem = collection.CurrentItem;
            AssociatedObject.ScrollIntoView(AssociatedObject.SelectedItem);
        }
    }
}
