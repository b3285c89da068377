/*
 * Collapses a panel when a GridSplitter drag leaves it too small. When the drag ends, the behavior
 * reads the ActualHeight dependency property, not the splitter's own size. If that height is under
 * the threshold, it clears IsExpanded and writes DefaultHeight back into ActualHeight. It
 * therefore relies on ActualHeight already holding the panel's current height when DragCompleted
 * fires.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Styles.Controls
{
    public class AutoMinimizeBehavior : BehaviorBase<GridSplitter>
    {
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register(
                "IsExpanded",
                typeof (bool),
                typeof (AutoMinimizeBehavior),
                new PropertyMetadata(false));

        public static readonly DependencyProperty DefaultHeightProperty =
            DependencyProperty.Register(
                "DefaultHeight",
                typeof (double),
                typeof (AutoMinimizeBehavior),
                new PropertyMetadata(0.0));

        public static readonly DependencyProperty ActualHeightProperty =
            DependencyProperty.Register(
                "ActualHeight",
                typeof (GridLength),
                typeof (AutoMinimizeBehavior),
                new PropertyMetadata(new GridLength()));

        /// <summary>
        /// Compared with ActualHeight.Value, which counts pixels only when the GridLength is
        /// absolute; for a star length it is the star factor.
        /// </summary>
        private const double MinimizationThreshold = 80;

        public bool IsExpanded
        {
            get { return (bool) GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        public GridLength ActualHeight
        {
            get { return (GridLength) GetValue(ActualHeightProperty); }
            set { SetValue(ActualHeightProperty, value); }
        }

        public double DefaultHeight
        {
            get { return (double) GetValue(DefaultHeightProperty); }
            set { SetValue(DefaultHeightProperty, value); }
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Unhooked again in Uninitialize, so a detached behavior stops reacting to drags on
            // the splitter.
            AssociatedObject.DragCompleted += GridSplitter_OnDragCompleted;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.DragCompleted -= GridSplitter_OnDragCompleted;
        }

        private void GridSplitter_OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            // A drag that ends at 60 is below 80 and minimizes the panel, while one that ends at
            // 120 leaves both properties untouched.
            if (ActualHeight.Value < MinimizationThreshold)
            {
                // IsExpanded is cleared before the height is rewritten.
                IsExpanded = false;
                ResetPanelControlHeight();
            }
        }

        private void ResetPanelControlHeight()
        {
            // Builds a pixel GridLength, so a DefaultHeight of 0 yields a zero-height row rather
            // than an automatic one.
            ActualHeight = new GridLength(DefaultHeight);
        }
    }
}
