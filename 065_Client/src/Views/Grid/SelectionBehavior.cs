/*
 * Attached to a ListBox, this behavior turns left mouse presses, touches and left clicks inside
 * web content into item selection and keyboard focus. Each input is traced from its original
 * source to the ListBoxItem that holds it. With Ctrl, selection toggles, except that grids and
 * sequences showing a grid page stay selected. A plain press selects exclusively by clearing
 * IsSelected on every other view model.
 */
using System;
using Client.Common.UI.Controls.Web;
using Client.Views.Sequence;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Views.Grid
{
    internal class SelectionBehavior : BehaviorBase<ListBox>
    {
        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            AssociatedObject.TouchDown += OnTouchDown;
            // Web content clicks arrive as a routed event, so they are attached with AddHandler,
            // not a CLR event.
            AssociatedObject.AddHandler(WebContentInput.ClickEvent, new EventHandler<WebContentClickRoutedEventArgs>(OnWebContentClick));
        }
        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            AssociatedObject.TouchDown -= OnTouchDown;
            // A new delegate removes the handler because delegates compare equal by target and
            // method.
            AssociatedObject.RemoveHandler(WebContentInput.ClickEvent, new EventHandler<WebContentClickRoutedEventArgs>(OnWebContentClick));
        }

        private void OnWebContentClick(object sender, WebContentClickRoutedEventArgs e)
        {
            if (e.Button != MouseButton.Left)
            {
                return;
            }

            // moveFocus is false, so a web click selects the item without taking keyboard focus.
            SelectAndFocus(e.OriginalSource as DependencyObject, false);
        }

        private void OnTouchDown(object sender, TouchEventArgs e)
        {
            SelectAndFocus(e.OriginalSource as DependencyObject);
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SelectAndFocus(e.OriginalSource as DependencyObject);
        }

        private void SelectAndFocus(DependencyObject original, bool moveFocus = true)
        {
            if (original == null)
            {
                return;
            }

            // ContainerFromElement maps the inner element to its item container; presses outside
            // any item are ignored.
            var listBoxItem = ItemsControl.ContainerFromElement(AssociatedObject, original) as ListBoxItem;
            if (listBoxItem == null)
            {
                return;
            }

            // Exact equality means Ctrl combined with Shift or Alt falls through to exclusive
            // selection.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                // An item in edit mode always toggles. A grid, or a sequence whose current page is
                // a grid, is only ever selected here, never toggled off. Any other content
                // toggles.
                if (listBoxItem.Content is ViewBase viewModel && viewModel.IsEditMode)
                {
                    listBoxItem.IsSelected = !listBoxItem.IsSelected;
                }
                else if (!(listBoxItem.Content is GridViewModel))
                {
                    var sequenceViewModel = listBoxItem.Content as SequenceViewModel;
                    if (sequenceViewModel == null || !(sequenceViewModel.CurrentPage is GridViewModel))
                    {
                        listBoxItem.IsSelected = !listBoxItem.IsSelected;
                    }
                    else
                    {
                        listBoxItem.IsSelected = true;
                    }
                }
                else
                {
                    listBoxItem.IsSelected = true;
                }
            }
            else
            {
                // Every item must be a ViewBase, or Cast throws. Others are deselected through
                // their view models, with the pressed item's DataContext skipped, and then the
                // container is selected.
                var viewModels = AssociatedObject.Items.Cast<ViewBase>().ToList();
                foreach (var viewModel in viewModels)
                {
                    if (viewModel != listBoxItem.DataContext)
                    {
                        viewModel.IsSelected = false;
                    }
                }
                listBoxItem.IsSelected = true;
            }

            // Focus moves only when it is not already inside the item, so a focused child control
            // keeps focus.
            if (!listBoxItem.IsKeyboardFocusWithin && moveFocus)
            {
                listBoxItem.Focus();
            }
        }
    }
}
