/*
 * Keeps a snapshot Image lined up with the live video it stands in for. SnapshotBehavior watches
 * the image's Source and its own FillMode, area size and SnapshotManipulationData, and on any
 * change re-runs one update. That update sizes the image through SnapshotHelper, applies a render
 * transform that repeats the stream's digital zoom and pan, and then publishes the image's
 * laid-out size as SnapshotSize. SnapshotManipulationData is the immutable carrier for that zoom
 * and pan state; the behavior reads only its ZoomLevel and CenterOffset.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.UI;
using Telvonex.UI.Mvvm;

namespace Client.Views.Cameras.Private.Snapshot
{
    internal class SnapshotManipulationData
    {
        public SnapshotManipulationData(Rect destinationRectangle, Size surfaceSize, double zoomLevel, Point centerOffset)
        {
            DestinationRectangle = destinationRectangle;
            SurfaceSize = surfaceSize;
            ZoomLevel = zoomLevel;
            CenterOffset = centerOffset;
        }

        public Rect DestinationRectangle { get; }

        public Size SurfaceSize { get; }

        public double ZoomLevel { get; }

        public Point CenterOffset { get; }
    }

    internal class SnapshotBehavior : BehaviorBase<Image>
    {
        private static readonly DependencyProperty FillModeProperty = DependencyProperty.Register("FillMode", typeof(FillMode), typeof(SnapshotBehavior), new PropertyMetadata(default(FillMode), OnFillModeChanged));
        private static readonly DependencyProperty AreaHeightProperty = DependencyProperty.Register("AreaHeight", typeof(int), typeof(SnapshotBehavior), new PropertyMetadata(0, OnAreaSizeChanged));
        private static readonly DependencyProperty AreaWidthProperty = DependencyProperty.Register("AreaWidth", typeof(int), typeof(SnapshotBehavior), new PropertyMetadata(0, OnAreaSizeChanged));
        private static readonly DependencyProperty SnapshotManipulationDataProperty = DependencyProperty.Register("SnapshotManipulationData", typeof(SnapshotManipulationData), typeof(SnapshotBehavior), new PropertyMetadata(null, OnSnapshotManipulationDataChanged));
        /// <summary>
        /// Unlike the other properties this one has no change callback; it is written by
        /// UpdateSnapshotSize for bindings to read.
        /// </summary>
        private static readonly DependencyProperty SnapshotSizeProperty = DependencyProperty.Register("SnapshotSize", typeof(Size), typeof(SnapshotBehavior));

        public FillMode FillMode
        {
            get => (FillMode)GetValue(FillModeProperty);
            set => SetValue(FillModeProperty, value);
        }

        public Size SnapshotSize
        {
            get => (Size)GetValue(SnapshotSizeProperty);
            set => SetValue(SnapshotSizeProperty, value);
        }

        public int AreaWidth
        {
            get => (int)GetValue(AreaWidthProperty);
            set => SetValue(AreaWidthProperty, value);
        }

        public int AreaHeight
        {
            get => (int)GetValue(AreaHeightProperty);
            set => SetValue(AreaHeightProperty, value);
        }

        public SnapshotManipulationData SnapshotManipulationData
        {
            get => (SnapshotManipulationData)GetValue(SnapshotManipulationDataProperty);
            set => SetValue(SnapshotManipulationDataProperty, value);
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Attaching after the image is already loaded would otherwise leave Source unwatched
            // until a later Loaded event, so the handler is also run at once in that case.
            AssociatedObject.Loaded += OnLoaded;
            if (AssociatedObject.IsLoaded)
            {
                OnLoaded(this, new RoutedEventArgs());
            }
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.Loaded -= OnLoaded;
            // The handler added through the descriptor in OnLoaded stays registered until it is
            // removed here.
            var dpd = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(Image.SourceProperty, typeof(Image));
            dpd.RemoveValueChanged(AssociatedObject, OnSourceUpdated);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var dpd = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(Image.SourceProperty, typeof(Image));
            // Removing before adding keeps repeated Loaded events from stacking duplicate Source
            // handlers.
            dpd.RemoveValueChanged(AssociatedObject, OnSourceUpdated);
            dpd.AddValueChanged(AssociatedObject, OnSourceUpdated);
            if (AssociatedObject.Source != null)
            {
                OnSourceUpdated(this, EventArgs.Empty);
            }
        }

        // Updates position and size of snapshot image
        private void OnSourceUpdated(object sender, EventArgs eventArgs)
        {
            // Property callbacks can fire before the image has a source or is in the tree; in that
            // case nothing is computed.
            if (AssociatedObject?.Source == null || !AssociatedObject.IsLoaded)
            {
                return;
            }

            SnapshotHelper.UpdateSnapshotImage(AssociatedObject, FillMode, new Size(AreaWidth, AreaHeight),
                new Size(AssociatedObject.Source.Width, AssociatedObject.Source.Height));
            // The transform reads ActualWidth and ActualHeight, so it is built after
            // SnapshotHelper has sized the image.
            AssociatedObject.RenderTransform = GetAdjustedRenderTransform();
            UpdateSnapshotSize();
        }

        // Must be done last after things have been set so that ActualWidth/ActualHeight are correct
        private void UpdateSnapshotSize()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // The image may have been unloaded before this queued work runs; then SnapshotSize
                // is left unchanged.
                if (!AssociatedObject.IsLoaded)
                {
                    return;
                }

                SnapshotSize = new Size(AssociatedObject.ActualWidth, AssociatedObject.ActualHeight);
            }),
            System.Windows.Threading.DispatcherPriority.Loaded);
        }

        private static void OnFillModeChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var behavior = o as SnapshotBehavior;
            behavior?.OnSourceUpdated(o, EventArgs.Empty);
        }

        private static void OnSnapshotManipulationDataChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var behavior = o as SnapshotBehavior;
            behavior?.OnSourceUpdated(o, EventArgs.Empty);
        }

        private static void OnAreaSizeChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var behavior = o as SnapshotBehavior;
            behavior?.OnSourceUpdated(o, EventArgs.Empty);
        }

        /// <summary>
        /// With no manipulation data the image is left untransformed. Otherwise a point on the
        /// image, chosen by CenterOffset as the fraction (X + 0.5, Y + 0.5) of its size so that an
        /// offset of (0, 0) is its centre, is moved to the origin, scaled by ZoomLevel, and moved
        /// to the middle of the displayed box.
        /// </summary>
        private Transform GetAdjustedRenderTransform()
        {
            if (SnapshotManipulationData == null)
            {
                return Transform.Identity;
            }

            var group = new TransformGroup();
            var actualWidth = AssociatedObject.ActualWidth;
            var actualHeight = AssociatedObject.ActualHeight;

            var adjustedWidth = actualWidth;
            var adjustedHeight = actualHeight;
            // Stretch is set to Uniform inside this branch, so the branch runs only while the
            // image still has UniformToFill, and later calls use the element's own size. The image
            // is laid out as a Uniform fit and then scaled up to cover the area. Example: image
            // ratio 2 and area 300x300 gives an adjusted size of 600x300, a fitted size of 300x150
            // and a scale of 2.
            if (AssociatedObject.Stretch == Stretch.UniformToFill)
            {
                AssociatedObject.Stretch = Stretch.Uniform;
                var imageRatio = actualWidth / (float)actualHeight;
                var snapshotRatio = AreaWidth / (float)AreaHeight;
                adjustedWidth = AreaHeight * imageRatio;
                adjustedHeight = AreaHeight;
                actualWidth = AreaWidth;
                actualHeight = AreaWidth / imageRatio;
                var scale = adjustedWidth / actualWidth;
                // When the area is relatively wider than the image, the covering size is driven by
                // width instead. Example: image ratio 1.5 and area 600x200 gives an adjusted size
                // of 600x400, a fitted size of 300x200 and a scale of 400/200 = 2.
                if (snapshotRatio >= imageRatio)
                {
                    adjustedWidth = AreaWidth;
                    adjustedHeight = AreaWidth / imageRatio;
                    actualWidth = AreaHeight * imageRatio;
                    actualHeight = AreaHeight;
                    scale = adjustedHeight / actualHeight;
                }

                group.Children.Add(new ScaleTransform(scale, scale));
            }

            var zoomLevel = SnapshotManipulationData.ZoomLevel;
            var centerOffset = SnapshotManipulationData.CenterOffset;

            // The adjusted size is the size after the fill scale above, so the offset is measured
            // on the image as it will be drawn before zooming.
            var translateTransformAdjust = new TranslateTransform((centerOffset.X + 0.5) * adjustedWidth * -1,
                                                                  (centerOffset.Y + 0.5) * adjustedHeight * -1);

            var zoomTransform = new ScaleTransform(zoomLevel, zoomLevel);

            // The final shift uses the fitted size, so the chosen point lands at the centre of the
            // image's own layout box.
            var translateTransform = new TranslateTransform(0.5 * actualWidth, 0.5 * actualHeight);

            group.Children.Add(translateTransformAdjust);
            group.Children.Add(zoomTransform);
            group.Children.Add(translateTransform);
            return group;
        }
    }
}
