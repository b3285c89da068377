/*
 * Keeps each configuration-menu group expander's open state in step with the navigation view
 * model. A group is expanded when the user opened it by hand, when filter text is set, or when it
 * holds the current configuration item. Manual openings go into a static list that every instance
 * shares, so they last until the user collapses the group. The view model's PropertyChanged
 * subscription is made on Loaded, dropped on Unloaded, and moved when the view model changes while
 * loaded.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Tab.Private
{
  /// <summary>
  /// Ensures that:
  /// - When a filter is applied all matching items are expanded
  /// - When a filter is removed the active item group is expanded
  /// - When clicking on user specified expandes (and there are no filters applied)
  /// Expanders can be toggled by choice as long as there is a user interaction with the expander
  /// the state of the expander retains until the app is restarted or a filter or highlighted item is selected in the tree
  /// </summary>
  internal class ExpanderBehavior : BehaviorBase<Expander>
  {
    private static readonly DependencyProperty GroupNameProperty =
      DependencyProperty.Register(
        nameof(GroupName),
        typeof(string),
        typeof(ExpanderBehavior));

    private static readonly DependencyProperty NavigationViewModelProperty =
      DependencyProperty.Register(
        nameof(NavigationViewModel),
        typeof(ConfigurationTabViewModel),
        typeof(ExpanderBehavior),
        new FrameworkPropertyMetadata(NavigationViewModelChanged));

    /// <summary>
    /// Group names opened by hand, shared by every expander for the life of the process; the
    /// Contains check in OnExpanded keeps each name unique.
    /// </summary>
    private static readonly IList<string> ManuallyExpandedGroups = new List<string>();

    /// <summary>
    /// True while UpdateIsExpanded sets IsExpanded, so the Expanded event this raises is not
    /// recorded as a user click.
    /// </summary>
    private bool isUpdatingExpansion;

    public ConfigurationTabViewModel NavigationViewModel
    {
      get => (ConfigurationTabViewModel)GetValue(NavigationViewModelProperty);
      set => SetValue(NavigationViewModelProperty, value);
    }

    public string GroupName
    {
      get => (string)GetValue(GroupNameProperty);
      set => SetValue(GroupNameProperty, value);
    }

    protected override void Initialize()
    {
      base.Initialize();

      AssociatedObject.Loaded += OnLoaded;
      AssociatedObject.Unloaded += OnUnloaded;
      AssociatedObject.Expanded += OnExpanded;
      AssociatedObject.Collapsed += OnCollapsed;

      // An element that is already loaded will not raise Loaded again, so the handler is run
      // directly to subscribe and set the first state.
      if (AssociatedObject.IsLoaded)
      {
        OnLoaded(this, new RoutedEventArgs());
      }
    }

    protected override void Uninitialize()
    {
      base.Uninitialize();

      AssociatedObject.Loaded -= OnLoaded;
      AssociatedObject.Unloaded -= OnUnloaded;
      AssociatedObject.Expanded -= OnExpanded;
      AssociatedObject.Collapsed -= OnCollapsed;
    }

    private void OnCollapsed(object sender, RoutedEventArgs e)
    {
      // Collapses while a filter is active or before loading are not user choices. A collapse made
      // by UpdateIsExpanded only happens for a group that is absent from the list, so the Remove
      // has no effect then.
      if (!string.IsNullOrWhiteSpace(NavigationViewModel?.Filter) || !AssociatedObject.IsLoaded)
      {
        return;
      }

      ManuallyExpandedGroups.Remove(GroupName);
    }

    private void OnExpanded(object sender, RoutedEventArgs e)
    {
      if (!string.IsNullOrWhiteSpace(NavigationViewModel?.Filter) || !AssociatedObject.IsLoaded || isUpdatingExpansion)
      {
        return;
      }

      if (!ManuallyExpandedGroups.Contains(GroupName))
      {
        ManuallyExpandedGroups.Add(GroupName);
      }
    }

    private void UpdateIsExpanded()
    {
      Dispatcher.Invoke(
        () =>
        {
          // Without a view model, or before loading, there is nothing to compare against, so the
          // current state is kept.
          if (NavigationViewModel is null || !AssociatedObject.IsLoaded)
          {
            return;
          }

          isUpdatingExpansion = true;
          try
          {
            // Example: with an empty filter, no manual entries and the current item in group X,
            // only the expander whose GroupName is X opens.
            AssociatedObject.IsExpanded = ManuallyExpandedGroups.Contains(GroupName)
              || !string.IsNullOrWhiteSpace(NavigationViewModel?.Filter)
              || NavigationViewModel.CurrentConfigurationItem?.Group == GroupName;
          }
          finally
          {
            isUpdatingExpansion = false;
          }
        });
    }

    private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
    {
      if (NavigationViewModel is not null)
      {
        NavigationViewModel.PropertyChanged += OnNavigationViewModelPropertyChanged;
      }

      UpdateIsExpanded();
    }

    private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
    {
      if (NavigationViewModel is not null)
      {
        NavigationViewModel.PropertyChanged -= OnNavigationViewModelPropertyChanged;
      }
    }

    private void OnNavigationViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(ConfigurationTabViewModel.CurrentConfigurationItem)
        || e.PropertyName == nameof(ConfigurationTabViewModel.Filter))
      {
        UpdateIsExpanded();
      }
    }

    private static void NavigationViewModelChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      // Before loading, OnLoaded subscribes to whatever view model is set by then, so nothing is
      // done here.
      if (o is not ExpanderBehavior behavior || behavior.AssociatedObject?.IsLoaded != true)
      {
        return;
      }

      var newVm = e.NewValue as ConfigurationTabViewModel;
      var oldVm = e.OldValue as ConfigurationTabViewModel;

      if (oldVm is not null)
      {
        oldVm.PropertyChanged -= behavior.OnNavigationViewModelPropertyChanged;
      }

      if (newVm is not null)
      {
        newVm.PropertyChanged += behavior.OnNavigationViewModelPropertyChanged;
      }

      behavior.UpdateIsExpanded();
    }
  }
}
