/*
 * Lays out all children at its top-left corner, each sized according to Stretch. With
 * Stretch.None, children are measured with unlimited space. With UniformToFill, each child is
 * measured, its aspect ratio is compared with that of the available space, and it is measured
 * again at a size that covers that space along one axis. Other values measure each child once with
 * the given space. The panel reports the largest child width and height, and arranges every child
 * at its own desired size.
 */
namespace Client.Common.UI.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public class UniformToFillPanel : Panel
    {
        public static readonly DependencyProperty StretchProperty;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Static ctor needed for dependency property override.")]
        static UniformToFillPanel()
        {
            // AffectsMeasure makes a change to Stretch run MeasureOverride again.
            StretchProperty = DependencyProperty.Register(nameof(Stretch), typeof(Stretch), typeof(UniformToFillPanel),
                new FrameworkPropertyMetadata(Stretch.None, FrameworkPropertyMetadataOptions.AffectsMeasure));

            // The panel itself defaults to centred alignment within its parent.
            HorizontalAlignmentProperty.OverrideMetadata(typeof(UniformToFillPanel),
                new FrameworkPropertyMetadata(HorizontalAlignment.Center));

            VerticalAlignmentProperty.OverrideMetadata(typeof(UniformToFillPanel),
                new FrameworkPropertyMetadata(VerticalAlignment.Center));
        }

        public Stretch Stretch
        {
            get { return (Stretch)GetValue(StretchProperty); }
            set { SetValue(StretchProperty, value); }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Taken before Stretch.None swaps in infinite space; a 200 by 100 slot gives 2.
            double ratio = GetAspectRatio(availableSize);
            double maxHeight = 0.0;
            double maxWidth = 0.0;

            if (Stretch.None == Stretch)
            {
                availableSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
            }

            foreach (UIElement element in Children)
            {
                element.Measure(availableSize);

                double referenceRatio = GetAspectRatio(element.DesiredSize);

                if (Stretch.UniformToFill == Stretch)
                {
                    // Clamp referenceRatio to ratio if there is no distortion.
                    if ((referenceRatio < 1 && referenceRatio < ratio)
                        || (referenceRatio > 1 && referenceRatio > ratio))
                    {
                        // The child's ratio is replaced when it lies farther from 1 than the
                        // panel's, on the same side. In a 200 by 100 slot, children of 50 by 100
                        // (0.5) or 300 by 100 (3) become 2 and are measured at 200 by 100. A child
                        // of 150 by 100 (1.5) keeps its ratio and is measured at 200 by about 133,
                        // filling the width and overflowing the height.
                        referenceRatio = ratio;
                    }

                    Size newSize;

                    if (referenceRatio < ratio)
                    {
                        // Width is H, Height V
                        newSize = new Size(availableSize.Width, availableSize.Width / referenceRatio);
                    }
                    else
                    {
                        // Width is V, Height H
                        newSize = new Size(availableSize.Height * referenceRatio, availableSize.Height);
                    }
                
                    // A 0 by 0 child gives a NaN ratio and so a NaN width, so it keeps its first
                    // measurement.
                    if (!double.IsNaN(newSize.Width) && !double.IsNaN(newSize.Height))
                    {
                        element.Measure(newSize);
                    }
                }

                maxHeight = Math.Max(maxHeight, element.DesiredSize.Height);
                maxWidth = Math.Max(maxWidth, element.DesiredSize.Width);
            }

            return new Size(maxWidth, maxHeight);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            double maxHeight = 0.0;
            double maxWidth = 0.0;

            foreach (UIElement element in Children)
            {
                // Each child is placed at the origin at its own desired size, and finalSize plays
                // no part in placement.
                element.Arrange(new Rect(element.DesiredSize));

                maxHeight = Math.Max(maxHeight, element.DesiredSize.Height);
                maxWidth = Math.Max(maxWidth, element.DesiredSize.Width);
            }

            // Reports the children's largest extent, not finalSize, as the arranged size.
            return base.ArrangeOverride(new Size(maxWidth, maxHeight));
        }

        private static double GetAspectRatio(Size size)
        {
            // A zero height gives infinity, or NaN when the width is also zero; no exception is
            // thrown.
            return size.Width / size.Height;
        }
    }
}
