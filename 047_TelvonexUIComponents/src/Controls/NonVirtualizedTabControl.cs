/*
 * Keeps one ContentPresenter per tab alive inside the template's PART_ItemsHolder panel and makes
 * only the presenters of selected tabs visible. CreateChildren builds presenters when the template
 * is applied, on the first Loaded event, and when the item container generator finishes.
 * OnItemsChanged adds or removes presenters as the item collection changes. Each presenter and its
 * tab container refer to each other through Tag: UpdateSelectedItem reads the presenter's Tag to
 * choose its visibility, and the tab item automation peer reads the container's Tag to reach the
 * tab's content.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using ContainerPanel = System.Windows.Controls.Panel;

namespace Telvonex.UI.Components.Controls;

/// <summary>
///   TabControl implementation which does not rely on virtualization.
/// </summary>
[TemplatePart(Name = ItemsHolderName, Type = typeof(ContainerPanel))]
public class NonVirtualizedTabControl : TabControl
{
  /// <summary>
  /// Defaults to true. The callback pushes a change to every existing presenter, and presenters
  /// created later copy the current value.
  /// </summary>
  public static readonly DependencyProperty IsContentEnabledProperty =
    DependencyProperty.Register(
      nameof(IsContentEnabled),
      typeof(bool),
      typeof(NonVirtualizedTabControl),
      new PropertyMetadata(true, IsContentEnabledChangedCallback));

  private const string ItemsHolderName = "PART_ItemsHolder";
  /// <summary>
  /// Stays null until OnApplyTemplate finds a Panel named PART_ItemsHolder; most methods do nothing
  /// while it is null.
  /// </summary>
  private ContainerPanel? itemsHolder;

  /// <summary>
  /// The StatusChanged subscription covers data items whose TabItem containers do not exist yet
  /// when presenters are first built.
  /// </summary>
  public NonVirtualizedTabControl()
  {
    ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
    Loaded += HandleLoaded;
  }

  static NonVirtualizedTabControl()
  {
    DefaultStyleKeyProperty.OverrideMetadata(typeof(NonVirtualizedTabControl),
      new FrameworkPropertyMetadata(typeof(NonVirtualizedTabControl)));
  }

  public bool IsContentEnabled
  {
    get => (bool) GetValue(IsContentEnabledProperty);
    set => SetValue(IsContentEnabledProperty, value);
  }

  /// <summary>
  /// The holder must be found before presenters are created, and presenters must exist before their
  /// visibility can be set.
  /// </summary>
  public override void OnApplyTemplate()
  {
    base.OnApplyTemplate();
    itemsHolder = GetTemplateChild(ItemsHolderName) as ContainerPanel;
    CreateChildren();
    UpdateSelectedItem();
  }

  protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
  {
    base.OnItemsChanged(e);
    // Changes made before a template supplies the holder are ignored, because OnApplyTemplate
    // later builds presenters from the full Items list.
    if (itemsHolder == null)
      return;

    switch (e.Action)
    {
      // A Reset event carries no item list, so all presenters are dropped and rebuilt from Items.
      case NotifyCollectionChangedAction.Reset:
        itemsHolder.Children.Clear();
        CreateChildren();
        break;

      case NotifyCollectionChangedAction.Add:
        foreach (var item in e.NewItems!)
          CreateAndAddChildContentPresenterIfNecessary(item);

        break;

      // Presenters are found by content, so removing an item removes the presenter showing that
      // item.
      case NotifyCollectionChangedAction.Remove:
        if (e.OldItems != null)
        {
          foreach (var item in e.OldItems)
            if (FindChildContentPresenter(item) is { } contentPresenter)
              itemsHolder.Children.Remove(contentPresenter);
        }

        break;

      // A Replace is handled as a removal of the old items followed by an addition of the new
      // ones.
      case NotifyCollectionChangedAction.Replace:
        if (e.OldItems != null)
        {
          foreach (var item in e.OldItems)
            if (FindChildContentPresenter(item) is { } contentPresenter)
              itemsHolder.Children.Remove(contentPresenter);
        }

        if (e.NewItems != null)
        {
          foreach (var item in e.NewItems)
            CreateAndAddChildContentPresenterIfNecessary(item);
        }

        break;

      // Presenters are looked up by content rather than by position, so their order in the panel
      // does not need to change.
      case NotifyCollectionChangedAction.Move:
        break;

      default: throw new ArgumentOutOfRangeException($"Unknown action '{e.Action}'");
    }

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

  /// <summary>
  /// Unsubscribes at once so that only the first Loaded event rebuilds every presenter from
  /// scratch.
  /// </summary>
  private void HandleLoaded(object sender, RoutedEventArgs e)
  {
    Loaded -= HandleLoaded;
    if (itemsHolder == null)
      return;

    itemsHolder.Children.Clear();
    CreateChildren();
    UpdateSelectedItem();
  }

  private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
  {
    // Any status other than ContainersGenerated leaves the handler subscribed, so it waits for a
    // later status change.
    if (ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
      return;

    // This handler runs once per subscription and creates presenters that waited for containers;
    // OnItemsChanged and OnSelectionChanged keep visibility current after that.
    ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
    if (itemsHolder != null)
      CreateChildren();
    UpdateSelectedItem();
  }

  /// <summary>
  /// Shows a presenter only when its Tag is a TabItem whose IsSelected is true. Every other
  /// presenter is set to Hidden rather than removed, so its visual tree stays in the holder between
  /// selections.
  /// </summary>
  private void UpdateSelectedItem()
  {
    if (itemsHolder == null)
      return;

    foreach (ContentPresenter cp in itemsHolder.Children)
    {
      var tabItem = cp.Tag as TabItem;

      // it can happen that more than one items are selected in a TabControl,
      // probably it will be better to store just one selected item to improve
      // performance, however that would require replacing Binding on TabItem's
      // IsSelected property with sth else
      cp.Visibility = tabItem?.IsSelected ?? false ? Visibility.Visible : Visibility.Hidden;
    }
  }

  /// <summary>
  /// Items whose presenter already exists are skipped, so repeated calls do not duplicate
  /// presenters.
  /// </summary>
  private void CreateChildren()
  {
    foreach (var item in Items)
      CreateAndAddChildContentPresenterIfNecessary(item);
  }

  private void CreateAndAddChildContentPresenterIfNecessary(object item)
  {
    if (item == null)
      return;

    var cp = FindChildContentPresenter(item);
    // A presenter counts as created only once its Tag holds a container.
    if (cp?.Tag != null)
      // already created
      return;

    // either a TabItem or a UIElement. The former if we're bound, the latter if we're not.
    var tabItem = item as TabItem;
    // For a data item whose container is not generated yet, creation waits for the generator,
    // because the container's Tag is written below.
    var container = tabItem ?? (FrameworkElement) ItemContainerGenerator.ContainerFromItem(item);
    // The container is not generated yet. The handler is removed before it is added again so that
    // only one subscription is ever active.
    if (container == null)
    {
      ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
      ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
      return;
    }

    // The template, selector and string format are taken from the control's Selected* values at
    // this moment. The presenter starts Hidden until UpdateSelectedItem runs.
    var presenter = new ContentPresenter
    {
      Content = tabItem != null ? tabItem.Content : item,
      ContentTemplate = SelectedContentTemplate,
      ContentTemplateSelector = SelectedContentTemplateSelector,
      ContentStringFormat = SelectedContentStringFormat,
      IsEnabled = IsContentEnabled,
      Visibility = Visibility.Hidden,
      Tag = container
    };

    cp = presenter;
    // Links both ways: UpdateSelectedItem reads the presenter's Tag, and the tab item automation
    // peer reads the container's Tag.
    container.Tag = cp;

    // Assumes the holder has been found.
    itemsHolder!.Children.Add(cp);
  }

  /// <summary>
  /// Compares by reference against each presenter's Content and returns the first match. A TabItem
  /// with null Content yields null.
  /// </summary>
  private ContentPresenter? FindChildContentPresenter(object obj)
  {
    var data = obj is TabItem tabItem ? tabItem.Content : obj;
    if (data != null)
    {
      return itemsHolder?.Children.Cast<ContentPresenter>().FirstOrDefault(cp => cp.Content == data);
    }

    return null;
  }

  /// <summary>
  /// Only the new value is applied; presenters outside the holder are not touched.
  /// </summary>
  private static void IsContentEnabledChangedCallback(
    DependencyObject dependencyObject,
    DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
  {
    if (dependencyObject is NonVirtualizedTabControl tabControl &&
        tabControl.itemsHolder != null)
    {
      foreach (var child in tabControl.itemsHolder.Children)
      {
        // use traditional cast here instead of "as",
        // because children collection will only contain ContentPresenters.
        ((ContentPresenter) child).IsEnabled = (bool) dependencyPropertyChangedEventArgs.NewValue;
      }
    }
  }

  /// <summary>
  /// Replaces each tab item peer so that the content hosted in the holder panel shows up under its
  /// tab.
  /// </summary>
  private class NonVirtualizedTabControlAutomationPeer : TabControlAutomationPeer
  {
    public NonVirtualizedTabControlAutomationPeer(NonVirtualizedTabControl owner)
      : base(owner)
    {
    }

    /// <summary>
    /// This property is never assigned, so it always reports false.
    /// </summary>
    protected override bool IsVirtualized { get; }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
      return AutomationControlType.Tab;
    }

    protected override string GetClassNameCore()
    {
      return nameof(NonVirtualizedTabControl);
    }

    /// <summary>
    /// Builds a NonVirtualizedTabItemAutomationPeer from the Item of each peer that the base class
    /// returns. A null result from the base class becomes an empty list.
    /// </summary>
    protected override List<AutomationPeer> GetChildrenCore()
    {
      var childrenFromLogicalParent = base.GetChildrenCore() ?? [];
      var treeViewItemPeers = new List<AutomationPeer>();

      foreach (TabItemAutomationPeer? peer in childrenFromLogicalParent)
      {
        var treeViewItemPeer = new NonVirtualizedTabItemAutomationPeer(peer!.Item, this);
        treeViewItemPeers.Add(treeViewItemPeer);
      }

      return treeViewItemPeers;
    }

    /// <summary>
    /// Walks the visual tree depth-first. An element that yields a peer is passed to the callback
    /// and is not searched further. Any other node is searched recursively. A callback that returns
    /// true stops the walk, and that true is passed back up through every level.
    /// </summary>
    internal static bool IterateChildAutomationPeers(
      DependencyObject parent,
      Func<AutomationPeer, bool> callback)
    {
      if (parent == null)
        return false;

      var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
      var haltIteration = false;

      for (var i = 0; i < childrenCount && !haltIteration; i++)
      {
        var child = VisualTreeHelper.GetChild(parent, i);
        switch (child)
        {
          case UIElement uiElement when
            UIElementAutomationPeer.CreatePeerForElement(uiElement) is { } peer:
            haltIteration = callback(peer);
            break;

          case UIElement3D uiElement3D when
            UIElement3DAutomationPeer.CreatePeerForElement(uiElement3D) is { } peer:
            haltIteration = callback(peer);
            break;

          default:
            haltIteration = IterateChildAutomationPeers(child, callback);
            break;
        }
      }

      return haltIteration;
    }
  }

  private class NonVirtualizedTabItemAutomationPeer : TabItemAutomationPeer
  {
    /// <summary>
    /// Holds the item that this peer represents, which is either a data item or a TabItem that acts
    /// as its own container.
    /// </summary>
    private readonly object rawItem;

    public NonVirtualizedTabItemAutomationPeer(
      object owner,
      NonVirtualizedTabControlAutomationPeer tabControlAutomationPeer)
      : base(owner, tabControlAutomationPeer)
    {
      rawItem = owner;
    }


    /// <summary>
    /// The content presenter lives in the holder panel, not under the TabItem. Its peers are
    /// therefore appended after the peers of the TabItem's own visual tree.
    /// </summary>
    protected override List<AutomationPeer>? GetChildrenCore()
    {
      if (GetUIElement() is not TabItem treeViewItem)
        return null;

      var cp = treeViewItem!.Tag as FrameworkElement;
      var children = new List<AutomationPeer>();

      NonVirtualizedTabControlAutomationPeer.IterateChildAutomationPeers(
        treeViewItem,
        peer =>
        {
          children.Add(peer);
          return false;
        });

      // When the Tag is null, IterateChildAutomationPeers returns false at once, and only the
      // TabItem's own peers are listed.
      NonVirtualizedTabControlAutomationPeer.IterateChildAutomationPeers(
        cp!,
        peer =>
        {
          children.Add(peer);
          return false;
        });

      return children;
    }

    /// <summary>
    /// Returns the TabItem itself when the item is its own container, and otherwise asks the
    /// generator. It returns null when the owner is not an ItemsControl or when the item is unset.
    /// </summary>
    private UIElement? GetUIElement()
    {
      var tabControl = ItemsControlAutomationPeer?.Owner as ItemsControl;
      if (tabControl == null)
        return null;

      if (rawItem == DependencyProperty.UnsetValue)
        return null;

      if (!tabControl.IsItemItsOwnContainer(rawItem))
        return tabControl.ItemContainerGenerator.ContainerFromItem(rawItem) as UIElement;

      return rawItem as UIElement;
    }
  }
}
