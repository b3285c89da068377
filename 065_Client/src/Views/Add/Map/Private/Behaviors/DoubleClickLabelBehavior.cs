using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;
using Client.Views.Map.Label;

namespace Client.Views.Add.Map.Private.Behaviors
{
    /// <summary>
    /// Focuses the label text box and selects all its text, either on a double-click inside a
    /// LabelMapItemView or whenever AddedLabel is set to a different value.
    /// </summary>
    public class DoubleClickLabelBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// This is just a dummy dependency property to update the textboxbinding each time a new label is added.
        /// </summary>
        private static readonly DependencyProperty AddedLabelProperty = DependencyProperty.Register(nameof(AddedLabel), typeof(LabelMapItemViewModel), typeof(DoubleClickLabelBehavior), new FrameworkPropertyMetadata(OnAddedLabelChanged));

        public LabelMapItemViewModel AddedLabel
        {
            get => (LabelMapItemViewModel)GetValue(AddedLabelProperty);
            set => SetValue(AddedLabelProperty, value);
        }

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
        }

        /// <summary>
        /// We want to focus on the textbox on the label only on the added label. Otherwise in the private mode when instead doubleclicking a fullscreen view the focus is on the textbox and the textbox is in editmode because we set the focus to the textbox and select all text when a map is focussed via an registered event tied to the associated object.
        /// </summary>
        private static void OnAddedLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DoubleClickLabelBehavior behavior)
            {
                // No event args are passed here, so focusing after a new label is added never
                // marks any input event as handled.
                behavior.FocusOnTextBox();
            }
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 2)
            {
                return;
            }

            if (e.ClickCount == 2)
            {
                var source = e.OriginalSource as Visual;
                if (source == null)
                {
                    return;
                }

                // Double-clicks outside every label view are left unhandled, so other handlers,
                // such as the one for a fullscreen view, still receive them.
                if (!(source is LabelMapItemView) 
                    && source.FindParent<LabelMapItemView>() == null)
                {
                    return;
                }

                FocusOnTextBox(e);
            }
        }

        private void FocusOnTextBox(RoutedEventArgs e = null)
        {
            // The text box is taken from the first OverviewItemView under the associated object,
            // not from the label that was clicked.
            var labelView = AssociatedObject.FindChild<Private.Overview.OverviewItemView>();
            var textBox = labelView?.LabelTextBox;
            if (textBox == null)
            {
                return;
            }

            if (e != null)
            {
                // The click is consumed only when a text box was actually found to edit.
                e.Handled = true;
            }

            Keyboard.ClearFocus();

            textBox.Focus();
            textBox.SelectAll();
        }
    }
}
