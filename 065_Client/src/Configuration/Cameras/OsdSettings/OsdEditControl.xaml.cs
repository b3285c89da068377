/*
 * Shows the color the user hovers in the font or background drop-down as a preview in the view
 * model, and restores the committed color when the drop-down closes. Opening a drop-down attaches
 * that combo box's tracker, which watches the IsHighlighted state of its generated ComboBoxItems,
 * including containers generated later. Closing the drop-down detaches the tracker and removes its
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Client.Configuration.Cameras.OsdSettings;

public partial class OsdEditControl
{
    // The color combo boxes have no built-in preview of the highlighted item, so the generated
    // ComboBoxItems are watched directly and their highlight state is mirrored into the view
    // model's "preview" properties.
    private readonly ComboBoxColorPreviewTracker fontColorTracker;
    private readonly ComboBoxColorPreviewTracker backgroundColorTracker;

    public OsdEditControl()
    {
        InitializeComponent();

        // The callbacks read DataContext when they run, so they follow a replaced data context and
        // do nothing while it is not an OsdEditViewModel.
        fontColorTracker = new ComboBoxColorPreviewTracker(color =>
        {
            if (DataContext is OsdEditViewModel vm) { vm.FontColorPreview = color; }
        });
        backgroundColorTracker = new ComboBoxColorPreviewTracker(color =>
        {
            if (DataContext is OsdEditViewModel vm) { vm.BackgroundColorPreview = color; }
        });
    }

    private void FontColorComboBox_DropDownOpened(object sender, EventArgs e)
    {
        if (sender is ComboBox comboBox)
        {
            fontColorTracker.Attach(comboBox);
        }
    }

    private void FontColorComboBox_DropDownClosed(object sender, EventArgs e)
    {
        fontColorTracker.Detach();
        // Resetting the preview to the committed FontColor discards any color that was hovered but
        // not selected.
        if (DataContext is OsdEditViewModel vm) { vm.FontColorPreview = vm.FontColor; }
    }

    private void BackgroundColorComboBox_DropDownOpened(object sender, EventArgs e)
    {
        if (sender is ComboBox comboBox)
        {
            backgroundColorTracker.Attach(comboBox);
        }
    }

    private void BackgroundColorComboBox_DropDownClosed(object sender, EventArgs e)
    {
        backgroundColorTracker.Detach();
        if (DataContext is OsdEditViewModel vm) { vm.BackgroundColorPreview = vm.BackgroundColor; }
    }

    /// <summary>
    /// Watches a color combo box's highlight state and forwards the highlighted color's hex
    /// string to <paramref name="setPreview"/>. Containers generated while the drop-down is open
    /// are picked up through the item container generator's StatusChanged event.
    /// </summary>
    private sealed class ComboBoxColorPreviewTracker
    {
        /// <summary>
        /// One static descriptor serves every tracker because the item is passed on each
        /// AddValueChanged or RemoveValueChanged call, and removal matches on the same handler.
        /// </summary>
        private static readonly System.ComponentModel.DependencyPropertyDescriptor IsHighlightedDescriptor =
            System.ComponentModel.DependencyPropertyDescriptor.FromProperty(
                ComboBoxItem.IsHighlightedProperty,
                typeof(ComboBoxItem));

        private readonly Action<string> setPreview;
        /// <summary>
        /// Records every item that was given a handler, so Detach can remove them all and
        /// SubscribeToNewContainers never subscribes the same item twice.
        /// </summary>
        private readonly List<ComboBoxItem> subscribedItems = new();
        private ComboBox? comboBox;
        /// <summary>
        /// This is reset to null on Attach and Detach, so the first highlighted color in each
        /// drop-down session is always forwarded.
        /// </summary>
        private string? lastPreviewedColor;

        public ComboBoxColorPreviewTracker(Action<string> setPreview)
        {
            this.setPreview = setPreview;
        }

        public void Attach(ComboBox comboBox)
        {
            this.comboBox = comboBox;
            lastPreviewedColor = null;

            // Apply the template so containers that already exist can be subscribed right away.
            comboBox.ApplyTemplate();
            SubscribeToNewContainers();

            // The generator handler is added after the first scan and picks up containers that are
            // generated later while the drop-down is open.
            comboBox.ItemContainerGenerator.StatusChanged += OnItemContainerGeneratorStatusChanged;
        }

        public void Detach()
        {
            if (comboBox is not null)
            {
                comboBox.ItemContainerGenerator.StatusChanged -= OnItemContainerGeneratorStatusChanged;
            }

            foreach (var item in subscribedItems)
            {
                IsHighlightedDescriptor.RemoveValueChanged(item, OnIsHighlightedChanged);
            }
            subscribedItems.Clear();

            comboBox = null;
            lastPreviewedColor = null;
        }

        private void SubscribeToNewContainers()
        {
            // ContainerFromIndex yields no ComboBoxItem for items whose container does not exist
            // yet; those are skipped here and subscribed on a later ContainersGenerated pass.
            for (int i = 0; i < comboBox!.Items.Count; i++)
            {
                if (comboBox.ItemContainerGenerator.ContainerFromIndex(i) is not ComboBoxItem item) continue;
                if (subscribedItems.Contains(item)) continue;

                IsHighlightedDescriptor.AddValueChanged(item, OnIsHighlightedChanged);
                subscribedItems.Add(item);
            }
        }

        private void OnItemContainerGeneratorStatusChanged(object? sender, EventArgs e)
        {
            if (comboBox?.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                SubscribeToNewContainers();
            }
        }

        private void OnIsHighlightedChanged(object? sender, EventArgs e)
        {
            // Moving the highlight from item A to item B fires for both. Only B, which is now
            // highlighted, gets past this check.
            if (sender is not ComboBoxItem item || !item.IsHighlighted) return;
            if (item.DataContext is not string color) return;
            // Skips a repeat, e.g. "#FF0000" highlighted again right after it was reported.
            if (color == lastPreviewedColor) return;

            lastPreviewedColor = color;
            setPreview(color);
        }
    }
}
