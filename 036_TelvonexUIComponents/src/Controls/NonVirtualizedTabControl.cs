/*
 * A TabControl that keeps one ContentPresenter per tab inside the template panel PART_ItemsHolder.
 * Tabs are switched by toggling Visibility, so every tab's content stays in the visual tree while
 * hidden. Presenters are built when the template is applied, on the first Loaded, and when item
 * containers are first generated. OnItemsChanged then keeps them in step with Items. After each
 * change, UpdateSelectedItem shows only the presenter whose tagged TabItem is selected. Presenter
 * and container point at each other through Tag. The nested automation peers use that link to
 * report each tab's content, including tabs that are not selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Telvonex.UI.Components.Controls
{
    /// <summary>
    /// Every presenter method returns early while this panel is missing, so a template without it
    /// shows no tab content through this control.
    /// </summary>
    [TemplatePart(Name = ItemsHolderName, Type = typeof(Panel))]
    public class NonVirtualizedTabControl : TabControl
    {
        /// <summary>
        /// Registered in the static constructor with a default of true; changes are pushed to all
        /// existing presenters.
        /// </summary>
        public static readonly DependencyProperty IsContentEnabledProperty;

        private const string ItemsHolderName = "PART_ItemsHolder";
        /// <summary>
        /// Null until OnApplyTemplate finds a Panel under the template part name.
        /// </summary>
        private Panel itemsHolder;

        public NonVirtualizedTabControl()
        {
            // Both handlers unsubscribe themselves: Loaded on its first call, and StatusChanged
            // once containers have been generated. Each rebuild therefore happens at most once per
            // instance.
            ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
            Loaded += HandleLoaded;
        }

        static NonVirtualizedTabControl()
        {
            IsContentEnabledProperty = DependencyProperty.Register("IsContentEnabled", typeof(bool), typeof(NonVirtualizedTabControl), new PropertyMetadata(true, IsContentEnabledChangedCallback));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NonVirtualizedTabControl), new FrameworkPropertyMetadata(typeof(NonVirtualizedTabControl)));
        }

        public bool IsContentEnabled
        {
            get
            {
                return (bool)GetValue(IsContentEnabledProperty);
            }
            set
            {
                SetValue(IsContentEnabledProperty, value);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The "as" cast leaves the field null if the part is missing or is not a Panel.
            itemsHolder = GetTemplateChild(ItemsHolderName) as Panel;
            // CreateChildren skips items that already have a tagged presenter, so calling it after
            // other rebuilds does not duplicate content.
            CreateChildren();
            UpdateSelectedItem();
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            // Changes made before the template exists are ignored. OnApplyTemplate later builds
            // presenters from the full Items collection.
            if (itemsHolder == null)
            {
                return;
            }

            switch (e.Action)
            {
                // Reset carries no item lists, so all presenters are discarded and rebuilt from
                // Items.
                case NotifyCollectionChangedAction.Reset:
                    itemsHolder.Children.Clear();
                    CreateChildren();
                    break;

                case NotifyCollectionChangedAction.Add:
                    // Presenters are matched to items by content, so an item whose content already
                    // has a tagged presenter is not added twice.
                    foreach (object item in e.NewItems)
                    {
                        CreateAndAddChildContentPresenterIfNecessary(item);
                    }
                    break;

                // A removed item's presenter is found by content and taken out of the panel, so
                // the content leaves the visual tree.
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (object item in e.OldItems)
                        {
                            ContentPresenter contentPresenter = FindChildContentPresenter(item);
                            if (contentPresenter != null)
                            {
                                itemsHolder.Children.Remove(contentPresenter);
                            }
                        }
                    }
                    break;

                // Handled as a Remove of the old items followed by an Add of the new ones.
                case NotifyCollectionChangedAction.Replace:
                    if (e.OldItems != null)
                    {
                        foreach (object item in e.OldItems)
                        {
                            ContentPresenter contentPresenter = FindChildContentPresenter(item);
                            if (contentPresenter != null)
                            {
                                itemsHolder.Children.Remove(contentPresenter);
                            }
                        }
                    }
                    if (e.NewItems != null)
                    {
                        foreach (object item in e.NewItems)
                        {
                            CreateAndAddChildContentPresenterIfNecessary(item);
                        }
                    }
                    break;

                // Move leaves the presenters untouched; their order in the panel does not follow
                // the order of Items.
                case NotifyCollectionChangedAction.Move:
                    break;

                default:
                    // Any action not listed above throws.
                    throw new ArgumentOutOfRangeException(string.Format("Unknown action '{0}'", e.Action));
            }

            // New presenters start Hidden, so visibility is re-evaluated after every handled
            // change.
            UpdateSelectedItem();
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            UpdateSelectedItem();
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new NonVirtualizedTabControlAutomationPeer(this);
        }

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            Loaded -= HandleLoaded;

            if (itemsHolder == null)
            {
                return;
            }

            // Discards whatever OnApplyTemplate built and creates every presenter again, now that
            // the control is loaded.
            itemsHolder.Children.Clear();
            CreateChildren();
            UpdateSelectedItem();
        }

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // Intermediate generator states are ignored; only the first ContainersGenerated
            // triggers the rebuild.
            if (ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
            {
                return;
            }

            ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
            CreateChildren();
            UpdateSelectedItem();
        }

        private void UpdateSelectedItem()
        {
            if (itemsHolder == null)
            {
                return;
            }

            foreach (ContentPresenter contentPresenter in itemsHolder.Children)
            {
                // A presenter whose Tag is not a TabItem, for example one created before its
                // container existed, is always hidden.
                TabItem tabItem = contentPresenter.Tag as TabItem;

                // Hidden rather than Collapsed keeps unselected content measured and laid out
                // while it is invisible.
                contentPresenter.Visibility = tabItem != null
                                              && tabItem.IsSelected
                                                  ? Visibility.Visible
                                                  : Visibility.Hidden;
            }
        }

        private void CreateChildren()
        {
            foreach (object item in Items)
            {
                CreateAndAddChildContentPresenterIfNecessary(item);
            }
        }

        /// <summary>
        /// Creates the presenter for one item unless a linked one exists. Items of any type are
        /// accepted; a TabItem contributes its Content, and any other item is shown as-is.
        /// </summary>
        private void CreateAndAddChildContentPresenterIfNecessary(object item)
        {
            if (item == null)
            {
                return;
            }

            ContentPresenter contentPresenter = FindChildContentPresenter(item);
            // A presenter with a null Tag was made before its container existed. It is replaced so
            // the new one gets the container. Example: an item added before generation gets an
            // untagged presenter, which CreateChildren swaps for a tagged one once containers are
            // generated.
            if (contentPresenter?.Tag != null)
            {
                // a content presenter was found and it hasn't been cleaned up yet
                return;
            }

            if (contentPresenter != null)
            {
                itemsHolder.Children.Remove(contentPresenter);
            }

            // Find the data item
            TabItem tabItem = item as TabItem;

            // A TabItem is its own container; for other items the generator is asked, and it may
            // return null if no container exists yet.
            FrameworkElement container = tabItem ?? (FrameworkElement)ItemContainerGenerator.ContainerFromItem(item);

            // Template, selector and string format are copied from the control's Selected* values
            // only at creation. Later changes to them reach only presenters created afterwards.
            contentPresenter = new ContentPresenter
            {
                Content = tabItem != null ? tabItem.Content : item,
                ContentTemplate = SelectedContentTemplate,
                ContentTemplateSelector = SelectedContentTemplateSelector,
                ContentStringFormat = SelectedContentStringFormat,
                IsEnabled = IsContentEnabled,
                Visibility = Visibility.Hidden,
                Tag = container
            };

            // Remember the ContentPresenter so that we can delete it in case the item is removed
            if (container != null)
            {
                // The automation peer for the tab reads this Tag to find the tab's content. Any
                // earlier Tag on the container is overwritten.
                container.Tag = contentPresenter;
            }

            itemsHolder.Children.Add(contentPresenter);
        }

        /// <summary>
        /// Returns the first presenter whose Content is the item's content. It returns null when
        /// that content is null or before the panel exists.
        /// </summary>
        private ContentPresenter FindChildContentPresenter(object obj)
        {

            var tabItem = obj as TabItem;
            object data = tabItem != null ? tabItem.Content : obj;
            if (data != null)
            {
                // The == on object compares references, so an equal but distinct value does not
                // match.
                return itemsHolder?.Children
                    .Cast<ContentPresenter>()
                    .FirstOrDefault(cp => cp.Content == data);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Pushes the new value to every existing presenter. Presenters created later read
        /// IsContentEnabled when they are built.
        /// </summary>
        private static void IsContentEnabledChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var tabControl = dependencyObject as NonVirtualizedTabControl;
            if (tabControl?.itemsHolder == null)
            {
                return;
            }

            // Every child of the holder is cast to ContentPresenter, so the panel must contain
            // nothing else.
            foreach (object child in tabControl.itemsHolder.Children)
            {
                ((ContentPresenter)child).IsEnabled = (bool)dependencyPropertyChangedEventArgs.NewValue;
            }
        }

        //This prevents a content bug in which the deactive form tab was showing trough the form of the active tab.
        private class NonVirtualizedTabControlAutomationPeer : TabControlAutomationPeer
        {
            /// <summary>
            /// Peer for the tab control that replaces each tab's peer with one that also reports
            /// the tab's hidden content.
            /// </summary>
            public NonVirtualizedTabControlAutomationPeer(NonVirtualizedTabControl owner)
                : base(owner)
            {
            }

            /// <summary>
            /// Never assigned, so it reports false.
            /// </summary>
            protected override bool IsVirtualized { get; }

            /// <summary>
            /// Depth-first walk of the visual tree below the parent. Each element that has an
            /// automation peer is handed to the callback and not descended into, while elements
            /// without a peer are searched through. A true result from the callback or a recursion
            /// stops the walk. The result of the last step is returned, and false is returned for a
            /// null parent.
            /// </summary>
            internal static bool IterateChildAutomationPeers(DependencyObject parent, Func<AutomationPeer, bool> callback)
            {
                if (parent == null)
                {
                    return false;
                }

                var continueEnumeration = false;

                var childCount = VisualTreeHelper.GetChildrenCount(parent);
                for (var i = 0; i < childCount && !continueEnumeration; i++)
                {
                    var child = VisualTreeHelper.GetChild(parent, i);

                    if (child is UIElement element)
                    {
                        // CreatePeerForElement returns the element's existing peer or creates one
                        // from its OnCreateAutomationPeer, and may return null.
                        var peer = UIElementAutomationPeer.CreatePeerForElement(element);
                        if (peer != null)
                        {
                            continueEnumeration = callback(peer);
                            // The found peer reports its own descendants, so the walk does not go
                            // below it.
                            continue;
                        }
                    }
                    else if (child is UIElement3D element3D)
                    {
                        var peer = UIElement3DAutomationPeer.CreatePeerForElement(element3D);
                        if (peer != null)
                        {
                            continueEnumeration = callback(peer);
                            continue;
                        }
                    }

                    // Reached for visuals with no peer, including non-UI elements, so their
                    // children are still searched.
                    continueEnumeration = IterateChildAutomationPeers(child, callback);
                }

                return continueEnumeration;
            }

            protected override AutomationControlType GetAutomationControlTypeCore()
            {
                return AutomationControlType.Tab;
            }

            protected override string GetClassNameCore()
            {
                return "NonVirtualizedTabControl";
            }

            /// <summary>
            /// Wraps each tab peer from the base class in a NonVirtualizedTabItemAutomationPeer for
            /// the same item. Every base child is cast to TabItemAutomationPeer, and a null base
            /// list yields an empty result.
            /// </summary>
            protected override List<AutomationPeer> GetChildrenCore()
            {
                List<AutomationPeer> automationPeers = base.GetChildrenCore();
                if (automationPeers == null)
                {
                    automationPeers = new List<AutomationPeer>();
                }

                List<AutomationPeer> retVal = new List<AutomationPeer>();

                foreach (var item in automationPeers)
                {
                    var automationPeer = new NonVirtualizedTabItemAutomationPeer(((TabItemAutomationPeer)item).Item, this);
                    retVal.Add(automationPeer);
                }

                return retVal;
            }
        }

        //This prevents a content bug in which the deactive form tab was showing trough the form of the active tab.
        private class NonVirtualizedTabItemAutomationPeer : TabItemAutomationPeer
        {
            /// <summary>
            /// The item this peer stands for; it may be a TabItem or a data item whose container
            /// must be looked up.
            /// </summary>
            private readonly object rawItem;

            public NonVirtualizedTabItemAutomationPeer(object owner,
                NonVirtualizedTabControlAutomationPeer tabControlAutomationPeer)
                : base(owner, tabControlAutomationPeer)
            {
                rawItem = owner;
            }

            /// <summary>
            /// Children are the peers found under the TabItem itself followed by those under its
            /// linked presenter. Both callbacks return false, so both trees are walked fully. If
            /// the Tag holds no presenter, the second walk returns at once.
            /// </summary>
            protected override List<AutomationPeer> GetChildrenCore()
            {
                var ownerItem = GetUIElement() as TabItem;
                if (ownerItem == null)
                {
                    return null;
                }

                FrameworkElement contentPresenter = ownerItem.Tag as FrameworkElement;
                List<AutomationPeer> children = new List<AutomationPeer>();

                NonVirtualizedTabControlAutomationPeer.IterateChildAutomationPeers(ownerItem, (peer) => { children.Add(peer); return false; });
                NonVirtualizedTabControlAutomationPeer.IterateChildAutomationPeers(contentPresenter, (peer) => { children.Add(peer); return false; });

                return children;
            }

            /// <summary>
            /// Resolves the TabItem for rawItem through the owning ItemsControl. It returns null
            /// when there is no owner or the item is unset.
            /// </summary>
            private UIElement GetUIElement()
            {
                ItemsControl parent = (ItemsControl)ItemsControlAutomationPeer?.Owner;
                if (parent == null)
                {
                    return null;
                }

                if (rawItem == DependencyProperty.UnsetValue)
                {
                    return null;
                }

                //For Expanded Control, no item container is created, the item is a tab item.
                //For Faceplate, the item is a page view, get the container which is the tab item.
                if (!parent.IsItemItsOwnContainer(rawItem))
                {
                    return parent.ItemContainerGenerator.ContainerFromItem(rawItem) as UIElement;
                }

                return rawItem as UIElement;
            }
        }
    }
}
