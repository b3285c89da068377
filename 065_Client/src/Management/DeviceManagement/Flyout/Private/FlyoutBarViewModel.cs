/*
 * Tracks a bar of workspace flyouts: which one is selected, which one is pinned, and whether the
 * flyout panel is open. Selection changes in the collection drive everything. With nothing pinned,
 * selecting an item opens the panel. With an item already pinned, the new selection is pinned as
 * well and the panel closes. Closing clears all pins and the selection; it is triggered by the
 * close command, or by the flyout service's close request, which is only handled between OnLoaded
 * and OnUnloaded.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using Telvonex.UI.Mvvm;

using Client.Common.Flyout;

namespace Client.Management.DeviceManagement.Flyout.Private
{
    internal class FlyoutBarViewModel : ViewModelBase, IFlyoutBarViewModel
    {
        private readonly IFlyoutService flyoutService;
        /// <summary>
        /// How long a closed panel waits before clearing the selection, so that a new selection
        /// made within that window is kept.
        /// </summary>
        private readonly TimeSpan deselectionDelay = TimeSpan.FromMilliseconds(200);

        public FlyoutBarViewModel(IFlyoutService flyoutService)
        {
            this.flyoutService = flyoutService;
            WorkspaceFlyouts = new SelectableCollection<IFlyoutItemViewModel>();
            WorkspaceFlyouts.SelectionChanged += OnSelectionChanged;

            PinFlyoutCommand = new RelayCommand(PinSelectedFlyout);
            CloseFlyoutCommand = new RelayCommand(CloseFlyout);
        }

        public bool IsAllItemsPinned => WorkspaceFlyouts.All(f => f.IsPinned);

        public bool IsFlyoutBarEmpty => !WorkspaceFlyouts.Any();

        public IFlyoutItemViewModel PinnedFlyoutItem
        {
            // Pinned state is stored on the items themselves, and the first pinned item is the one
            // reported. The setter unpins every item before pinning the given one, so after this
            // setter runs at most one item is pinned.
            get => WorkspaceFlyouts.FirstOrDefault(f => f.IsPinned);
            set
            {
                foreach (var item in WorkspaceFlyouts)
                {
                    item.IsPinned = false;
                }

                if (value is not null)
                {
                    value.IsPinned = true;
                }
            }
        }

        public SelectableCollection<IFlyoutItemViewModel> WorkspaceFlyouts { get; private set; }

        public IFlyoutItemViewModel SelectedFlyoutItem
        {
            get => Get<IFlyoutItemViewModel>();
            private set => Set(value);
        }

        public ICommand PinFlyoutCommand { get; }

        public ICommand CloseFlyoutCommand { get; }

        public bool IsFlyoutOpen
        {
            get => Get<bool>();
            set
            {
                // The selection is captured before the change so the delayed check can tell
                // whether a different item was selected in the meantime. For example, closing with
                // A selected and then selecting B within 200 ms keeps B selected.
                var selectedItem = SelectedFlyoutItem;

                Set(value);

                if (!value)
                {
                    Task.Run(async () =>
                    {
                        await Task.Delay(deselectionDelay);

                        if (selectedItem == SelectedFlyoutItem)
                        {
                            DeselectItems();
                        }
                    });
                }
            }
        }

        public override void OnLoaded()
        {
            flyoutService.CloseFlyoutRequested += OnCloseFlyoutRequested;

            // Raises change notifications for every property, because computed values such as
            // IsAllItemsPinned and IsFlyoutBarEmpty have no setters that would raise them.
            NotifyAllPropertiesChanged();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            flyoutService.CloseFlyoutRequested -= OnCloseFlyoutRequested;
        }

        private void OnCloseFlyoutRequested(object sender, EventArgs e)
        {
            CloseFlyout();
        }

        private void PinSelectedFlyout()
        {
            if (SelectedFlyoutItem is not null)
            {
                SelectedFlyoutItem.IsPinned = true;
            }
            IsFlyoutOpen = false;
            NotifyAllPropertiesChanged();
        }

        private void CloseFlyout()
        {
            foreach (var flyout in WorkspaceFlyouts)
            {
                flyout.IsPinned = false;
            }
            DeselectItems();
            PinnedFlyoutItem = null;
            NotifyAllPropertiesChanged();
        }

        private void DeselectItems()
        {
            SelectedFlyoutItem = null;
            WorkspaceFlyouts.ToList().ForEach(flyout => flyout.IsSelected = false);
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            SelectedFlyoutItem = WorkspaceFlyouts.SelectedItems.FirstOrDefault();
            if (PinnedFlyoutItem is null)
            {
                IsFlyoutOpen = WorkspaceFlyouts.SelectedItems.Any();
            }
            else
            {
                PinSelectedFlyout();
            }
        }
    }
}
