/*
 * Attached to a ScrollViewer that shows incoming calls, it asks each call's video view model to
 * recompute its on-screen position and size when the viewer scrolls, is resized, or the list of
 * calls changes. The call-list subscription needs the DataContext to be an
 * IncomingCallsWindowViewModel and follows the viewer's Loaded and Unloaded events; Initialize and
 * Uninitialize hook and unhook the viewer's own events.
 */
using Telvonex.UI.Mvvm;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Client.Views.Cameras.DoorStation.Private.Behaviors
{
    internal class PositionBehavior : BehaviorBase<ScrollViewer>
    {
        protected override void Initialize()
        {
            base.Initialize();

            AssociatedObject.SizeChanged += OnSizeChanged;
            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.Unloaded += OnUnloaded;
            AssociatedObject.ScrollChanged += OnScrollChanged;

            // Loaded has already been raised for a viewer that is already loaded, so the
            // collection subscription is made here directly.
            if (AssociatedObject.IsLoaded)
            {
                OnLoaded(this, new RoutedEventArgs());
            }
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.SizeChanged -= OnSizeChanged;
            AssociatedObject.Loaded -= OnLoaded;
            AssociatedObject.Unloaded -= OnUnloaded;
            AssociatedObject.ScrollChanged -= OnScrollChanged;

            // Also drops the collection subscription; removing a handler that was never added has
            // no effect.
            OnUnloaded(this, new RoutedEventArgs());
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Any other DataContext type leaves the behavior reacting only to scroll and size
            // changes, and those refreshes then do nothing.
            if (AssociatedObject.DataContext is IncomingCallsWindowViewModel viewModel)
            {
                viewModel.IncomingCalls.CollectionChanged += OnCollectionChanged;
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (AssociatedObject.DataContext is IncomingCallsWindowViewModel viewModel)
            {
                viewModel.IncomingCalls.CollectionChanged -= OnCollectionChanged;
            }
        }

        private void RefreshPositionAndSize()
        {
            if (!(AssociatedObject.DataContext is IncomingCallsWindowViewModel viewModel))
            {
                return;
            }

            foreach (var vm in viewModel.IncomingCalls)
            {
                // Calls without a video view model are skipped.
                vm.SmoothVideoViewModel?.RefreshPositionAndSize(DispatcherPriority.Render);
            }
        }

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            RefreshPositionAndSize();
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            RefreshPositionAndSize();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RefreshPositionAndSize();
        }
    }
}
