/*
 * Sets SelectedFolder when the user double-clicks, or presses Enter with no modifiers, on a
 * ListBox item whose view is a folder or has no frame. Both handlers pass the event to
 * TryNavigateInToFolder, which reads the ViewItemModel from the DataContext of the element the
 * event came from.
 */
namespace Client.Views.Navigation.Basic.Views.Behaviors
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using Client.Views.Data;

    /// <inheritdoc />
    public class FolderNavigationBehavior : BehaviorBase<ListBox>
    {
        /// <summary>
        /// A dependency property, so a binding can read or set the selected folder.
        /// </summary>
        private static readonly DependencyProperty SelectedFolderProperty = DependencyProperty.Register("SelectedFolder", typeof(ViewItemModel), typeof(FolderNavigationBehavior));

        /// <inheritdoc />
        public ViewItemModel SelectedFolder
        {
            get => (ViewItemModel)this.GetValue(SelectedFolderProperty);
            set => this.SetValue(SelectedFolderProperty, value);
        }

        /// <inheritdoc />
        protected override void Initialize()
        {
            base.Initialize();

            this.AssociatedObject.PreviewMouseDoubleClick += this.OnPreviewMouseDoubleClick;
            this.AssociatedObject.PreviewKeyDown += this.OnPreviewKeyDown;
        }

        /// <inheritdoc />
        protected override void Uninitialize()
        {
            base.Uninitialize();

            this.AssociatedObject.PreviewMouseDoubleClick -= this.OnPreviewMouseDoubleClick;
            this.AssociatedObject.PreviewKeyDown -= this.OnPreviewKeyDown;
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only an unmodified Enter key navigates; Enter with Shift or Ctrl keeps the ListBox's
            // normal handling.
            if (e.Key != Key.Enter || Keyboard.Modifiers != ModifierKeys.None)
            {
                return;
            }

            this.TryNavigateInToFolder(e);
        }

        private void OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.TryNavigateInToFolder(e);
        }

        private void TryNavigateInToFolder(RoutedEventArgs e)
        {
            // Events whose source is not a FrameworkElement bound to a ViewItemModel are ignored.
            if (!(e.OriginalSource is FrameworkElement originalElement) || !(originalElement.DataContext is ViewItemModel viewItem))
            {
                return;
            }

            // Items with a null ViewFrame are treated like folders, while other non-folder views
            // leave SelectedFolder unchanged. The event is not marked handled, so the ListBox's
            // own handling still runs.
            if (viewItem.ViewFrame == null || viewItem.ViewFrame is FolderViewFrame)
            {
                this.SelectedFolder = viewItem;
            }
        }
    }
}
