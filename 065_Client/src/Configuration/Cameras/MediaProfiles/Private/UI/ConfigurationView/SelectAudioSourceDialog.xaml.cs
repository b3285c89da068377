/*
 * Code-behind for a dialog that picks an audio source and, in tree mode, a set of tree targets.
 * Tree selection events are copied into the view model's SelectedTargets and then widened to each
 * target's descendants. On load, the last selected tree node is scrolled into view. The static
 * Settings, built from GetColumnSettings, holds the columns of the source list.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.Core.Threading;
using Client.Common.RenderWindow;
using Client.Common.UI.Controls.TreeView;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI.ConfigurationView
{
    public partial class SelectAudioSourceDialog : ChromeWindow
    {
        /// <summary>
        /// Settings is shared by every instance, and the factory is given GetColumnSettings as a
        /// delegate, not as its result.
        /// </summary>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<SelectAudioSourceDialog>(GetColumnSettings);

        public SelectAudioSourceDialog()
        {
            InitializeComponent();
        }

        private static DialogSettings GetColumnSettings()
        {
            DialogSettings settings = new DialogSettings();
            // Each column is keyed by a property name through nameof. The input/output key comes
            // from the dialog view model, not from AudioSourceViewModel.
            settings.Register(nameof(AudioSourceViewModel.Name), DefaultColumnWidths.AudioSourceName, true);
            settings.Register(nameof(SelectAudioSourceDialogViewModel.AudioInputOutput), DefaultColumnWidths.AudioSourceInputOutput, true);
            settings.Register(nameof(AudioSourceViewModel.MacAddress), DefaultColumnWidths.AudioSourceMacAddress, true);
            settings.Register(nameof(AudioSourceViewModel.Model), DefaultColumnWidths.AudioSourceModel, true);
            return settings;
        }

        private void OnTreeSelectionChanged(object sender, EventArgs<MultiSelectTreeViewSelectionAction> e)
        {
            // The tree's selection (its own get-only SelectedItems) is handed to SelectedTargets, which OK reads, the
            // way the tree makes it: a click starts it anew, a Ctrl+click adds its item or takes it out.
            if (DataContext is SelectAudioSourceDialogViewModel selection)
            {
                var targets = selection.SelectedTargets;
                var clicked = audioManagerTargetTreeView.SelectedItem as AudioManagerTargetTreeItemViewModel;
                if (e.Data == MultiSelectTreeViewSelectionAction.Added)
                {
                    // A click without Ctrl replaces the whole set, so only the clicked item and
                    // the descendants added below remain.
                    if ((Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)
                        targets.Clear();
                    if (clicked != null && !targets.Contains(clicked))
                        targets.Add(clicked);
                }
                else if (clicked != null && !audioManagerTargetTreeView.SelectedItems.Contains(clicked))
                {
                    targets.Remove(clicked);
                }
            }

            // After any addition, descendants of every selected target are added too. For example,
            // clicking a parent with two children leaves three entries.
            if (e.Data == MultiSelectTreeViewSelectionAction.Added && DataContext is SelectAudioSourceDialogViewModel viewModel)
                viewModel.CascadeChildSelection();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var selectedItems = audioManagerTargetTreeView.SelectedItems;
            if (selectedItems?.Count > 0)
            {
                // The last entry of SelectedItems is the one scrolled to. For any other item type
                // the cast gives null, and nothing scrolls.
                var lastSelected = selectedItems[selectedItems.Count - 1] as AudioManagerTargetTreeItemViewModel;
                if (lastSelected != null)
                {
                    var visualChild = DataBindingHelper.FindVisualChild<TreeViewItem>(audioManagerTargetTreeView, lastSelected);
                    visualChild?.BringIntoView();
                }
            }
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            // The search text is emptied when closing starts, even if the close is later
            // cancelled.
            audioSourceSearchBox.Text = string.Empty;
        }
    }
}
