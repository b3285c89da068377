/*
 * Opens or closes each navigation group's Expander. A group is expanded when the user opened it by
 * hand, when a search filter is active, or when it holds the current configuration page. Manual
 * openings and closings are recorded in one static list of group names, shared by every instance,
 * so they survive reloads of the view. Expansions the behavior makes itself, and any made while
 * filtering or before loading, are not recorded. It listens to the view model's PropertyChanged
 * only while the Expander is loaded, and recalculates when the current page or the filter changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Workspace.Private.Themes
{
    internal class ExpanderBehavior : BehaviorBase<Expander>
    {
        /// <summary>
        /// The list is static and keyed only by group name, so two expanders with the same
        /// GroupName share one entry; the Contains check keeps it free of duplicates.
        /// </summary>
        private static readonly IList<string> ManuallyExpandedGroups = new List<string>();

        /// <summary>
        /// True while UpdateIsExpanded sets IsExpanded, so the Expanded event this raises is not
        /// taken for a user action.
        /// </summary>
        private bool isUpdatingExpansion;

        private static readonly DependencyProperty NavigationViewModelProperty = DependencyProperty.Register("NavigationViewModel", typeof(IConfigurationControlViewModel), typeof(ExpanderBehavior), new FrameworkPropertyMetadata(NavigationViewModelChanged));
        private static readonly DependencyProperty GroupNameProperty = DependencyProperty.Register("GroupName", typeof(string), typeof(ExpanderBehavior));

        public IConfigurationControlViewModel NavigationViewModel
        {
            get => (IConfigurationControlViewModel)GetValue(NavigationViewModelProperty);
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

            // Loaded does not fire again for an element that is already loaded, so the handler is
            // called directly to subscribe and set the initial state.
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
            // While filtering, every group is forced open, so collapses then say nothing about the
            // user's choice. No isUpdatingExpansion check is needed here: UpdateIsExpanded only
            // collapses a group that is absent from the list, so Remove would find nothing.
            if (!string.IsNullOrWhiteSpace(NavigationViewModel?.Filter) || !AssociatedObject.IsLoaded)
            {
                return;
            }

            ManuallyExpandedGroups.Remove(GroupName);
        }

        private void OnExpanded(object sender, RoutedEventArgs e)
        {
            if (isUpdatingExpansion || !string.IsNullOrWhiteSpace(NavigationViewModel?.Filter) || !AssociatedObject.IsLoaded)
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
            // Invoke runs the update synchronously on the behavior's dispatcher thread,
            // marshalling the call when it comes from another thread.
            Dispatcher.Invoke(() =>
            {
                if (NavigationViewModel is null || !AssociatedObject.IsLoaded)
                {
                    return;
                }

                isUpdatingExpansion = true;
                // The try/finally resets the flag even if setting IsExpanded throws, so later user
                // expansions are still recorded.
                try
                {
                    // Example: the filter is blank, group A is not in the list, and the current
                    // page belongs to A, so A expands; selecting a page in group B then collapses
                    // A unless A was opened by hand.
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
            if (NavigationViewModel != null)
            {
                // The subscription lasts only from Loaded to Unloaded; NavigationViewModelChanged
                // handles a swap of view model in between.
                NavigationViewModel.PropertyChanged += OnNavigationViewModelPropertyChanged;
            }

            UpdateIsExpanded();
        }

        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            if (NavigationViewModel != null)
            {
                NavigationViewModel.PropertyChanged -= OnNavigationViewModelPropertyChanged;
            }
        }

        private void OnNavigationViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only page and filter changes affect the expansion rule; other properties are
            // ignored.
            if (e.PropertyName == nameof(IConfigurationControlViewModel.CurrentConfigurationItem) || e.PropertyName == nameof(IConfigurationControlViewModel.Filter))
            {
                UpdateIsExpanded();
            }
        }

        private static void NavigationViewModelChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // Before loading, nothing is subscribed here; OnLoaded later subscribes to whatever
            // view model is set at that time.
            if (!(o is ExpanderBehavior behavior) || behavior.AssociatedObject?.IsLoaded != true)
            {
                return;
            }

            var newValue = e.NewValue as IConfigurationControlViewModel;
            var oldValue = e.OldValue as IConfigurationControlViewModel;

            if (oldValue != null)
            {
                oldValue.PropertyChanged -= behavior.OnNavigationViewModelPropertyChanged;
            }

            if (newValue != null)
            {
                newValue.PropertyChanged += behavior.OnNavigationViewModelPropertyChanged;
            }

            // Recomputes the expansion right away for the new view model.
            behavior.UpdateIsExpanded();
        }
    }
}
