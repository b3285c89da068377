/*
 * Builds the context menu of a framework element from the VideoRedactionToolbarViewModel in its
 * DataContext. Initialize creates an empty menu if none is set, hooks ContextMenuOpening and
 * builds the items once right away; every opening rebuilds them from the current view model. Items
 * are built only while a bounding box is selected: a Remove entry, a fill submenu with one entry
 * per masking effect, and an entry that pixelates all boxes except the selected one. Uninitialize
 * removes the opening handler.
 */
using Client.Common.Telemetering;
using System;
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.UI.UIHelpers;
using JetBrains.Annotations;
using Client.Properties;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Recordings.VideoRedaction.Private.Toolbar.Behaviors;

public class ContextMenuBehavior : BehaviorBase<FrameworkElement>
{
    protected override void Initialize()
    {
        base.Initialize();

        // An existing context menu is kept, but its items are replaced on each rebuild below.
        if (AssociatedObject.ContextMenu == null)
        {
            AssociatedObject.ContextMenu = new ContextMenu();
            UserInteractionTelemetry.SetTelemetryName(AssociatedObject.ContextMenu, "Bounding box");
        }

        // Rebuilding on every opening picks up the current selection and the current DataContext.
        AssociatedObject.ContextMenuOpening += OnContextMenuOpening;

        // If DataContext is not the toolbar view model yet, the cast yields null and nothing is
        // built here.
        UpdateContextMenuItems(AssociatedObject.DataContext as VideoRedactionToolbarViewModel);
    }

    protected override void Uninitialize()
    {
        base.Uninitialize();
        
        // Removes the handler added in Initialize so a detached behavior no longer rebuilds the
        // menu.
        AssociatedObject.ContextMenuOpening -= OnContextMenuOpening;
    }

    private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
        if (AssociatedObject?.DataContext is not VideoRedactionToolbarViewModel videoRedactionToolbarViewModel)
        {
            return;
        }
        
        UpdateContextMenuItems(videoRedactionToolbarViewModel);
    }

    private void UpdateContextMenuItems([CanBeNull] VideoRedactionToolbarViewModel videoRedactionToolbarViewModel)
    {
        // With no selected bounding box the method returns before clearing, so items from the last
        // build stay in place.
        if (AssociatedObject.ContextMenu == null || videoRedactionToolbarViewModel?.VideoRedactionConfiguration?.SelectedBoundingBox == null)
        {
            return;
        }

        // Clearing first keeps repeated openings from stacking duplicate entries.
        AssociatedObject.ContextMenu.Items.Clear();

        var removeBoundingBoxItem = new MenuItem { Header = Resources.Remove, Command = videoRedactionToolbarViewModel.RemoveBoundingBoxesCommand};
        UserInteractionTelemetry.SetTelemetryName(removeBoundingBoxItem, "Remove bounding box");
        AssociatedObject.ContextMenu.Items.Add(removeBoundingBoxItem);

        CreateBoundingBoxFillMenuItems(videoRedactionToolbarViewModel);
    }

    private void CreateBoundingBoxFillMenuItems(VideoRedactionToolbarViewModel videoRedactionToolbarViewModel)
    {
        var boundingBoxFillItem = new MenuItem { Header = Resources.ContextMenuBehavior_BoundingBoxFill };
        // One submenu entry per MaskingEffect value, labeled by the localized converter; adding an
        // enum value adds an entry.
        var maskingEffects = Enum.GetValues<MaskingEffect>();

        foreach (var maskingEffect in maskingEffects)
        {
            var boundingBoxFillEffectMenuItem = new MenuItem { Header = MaskingEffectEnumToStringConverter.ToLocalizedString(maskingEffect) };
            boundingBoxFillEffectMenuItem.Command = new RelayCommand(() =>
            {
                // Each lambda captures its own foreach iteration variable, so every entry passes
                // its own effect.
                videoRedactionToolbarViewModel.ChangeBoundingBoxesFillCommand.Execute(maskingEffect);
            });
            UserInteractionTelemetry.SetTelemetryName(boundingBoxFillEffectMenuItem, maskingEffect.ToString());
            boundingBoxFillItem.Items.Add(boundingBoxFillEffectMenuItem);
        }
        
        // Appended after Remove, so the order is Remove, the fill submenu, then pixelate all
        // except selected.
        AssociatedObject?.ContextMenu?.Items.Add(boundingBoxFillItem);
        
        var pixelateAllBoundingBoxesExceptSelectedMenuItem = new MenuItem { Header = Resources.VideoRedaction_PixelateAll, Command = videoRedactionToolbarViewModel.PixelateAllButSelectedBoundingBoxesCommand};
        UserInteractionTelemetry.SetTelemetryName(pixelateAllBoundingBoxesExceptSelectedMenuItem, "Pixelate all except selected item");
        AssociatedObject?.ContextMenu?.Items.Add(pixelateAllBoundingBoxesExceptSelectedMenuItem);
    }
}
