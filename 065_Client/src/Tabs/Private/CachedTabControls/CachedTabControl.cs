/*
 * Caches one ContentPresenter per selected tab in the template's PART_ItemsHolder panel and
 * switches their visibility, instead of swapping a single presenter, so a tab's visual tree
 * survives while it is deselected. UpdateSelectedItem creates a presenter the first time a tab is
 * selected and sets each presenter's visibility, templates and focusability. It runs after the
 * template is applied, after the items change, after a selection change, and once the item
 * containers are first generated. Presenters are matched to items by content reference, and each
 * one stores its TabItem container in Tag so its IsSelected state can be read. Nothing is cached
 * until the template supplies the panel.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Telvonex.Core.Logging;
using CA.Core.Extensions;

namespace Client.Tabs.Private.CachedTabControls
{
    [TemplatePart(Name = "PART_ItemsHolder", Type = typeof(Panel))]
    internal class CachedTabControl : TabControl
    {
        /// <summary>
        /// Null until OnApplyTemplate finds PART_ItemsHolder, and while it is null the presenter
        /// methods return early or yield null.
        /// </summary>
        private Panel itemsHolderPanel;

        public CachedTabControl()
        {
            // Selection can be set before the item containers exist, and GetSelectedTabItem finds
            // no TabItem until they do. This handler reruns UpdateSelectedItem once they are
            // generated.
            ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
        }

        /// <summary>
        /// Looked up by name and null when the template has no such element. The automation peer
        /// reads it.
        /// </summary>
        internal ContentPresenter NavigationContentPresenter { get; private set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            itemsHolderPanel = GetTemplateChild("PART_ItemsHolder") as Panel;
            NavigationContentPresenter = GetTemplateChild("NavigationContentPresenter") as ContentPresenter;

            // Creates the presenter for a selection that was made before the template was applied.
            UpdateSelectedItem();
        }

        /// <summary>
        /// Returns null when nothing is selected or when the selected tab has no cached presenter
        /// yet.
        /// </summary>
        internal ContentPresenter GetSelectedContentPresenter()
        {
            var selectedTab = GetSelectedTabItem();
            if (selectedTab != null)
            {
                return FindChildContentPresenter(selectedTab);
            }

            return null;
        }

        protected override AutomationPeer OnCreateAutomationPeer()
            => new CachedTabControlAutomationPeer(this);

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            // Before the template is applied there are no presenters to prune, and the
            // UpdateSelectedItem call in OnApplyTemplate catches up.
            if (itemsHolderPanel == null)
            {
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset:
                    // Reset drops every cached presenter, so each tab rebuilds its content when it
                    // is next shown. Only the selected tab's presenter is recreated right away.
                    itemsHolderPanel.Children.Clear();
                    UpdateSelectedItem();
                    break;
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                    // OldItems is null for Add, so an addition only refreshes visibility. For
                    // Remove, each removed item's presenter is found by its content and dropped.
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            ContentPresenter cp = FindChildContentPresenter(item);
                            if (cp != null)
                            {
                                itemsHolderPanel.Children.Remove(cp);
                            }
                        }
                    }

                    UpdateSelectedItem();
                    break;
                case NotifyCollectionChangedAction.Replace:
                    throw new NotImplementedException("Replace not implemented yet");
                case NotifyCollectionChangedAction.Move:
                    break;
                default:
                    break;
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event, so selectors inside the tab content also raise
            // it here. Those events are ignored so they don't touch the tab presenters.
            if (e.OriginalSource is not CachedTabControl)
            {
                return;
            }

            try
            {
                // An IndexOutOfRangeException from the base handling is logged and not rethrown,
                // so the presenters are still updated below.
                base.OnSelectionChanged(e);
            }
            catch (IndexOutOfRangeException)
            {
                Log.Error("Failed to change tab");
            }

            UpdateSelectedItem();

            // Marks the event handled so it stops bubbling to ancestors that also handle
            // SelectionChanged.
            e.Handled = true;
        }

        /// <summary>
        /// With ItemsSource binding, SelectedItem is a data object, so the container is looked up
        /// by SelectedIndex. That lookup gives null while the containers are not generated yet.
        /// </summary>
        protected TabItem GetSelectedTabItem()
        {
            object selectedItem = SelectedItem;
            if (selectedItem == null)
            {
                return null;
            }

            TabItem item = selectedItem as TabItem;
            if (item != null)
            {
                return item;
            }

            if (SelectedIndex >= 0)
            {
                item = ItemContainerGenerator.ContainerFromIndex(SelectedIndex) as TabItem;
            }

            return item;
        }

        private void UpdateSelectedItem()
        {
            if (itemsHolderPanel == null)
            {
                return;
            }

            var selectedTabItem = GetSelectedTabItem();
            if (selectedTabItem != null)
            {
                // Presenters are created on first selection, so tabs that are never selected never
                // get one.
                CreateChildContentPresenter(selectedTabItem);
            }

            for (int i = 0; i < itemsHolderPanel.Children.Count; i++)
            {
                // Every child was added by CreateChildContentPresenter, and these casts rely on
                // Tag holding the TabItem container.
                ContentPresenter cp = (ContentPresenter)itemsHolderPanel.Children[i];
                TabItem ti = (TabItem)cp.Tag;
                cp.Visibility = ti.IsSelected ? Visibility.Visible : Visibility.Collapsed;
                if (cp.Visibility == Visibility.Visible)
                {
                    // The shown presenter uses the Selected template, selector and format when
                    // they are set, and falls back to the general ones otherwise.
                    cp.ContentTemplate = SelectedContentTemplate ?? ContentTemplate;
                    cp.ContentTemplateSelector = SelectedContentTemplateSelector ?? ContentTemplateSelector;
                    cp.ContentStringFormat = SelectedContentStringFormat ?? ContentStringFormat;
                    cp.Focusable = true;

                    if (!cp.IsKeyboardFocusWithin)
                    {
                        // Focus moves to the tab header only when it is not already inside the
                        // shown content, so an element inside that content keeps its focus.
                        Keyboard.Focus(ti);
                    }
                }
                else
                {
                    // Hidden presenters revert to the general template and cannot take focus, so
                    // keyboard navigation skips their cached content.
                    cp.ContentTemplate = ContentTemplate;
                    cp.ContentTemplateSelector = ContentTemplateSelector;
                    cp.ContentStringFormat = ContentStringFormat;
                    cp.Focusable = false;
                }
            }
        }

        private void CreateChildContentPresenter(object item)
        {
            if (item == null)
            {
                return;
            }

            ContentPresenter cp = FindChildContentPresenter(item);

            if (cp != null)
            {
                return;
            }

            // Content is the TabItem's content or the data item itself, which is what
            // FindChildContentPresenter compares against later. The presenter starts collapsed,
            // and the visibility loop in UpdateSelectedItem then shows it.
            cp = new ContentPresenter
            {
                Content = (item is TabItem tabItem) ? tabItem.Content : item,
                ContentTemplate = SelectedContentTemplate ?? ContentTemplate,
                ContentTemplateSelector = SelectedContentTemplateSelector ?? ContentTemplateSelector,
                ContentStringFormat = SelectedContentStringFormat ?? ContentStringFormat,
                Visibility = Visibility.Collapsed,
                Tag = (item as TabItem) ?? ItemContainerGenerator.ContainerFromItem(item)
            };

            itemsHolderPanel.Children.Add(cp);
        }

        private ContentPresenter FindChildContentPresenter(object data)
        {
            // Presenters hold the tab's content, not the TabItem, so a TabItem is unwrapped before
            // comparing. Matching is by reference, and null content finds nothing.
            if (data is TabItem tabItem)
            {
                data = tabItem.Content;
            }

            if (data == null)
            {
                return null;
            }

            var children = itemsHolderPanel?.Children;

            if (children == null)
            {
                return null;
            }

            return children.Cast<ContentPresenter>().FirstOrDefault(cp => cp.Content == data);
        }

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
            {
                return;
            }

            // Unsubscribes after the first completed generation, so later regenerations do not run
            // this again.
            ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
            UpdateSelectedItem();
        }
    }
}
