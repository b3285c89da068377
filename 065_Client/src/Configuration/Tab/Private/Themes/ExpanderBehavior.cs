/*
 * Attached to a WPF Expander for one configuration group, it keeps IsExpanded in step with a
 * ConfigurationTabViewModel. The group opens when the user expanded it earlier, when a filter text
 * is entered, or when the current configuration item belongs to it. Manual expansions are recorded
 * by group name in a static list shared by every instance, so they outlast a single Expander.
 * While the Expander is loaded the behavior listens to the view model's PropertyChanged, and a new
 * NavigationViewModel value moves that subscription to the new model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Tab.Private.Themes
{
    internal class ExpanderBehavior : BehaviorBase<Expander>
    {
        /// <summary>
        /// Shared by all instances and keyed by GroupName; OnExpanded adds a name at most once and
        /// OnCollapsed removes it.
        /// </summary>
        private static readonly IList<string> ManuallyExpandedGroups = new List<string>();
        /// <summary>
        /// True while UpdateIsExpanded sets IsExpanded, so OnExpanded does not record that change
        /// as a manual expansion.
        /// </summary>
        private bool isUpdatingExpansion;
        /// <summary>
        /// Changes run NavigationViewModelChanged, which moves the PropertyChanged subscription
        /// from the old model to the new one.
        /// </summary>
        private static readonly DependencyProperty NavigationViewModelProperty =
            DependencyProperty.Register("NavigationViewModel", typeof(ConfigurationTabViewModel), typeof(ExpanderBehavior), new FrameworkPropertyMetadata(NavigationViewModelChanged));

        private static readonly DependencyProperty GroupNameProperty =
            DependencyProperty.Register("GroupName", typeof(string), typeof(ExpanderBehavior));

        public ConfigurationTabViewModel NavigationViewModel
        {
            get { return (ConfigurationTabViewModel) GetValue(NavigationViewModelProperty); }
            set { SetValue(NavigationViewModelProperty, value); }
        }

        public string GroupName
        {
            get { return (string) GetValue(GroupNameProperty); }
            set { SetValue(GroupNameProperty, value); }
        }

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.Unloaded += OnUnloaded;
            AssociatedObject.Expanded += OnExpanded;
            AssociatedObject.Collapsed += OnCollapsed;

            // An Expander that is already loaded raises no Loaded event, so the load handling runs
            // here at once.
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
            // Only bookkeep group contraction/expansion when filter is empty and when user explicitly do it
            if (!string.IsNullOrWhiteSpace(NavigationViewModel?.Filter) || !AssociatedObject.IsLoaded)
            {
                return;
            }

            // No isUpdatingExpansion check is needed here: the code only collapses a group when
            // its name is absent from the list, so this removal then does nothing.
            ManuallyExpandedGroups.Remove(GroupName);
        }

        private void OnExpanded(object sender, RoutedEventArgs e)
        {
            // Only bookkeep group contraction/expansion when filter is empty and when user explicitly do it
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
            // Dispatcher.Invoke runs the update synchronously on the Expander's dispatcher thread.
            Dispatcher.Invoke(() =>
            {
                if (NavigationViewModel == null || !AssociatedObject.IsLoaded)
                {
                    return;
                }
                isUpdatingExpansion = true;
                try
                {
                    // Example: with the filter "net" every group opens; with an empty filter, a
                    // group opens only if it is listed as manually expanded or holds the current
                    // item.
                    AssociatedObject.IsExpanded =
                        ManuallyExpandedGroups.Contains(GroupName) ||
                        !string.IsNullOrWhiteSpace(NavigationViewModel?.Filter) ||
                        NavigationViewModel.CurrentConfigurationItem?.Group == GroupName;
                }
                finally
                {
                    isUpdatingExpansion = false;
                }
            });
        }

        /// <summary>
        /// Subscribes to the current view model, then applies the expansion rule once.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            if (NavigationViewModel != null)
            {
                NavigationViewModel.PropertyChanged += OnNavigationViewModelPropertyChanged;
            }

            UpdateIsExpanded();
        }

        /// <summary>
        /// Removes the subscription made in OnLoaded, so an unloaded Expander stops reacting to the
        /// view model.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            if (NavigationViewModel != null)
            {
                NavigationViewModel.PropertyChanged -= OnNavigationViewModelPropertyChanged;
            }
        }

        private void OnNavigationViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two properties feed the expansion rule; their names are compared as
            // strings.
            if (e.PropertyName == "CurrentConfigurationItem" || e.PropertyName == "Filter")
            {
                UpdateIsExpanded();
            }
        }

        private static void NavigationViewModelChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var behavior = o as ExpanderBehavior;
            // Before load nothing is hooked, and OnLoaded subscribes to whatever view model is set
            // by then.
            if (behavior == null || behavior.AssociatedObject?.IsLoaded != true)
            {
                return;
            }
            var newNavigationViewModel = e.NewValue as ConfigurationTabViewModel;
            var oldNavigationViewModel = e.OldValue as ConfigurationTabViewModel;

            if (oldNavigationViewModel != null)
            {
                oldNavigationViewModel.PropertyChanged -= behavior.OnNavigationViewModelPropertyChanged;
            }
            if (newNavigationViewModel != null)
            {
                newNavigationViewModel.PropertyChanged += behavior.OnNavigationViewModelPropertyChanged;
            }
            behavior.UpdateIsExpanded();
        }
    }
}
