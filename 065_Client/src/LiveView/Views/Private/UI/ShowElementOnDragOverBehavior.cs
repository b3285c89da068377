using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Mvvm;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;

namespace Client.LiveView.Views.Private.UI
{
    /// <summary>
    /// A behavior that shows an element when the behavior target receives drag over, and hiding it again when drag over is released. It also
    /// tells whether the provided view frame should not show this target.
    /// </summary>
    public class ShowElementOnDragOverBehavior : BehaviorBase<ContentControl>
    {
        public static readonly DependencyProperty DragOverElementVisibilityProperty = DependencyProperty.Register(
            "DragOverElementVisibility",
            typeof(Visibility),
            typeof(ShowElementOnDragOverBehavior),
            new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// A property determining the destination view frame. When a grid view frame is dragged, the drop information element
        /// is only shown if the destination is on level 0.
        /// </summary>
        public static readonly DependencyProperty ViewFrameViewModelProperty = DependencyProperty.Register(
            "ViewFrameViewModel",
            typeof(ViewFrameViewModel),
            typeof(ShowElementOnDragOverBehavior));

        public Visibility DragOverElementVisibility
        {
            get { return (Visibility)this.GetValue(DragOverElementVisibilityProperty); }
            set { this.SetValue(DragOverElementVisibilityProperty, value); }
        }

        public ViewFrameViewModel ViewFrameViewModel
        {
            get { return (ViewFrameViewModel)this.GetValue(ViewFrameViewModelProperty); }
            set { this.SetValue(ViewFrameViewModelProperty, value); }
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.AssociatedObject.DragEnter += this.OnDragEnter;
            this.AssociatedObject.DragLeave += this.OnDragLeave;
            this.AssociatedObject.PreviewDrop += this.OnPreviewDrop;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            this.AssociatedObject.DragEnter -= this.OnDragEnter;
            this.AssociatedObject.DragLeave -= this.OnDragLeave;
            this.AssociatedObject.PreviewDrop -= this.OnPreviewDrop;
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            var dataObject = e.Data;
            if (this.ShouldShowDropIndication(dataObject))
            {
                this.DragOverElementVisibility = Visibility.Visible;
                // Without handling DragEnter, WPF keeps sending only DragOver and DragLeave to
                // this target.
                e.Handled = true; // Without this WPF only sends DragOver and DragLeave.
            }
        }

        private void OnDragLeave(object sender, DragEventArgs e)
        {
            // Uses the same test as DragEnter, so drops that never showed the indicator leave the
            // visibility unchanged.
            if (this.ShouldShowDropIndication(e.Data))
            {
                this.DragOverElementVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// PreviewDrop hides the indicator without any test, because a completed drop sends no
        /// DragLeave.
        /// </summary>
        private void OnPreviewDrop(object sender, DragEventArgs e)
        {
            this.DragOverElementVisibility = Visibility.Collapsed;
        }

        private bool ShouldShowDropIndication(IDataObject dataObject)
        {
            // View drop data is checked first. A grid view frame may drop only onto a top-level
            // target with AncestorLevel 0, while any other layout item may drop anywhere.
            if (dataObject.GetDataPresent(typeof(IViewDropData)))
            {
                var viewDropData = (IViewDropData)dataObject.GetData(typeof(IViewDropData));
                var gridViewFrame = viewDropData.LayoutItem.ViewFrame as GridViewFrame;
                // ViewFrameViewModel has to be bound before a grid frame is dragged over, or this
                // line throws.
                return gridViewFrame == null || this.ViewFrameViewModel.AncestorLevel == 0;
            }

            // Dragging a view frame view model directly always shows the indicator, no matter what
            // level the target is on.
            return dataObject.GetDataPresent(typeof(IViewFrameViewModel));
        }
    }
}
