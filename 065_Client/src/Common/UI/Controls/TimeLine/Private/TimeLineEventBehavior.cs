/*
 * Redraws the timeline pages hosted in a virtualizing panel whenever any camera row's IsSelected
 * changes. It listens at two levels: the Cameras collection's CollectionChanged keeps per-row
 * PropertyChanged subscriptions in step with additions, removals and resets, and each row's
 * PropertyChanged triggers the redraw. The isAttached flag gates everything. Initialize hooks
 * whatever collection is set at attach time, CamerasChanged swaps hooks only while attached, and
 * Uninitialize removes them.
 */
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI.UIHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.Windows;
using Client.Common.UI.Controls.TimeLine.Private.Page;
using System.Windows.Controls;
using System.ComponentModel;

namespace Client.Common.UI.Controls.TimeLine.Private
{
    internal class TimeLineEventBehavior : BehaviorBase<VirtualizingUniformedPanel>
    {
        public static readonly DependencyProperty CamerasProperty = DependencyProperty.Register("Cameras", typeof(IConcurrentObservableCollection<CameraTimelineRowModel>), typeof(TimeLineEventBehavior), new FrameworkPropertyMetadata(CamerasChanged));

        /// <summary>
        /// True between Initialize and Uninitialize. Handlers return early when it is false, so
        /// events arriving after detaching do nothing.
        /// </summary>
        private bool isAttached;

        public IConcurrentObservableCollection<CameraTimelineRowModel> Cameras
        {
            get { return (IConcurrentObservableCollection<CameraTimelineRowModel>)GetValue(CamerasProperty); }
            set { SetValue(CamerasProperty, value); }
        }

        protected override void Initialize()
        {
            base.Initialize();
            isAttached = true;
            if (Cameras != null)
            {
                Cameras.CollectionChanged += OnCollectionChanged;
            }
            Subscribe(Cameras);
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            isAttached = false;
            if (Cameras != null)
            {
                Cameras.CollectionChanged -= OnCollectionChanged;
            }
            Unsubscribe(Cameras);
        }

        private void Unsubscribe(IEnumerable<CameraTimelineRowModel> cameras)
        {
            if (cameras == null)
            { return; }
            foreach (var cameraTimelineRowModel in cameras)
            {
                cameraTimelineRowModel.PropertyChanged -= OnPropertyChanged;
            }
        }

        private void Subscribe(IEnumerable<CameraTimelineRowModel> cameras)
        {
            if (cameras == null)
            { return; }
            foreach (var cameraTimelineRowModel in cameras)
            {
                cameraTimelineRowModel.PropertyChanged += OnPropertyChanged;
            }
        }

        private void InvalidateVisualChildren()
        {
            // Dispatcher.Invoke runs the loop synchronously on the behavior's dispatcher thread,
            // so the caller waits until every page has been invalidated.
            this.Dispatcher.Invoke(() =>
            {
                foreach (var v in AssociatedObject.Children)
                {
                    var parent = v as ListBoxItem;
                    // A page view that is missing, or whose DataContext is not a
                    // TimelinePageViewModel, is skipped by the null-conditional steps that follow.
                    var child = parent.FindChild<TimelinePageView>("PageView");
                    var state = (child?.DataContext as TimelinePageViewModel)?.State;
                    // The page's frame timer is notified before the view itself is invalidated.
                    state?.FrameTimer.NotifyInvalidated();
                    child?.InvalidateVisual();
                }

            });
        }

        private static void CamerasChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var behavior = o as TimeLineEventBehavior;
            // Before Initialize the new value is only stored; Initialize subscribes to whatever
            // Cameras holds at that point.
            if (behavior == null || behavior.isAttached == false)
            { return; }
            var oldCollection = e.OldValue as IConcurrentObservableCollection<CameraTimelineRowModel>;
            // Drop both the collection hook and every per-row hook on the old collection, so its
            // rows no longer trigger redraws.
            if (oldCollection != null)
            {
                oldCollection.CollectionChanged -= behavior.OnCollectionChanged;
                behavior.Unsubscribe(oldCollection);
            }
            var newCollection = e.NewValue as IConcurrentObservableCollection<CameraTimelineRowModel>;
            if (newCollection != null)
            {
                newCollection.CollectionChanged += behavior.OnCollectionChanged;
                behavior.Subscribe(newCollection);
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!isAttached)
            { return; }
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // ToList takes a snapshot of the changed items before subscribing.
                    Subscribe(e.NewItems?.Cast<CameraTimelineRowModel>().ToList());
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    Unsubscribe(e.OldItems?.Cast<CameraTimelineRowModel>().ToList());
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                // Reset usually carries no OldItems, so the whole current collection is
                // unsubscribed and then resubscribed. Removing first keeps a row that stayed in
                // the collection from being hooked twice, since removing a handler that is not
                // attached does nothing.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    Unsubscribe(e.OldItems?.Cast<CameraTimelineRowModel>().ToList());
                    Unsubscribe(Cameras);
                    Subscribe(Cameras);
                    break;
                // Moving a row changes no subscriptions.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    break;
                default:
                    // Any action outside the five known ones throws.
                    throw new ArgumentOutOfRangeException(nameof(e.Action));
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!isAttached)
            { return; }
            // Only IsSelected changes cause a redraw; other row properties are ignored.
            if (e.PropertyName == nameof(CameraTimelineRowModel.IsSelected))
            {
                InvalidateVisualChildren();
            }
        }

    }
}
