/*
 * Keeps an Image showing a camera snapshot fitted to a display area and panned or zoomed by
 * manipulation data. Once the Image is loaded, the behavior watches its Source. A new source, or a
 * change to FillMode, AreaWidth, AreaHeight or SnapshotManipulationData, runs the same refresh in
 * OnSourceUpdated. That refresh lets SnapshotHelper size the image and replaces the
 * RenderTransform with one built from the zoom level and center offset. After layout, it publishes
 * the rendered size through SnapshotSize. The Loaded handler and Source watcher added during setup
 * are removed again in Uninitialize.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.UI;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Controls.Streaming.CameraStream.Private.Behaviors
{
    internal class SnapshotBehavior : BehaviorBase<Image>
    {
        private static readonly DependencyProperty FillModeProperty = DependencyProperty.Register("FillMode", typeof(FillMode), typeof(SnapshotBehavior), new PropertyMetadata(FillMode.Uniform, OnFillModeChanged));

        /// <summary>
        /// AreaHeight and AreaWidth share one callback, so setting both runs the refresh twice, the
        /// first time with the old value of the other.
        /// </summary>
        private static readonly DependencyProperty AreaHeightProperty = DependencyProperty.Register("AreaHeight", typeof(int), typeof(SnapshotBehavior), new PropertyMetadata(0, OnAreaSizeChanged));

        private static readonly DependencyProperty AreaWidthProperty = DependencyProperty.Register("AreaWidth", typeof(int), typeof(SnapshotBehavior), new PropertyMetadata(0, OnAreaSizeChanged));

        private static readonly DependencyProperty SnapshotManipulationDataProperty = DependencyProperty.Register("SnapshotManipulationData", typeof(SnapshotManipulationData), typeof(SnapshotBehavior), new PropertyMetadata(null, OnSnapshotManipulationDataChanged));

        private static readonly DependencyProperty SnapshotSizeProperty = DependencyProperty.Register("SnapshotSize", typeof(Size), typeof(SnapshotBehavior));

        public FillMode FillMode
        {
            get
            {
                return (FillMode)GetValue(FillModeProperty);
            }
            set
            {
                SetValue(FillModeProperty, value);
            }
        }

        public Size SnapshotSize
        {
            get
            {
                return (Size)GetValue(SnapshotSizeProperty);
            }
            set
            {
                SetValue(SnapshotSizeProperty, value);
            }
        }

        public int AreaWidth
        {
            get
            {
                return (int)GetValue(AreaWidthProperty);
            }
            set
            {
                SetValue(AreaWidthProperty, value);
            }
        }

        public int AreaHeight
        {
            get
            {
                return (int)GetValue(AreaHeightProperty);
            }
            set
            {
                SetValue(AreaHeightProperty, value);
            }
        }

        public SnapshotManipulationData SnapshotManipulationData
        {
            get
            {
                return (SnapshotManipulationData)GetValue(SnapshotManipulationDataProperty);
            }
            set
            {
                SetValue(SnapshotManipulationDataProperty, value);
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
            base.AssociatedObject.Loaded += OnLoaded;

            // Loaded does not fire again for an Image that is already loaded, so the handler is
            // run directly in that case.
            if (base.AssociatedObject.IsLoaded)
            {
                OnLoaded(this, new RoutedEventArgs());
            }
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            base.AssociatedObject.Loaded -= OnLoaded;
            // Without this the Source watcher stays registered on the Image after the behavior is
            // detached.
            DependencyPropertyDescriptor.FromProperty(Image.SourceProperty, typeof(Image)).RemoveValueChanged(base.AssociatedObject, OnSourceUpdated);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps a single registration when Loaded fires more than once,
            // for example after the Image is unloaded and loaded again.
            DependencyPropertyDescriptor.FromProperty(Image.SourceProperty, typeof(Image)).RemoveValueChanged(base.AssociatedObject, OnSourceUpdated);
            DependencyPropertyDescriptor.FromProperty(Image.SourceProperty, typeof(Image)).AddValueChanged(base.AssociatedObject, OnSourceUpdated);
            if (base.AssociatedObject.Source != null)
            {
                OnSourceUpdated(this, EventArgs.Empty);
            }
        }

        private void OnSourceUpdated(object sender, EventArgs eventArgs)
        {
            // AssociatedObject may be null when a property callback arrives, hence the
            // null-conditional; changes made before load are dropped here and applied later by
            // OnLoaded.
            if (base.AssociatedObject?.Source == null || !base.AssociatedObject.IsLoaded)
            {
                return;
            }

            SnapshotHelper.UpdateSnapshotImage(base.AssociatedObject, FillMode, new Size(AreaWidth, AreaHeight), new Size(base.AssociatedObject.Source.Width, base.AssociatedObject.Source.Height));
            // GetAdjustedRenderTransform reads the Image's ActualWidth, ActualHeight and Stretch
            // as they stand after UpdateSnapshotImage has run.
            base.AssociatedObject.RenderTransform = GetAdjustedRenderTransform();
            UpdateSnapshotSize();
        }

        private void UpdateSnapshotSize()
        {
            // ActualWidth and ActualHeight settle only after layout, so the read is queued at
            // Loaded priority behind pending layout work; IsLoaded is checked again because the
            // Image may be unloaded by then.
            base.Dispatcher.BeginInvoke(new Action(delegate
            {
                if (base.AssociatedObject.IsLoaded)
                {
                    SnapshotSize = new Size(base.AssociatedObject.ActualWidth, base.AssociatedObject.ActualHeight);
                }
            }), DispatcherPriority.Loaded);
        }

        private static void OnFillModeChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            (o as SnapshotBehavior)?.OnSourceUpdated(o, EventArgs.Empty);
        }

        private static void OnSnapshotManipulationDataChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            (o as SnapshotBehavior)?.OnSourceUpdated(o, EventArgs.Empty);
        }

        private static void OnAreaSizeChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            (o as SnapshotBehavior)?.OnSourceUpdated(o, EventArgs.Empty);
        }

        /// <summary>
        /// With no manipulation data this returns the identity. Otherwise it moves the chosen
        /// center point to the origin, scales by zoom, then moves it to the middle of the view;
        /// TransformGroup children apply in this order. Example: CenterOffset (0,0), zoom 2 and
        /// content 400x300 give translate (-200,-150), scale 2, translate (200,150), a zoom about
        /// the content's middle.
        /// </summary>
        private Transform GetAdjustedRenderTransform()
        {
            if (SnapshotManipulationData == null)
            {
                return Transform.Identity;
            }

            TransformGroup transformGroup = new TransformGroup();
            double width = base.AssociatedObject.ActualWidth;
            double height = base.AssociatedObject.ActualHeight;
            double contentWidth = width;
            double contentHeight = height;
            // UniformToFill is replaced by Uniform plus an extra scale that recreates the fill;
            // Stretch stays Uniform afterwards, so a later call skips this branch unless Stretch
            // is set back.
            if (base.AssociatedObject.Stretch == Stretch.UniformToFill)
            {
                base.AssociatedObject.Stretch = Stretch.Uniform;
                double imageRatio = width / (float)height;
                float areaRatio = (float)AreaWidth / (float)AreaHeight;
                contentWidth = AreaHeight * imageRatio;
                contentHeight = AreaHeight;
                width = AreaWidth;
                height = AreaWidth / imageRatio;
                double fillScale = contentWidth / width;
                // Example: an image of 400x300 (ratio 1.33) in an area of 800x400 (ratio 2) takes
                // this branch: content 800x600, view 533x400, fillScale 600/400 = 1.5. In an area
                // of 400x400 the lines above hold: content 533x400, view 400x300, fillScale 1.33.
                if (areaRatio >= imageRatio)
                {
                    contentWidth = AreaWidth;
                    contentHeight = AreaWidth / imageRatio;
                    width = AreaHeight * imageRatio;
                    height = AreaHeight;
                    fillScale = contentHeight / height;
                }

                transformGroup.Children.Add(new ScaleTransform(fillScale, fillScale));
            }

            double zoomLevel = SnapshotManipulationData.ZoomLevel;
            Point centerOffset = SnapshotManipulationData.CenterOffset;
            TranslateTransform translateTransform = new TranslateTransform((centerOffset.X + 0.5) * contentWidth * -1.0, (centerOffset.Y + 0.5) * contentHeight * -1.0);
            ScaleTransform scaleTransform = new ScaleTransform(zoomLevel, zoomLevel);
            TranslateTransform middleTranslateTransform = new TranslateTransform(0.5 * width, 0.5 * height);
            transformGroup.Children.Add(translateTransform);
            transformGroup.Children.Add(scaleTransform);
            transformGroup.Children.Add(middleTranslateTransform);
            return transformGroup;
        }
    }
}
