/*
 * Attaches a context menu to the redaction overlay element and rebuilds its items from the
 * overlay's view model when the data context changes and each time the menu opens. A right-button
 * press first records which bounding box, if any, lies under the pointer. When the menu then
 * opens, the pointer position is captured and the items are rebuilt, so the box-specific entries
 * appear only after a press on a box. The add-box and set-key-frame commands run later, when an
 * item is clicked, and turn the stored pixel position into coordinates relative to the element's
 * size.
 */
using Client.Common.Telemetering;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Client.Common.UI.UIHelpers;
using Client.Properties;
using Client.Recordings.VideoRedaction.Private.Toolbar;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Recordings.VideoRedaction.Private.Overlay.Behaviors
{
	public class ContextMenuBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Pointer position in the element's own coordinates, captured when the menu opens and read
        /// later by the add-box and key-frame commands.
        /// </summary>
        private Point mousePosition;
        /// <summary>
        /// Bounding box under the pointer at the last right-button press, or null when the press
        /// missed every box; it decides whether the box-specific items are built.
        /// </summary>
        private BoundingBoxModel? boundingBox = null;

        protected override void Initialize()
        {
            base.Initialize();

            // A menu already set on the element is reused; a new one is created only when none
            // exists.
            if (AssociatedObject.ContextMenu == null)
            {
                AssociatedObject.ContextMenu = new ContextMenu();
                AssociatedObject.ContextMenu.SetTelemetryName($"Video redaction view");
            }

            AssociatedObject.ContextMenuOpening += OnContextMenuOpening;
            AssociatedObject.DataContextChanged += OnDataContextChanged;
            AssociatedObject.PreviewMouseRightButtonDown += OnPreviewMouseRightButtonDown;

            // boundingBox is still null at this point, so this first build holds only the
            // key-frame and add-box items.
            UpdateContextMenuItems(AssociatedObject.DataContext as VideoRedactionOverlayViewModel);
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.ContextMenuOpening -= OnContextMenuOpening;
            AssociatedObject.DataContextChanged -= OnDataContextChanged;
            AssociatedObject.PreviewMouseRightButtonDown -= OnPreviewMouseRightButtonDown;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateContextMenuItems(e.NewValue as VideoRedactionOverlayViewModel);
        }

        // When the mouse is right clicked on a bounding box, we need to know which bounding box it was.
        private void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var obj = e.OriginalSource as DependencyObject;
            // A ListBoxItem found from the hit element marks a press on a bounding box; with none
            // found, the field is reset so stale box items are not shown.
            var listBoxItem = DataBindingHelper.FindParent<ListBoxItem>(obj);

            // Mouse right click happened somewhere else than on a bounding box
            if (listBoxItem == null)
            {
                boundingBox = null;
                return;
            }

            // If the item's DataContext is not a BoundingBoxModel, the field becomes null and the
            // box-specific items are left out.
            boundingBox = listBoxItem.DataContext as BoundingBoxModel;
        }

        private void UpdateContextMenuItems(
            VideoRedactionOverlayViewModel? dataContext)
        {
            if (AssociatedObject.ContextMenu == null)
            {
                return;
            }
            // Clearing first makes each rebuild replace the previous items instead of appending
            // duplicates; with no view model the menu stays empty.
            AssociatedObject.ContextMenu.Items.Clear();

            if (dataContext == null)
            {
                return;
            }

            // We have a right-clicked bounding box
            if (boundingBox is not null)
            {
                // Wraps the view model's delete command so the item's enabled state follows that
                // command's CanExecute.
                MenuItem removeBoundingBoxMenuItem = new()
                {
                    Header = Resources.RemoveBoundingBox,
                    Command = new RelayCommand(
                        dataContext.DeleteSelectedBoundingBoxCommand.Execute,
                        dataContext.DeleteSelectedBoundingBoxCommand.CanExecute)
                };
                removeBoundingBoxMenuItem.SetTelemetryName("Remove bounding box");
                AssociatedObject.ContextMenu.Items.Add(removeBoundingBoxMenuItem);

                // Menu order is remove, the fill submenu, pixelate all, then the two items that
                // are added for every data context.
                CreateBoundingBoxFillMenuItems(dataContext);

                MenuItem pixelateAllMenuItem = new()
                {
                    Header = Resources.VideoRedaction_PixelateAll,
                    Command = new RelayCommand(dataContext.PixelateAllButSelectedBoundingBoxCommand.Execute, null)
                };
                pixelateAllMenuItem.SetTelemetryName("Pixelate all");
                AssociatedObject.ContextMenu.Items.Add(pixelateAllMenuItem);
            }

            // Added wherever the press landed; CanSetKeyFramePosition still requires a selected
            // bounding box.
            var addKeyFrameMenuItem = new MenuItem()
            {
                Header = Resources.VideoRedaction_SetKeyFrame,
                Command = new RelayCommand(SetKeyFramePosition, CanSetKeyFramePosition)
            };
            addKeyFrameMenuItem.SetTelemetryName("Add key frame");
            AssociatedObject.ContextMenu.Items.Add(addKeyFrameMenuItem);


            var addBoundingBoxMenuItem = new MenuItem()
            {
                Header = Resources.VideoRedaction_AddBoundingBox,
                Command = new RelayCommand(AddBoundingBox, CanAddBoundingBox)
            };
            addBoundingBoxMenuItem.SetTelemetryName("Add bounding box");
            AssociatedObject.ContextMenu.Items.Add(addBoundingBoxMenuItem);
        }

        /// <summary>
        /// Builds a fill submenu with one entry per MaskingEffect value, each passing its own value
        /// to the view model's fill-change command.
        /// </summary>
        private void CreateBoundingBoxFillMenuItems(VideoRedactionOverlayViewModel dataContext)
        {
            MenuItem boundingBoxFillMenuItem = new()
            {
                Header = Resources.ContextMenuBehavior_BoundingBoxFill
            };

            foreach (var maskingEffect in Enum.GetValues<MaskingEffect>())
            {
                MenuItem boundingBoxMaskingEffectMenuItem = new()
                {
                    Header = MaskingEffectEnumToStringConverter.ToLocalizedString(maskingEffect),
                    Command = new RelayCommand((o) =>
                    {
                        // foreach gives each iteration its own maskingEffect variable, so each
                        // lambda passes its entry's value rather than the last one.
                        dataContext.ChangeSelectedBoundingBoxFillCommand.Execute(maskingEffect);
                    }, null)
                };
                boundingBoxMaskingEffectMenuItem.SetTelemetryName($"Bounding box fill > {maskingEffect}");

                boundingBoxFillMenuItem.Items.Add(boundingBoxMaskingEffectMenuItem);
            }

            AssociatedObject?.ContextMenu?.Items.Add(boundingBoxFillMenuItem);
        }

        /// <summary>
        /// Enabled only when the view model reaches a redaction controller through its playback
        /// module and stream controller.
        /// </summary>
        private bool CanAddBoundingBox()
        {
            var dataContext = AssociatedObject.DataContext as VideoRedactionOverlayViewModel;

            return dataContext?.PlaybackModule?.StreamController?.RedactionController != null;
        }

        private void AddBoundingBox()
        {
            var dataContext = AssociatedObject.DataContext as VideoRedactionOverlayViewModel;

            if (dataContext == null)
            {
                return;
            }

            // Turns the pixel position into fractions of the element's size; e.g. a pointer at
            // (200, 150) on a 400×300 element gives (0.5, 0.5).
            var relativePoint = new Point(mousePosition.X / AssociatedObject.ActualWidth, mousePosition.Y / AssociatedObject.ActualHeight);

            dataContext.AddBoundingBox(relativePoint);
        }

        private bool CanSetKeyFramePosition()
        {
            var dataContext = AssociatedObject.DataContext as VideoRedactionOverlayViewModel;
            if (dataContext == null || dataContext.PlaybackModule?.StreamController?.RedactionController == null)
            {
                return false;
            }

            // Besides the redaction controller, a key frame needs a selected bounding box to
            // place.
            return dataContext.VideoRedactionConfiguration.SelectedBoundingBox != null;
        }

        private void SetKeyFramePosition()
        {
            var dataContext = AssociatedObject.DataContext as VideoRedactionOverlayViewModel;

            if (dataContext == null)
            {
                return;
            }
            var boundingBox = dataContext.VideoRedactionConfiguration.SelectedBoundingBox;
            if (boundingBox == null)
            {
                return;
            }

            var relativePoint = new Point(mousePosition.X / AssociatedObject.ActualWidth, mousePosition.Y / AssociatedObject.ActualHeight);

            // Subtracting half the size centres the box on the pointer, with size in the same
            // relative units; e.g. point (0.5, 0.5) and size 0.2×0.1 give position (0.4, 0.45).
            var offsetX = relativePoint.X - boundingBox.Size.Width / 2;
            var offsetY = relativePoint.Y - boundingBox.Size.Height / 2;
            boundingBox.BoundingBoxPosition = new Point(offsetX, offsetY);

            // The new position is written to the box before this call, so the key frame is stored
            // with the moved position.
            dataContext.AddOrUpdateKeyFrame(boundingBox);
        }


        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Taken here, when the menu opens after the right button is released, rather than at
            // the press.
            mousePosition = Mouse.GetPosition(AssociatedObject);

            var dataContext = AssociatedObject?.DataContext as VideoRedactionOverlayViewModel;

            if (dataContext == null)
            {
                return;
            }

            // Mouse button has been released, and we can now open the ContextMenu using the precise location of the mouse pointer.
            UpdateContextMenuItems(dataContext);
        }
    }
}
