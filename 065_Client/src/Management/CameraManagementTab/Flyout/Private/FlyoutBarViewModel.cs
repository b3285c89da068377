/*
 * Tracks the flyout bar of the camera management workspace: which flyout is selected, whether it
 * is open and which one is pinned. The pinned flyout's id is stored through the settings service
 * under WorkspaceIdentifier.CameraManagement. A selection change in WorkspaceFlyouts runs
 * OnSelectionChanged, which either pins the new selection or opens or closes the flyout. Closing
 * starts a delayed deselection on a thread-pool task. The pin and close commands change flyout
 * state and then raise change notifications for all properties.
 */
using Client.Common.Flyout.Private;
using System;
using System.Linq;
using System.Windows.Input;
using Client.Application.Workspace;
using Client.Common.Flyout;
using Telvonex.UI.Mvvm;
using System.Threading.Tasks;

namespace Client.Management.CameraManagementTab.Flyout.Private
{
    internal class FlyoutBarViewModel : ViewModelBase, IFlyoutBarViewModel
    {
        private readonly IFlyoutSettingsService flyoutSettingsService;
        private readonly ICommand pinFlyoutCommand;
        private readonly ICommand closeFlyoutCommand;

        /// <summary>
        /// A close clears the selection only after this delay, and only if the same item is still
        /// selected by then.
        /// </summary>
        private readonly TimeSpan deselectionDelay = TimeSpan.FromMilliseconds(200);

        public FlyoutBarViewModel(IFlyoutSettingsService flyoutSettingsService)
        {
            this.flyoutSettingsService = flyoutSettingsService;

            WorkspaceFlyouts = new SelectableCollection<IFlyoutItemViewModel>();
            WorkspaceFlyouts.SelectionChanged += OnSelectionChanged;

            this.pinFlyoutCommand = new RelayCommand(PinSelectedFlyout);
            this.closeFlyoutCommand = new RelayCommand(CloseFlyout);
        }

        public bool IsAllItemsPinned {
            get
            {
                var selectedFlyouts =  WorkspaceFlyouts.Where(flyout => flyout.IsAssociatedWorkspaceSelected);

                // This is true only when exactly one flyout belongs to a selected workspace and it
                // is the pinned one. Zero or several such flyouts give false.
                if (selectedFlyouts.Count() == 1 && selectedFlyouts.First() == PinnedFlyoutItem)
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsFlyoutBarEmpty
        {
            get
            {
                return !WorkspaceFlyouts.Any(flyout => flyout.IsAssociatedWorkspaceSelected);
            }
        }

        public IFlyoutItemViewModel PinnedFlyoutItem
        {
            get
            {
                FlyoutId id = this.flyoutSettingsService.GetPinnedFlyoutId(WorkspaceIdentifier.CameraManagement);
                // The id is read from settings on each access. The result is null when no flyout
                // in the collection has that id.
                return this.WorkspaceFlyouts.FirstOrDefault(f => f.Id == id);
            }
            set
            {
                // Assigning null stores id 0.
                this.flyoutSettingsService.SetPinnedFlyout
                    (WorkspaceIdentifier.CameraManagement, value == null ? 0 : value.Id);
            }
        }

        public SelectableCollection<IFlyoutItemViewModel> WorkspaceFlyouts { get; private set; }
        
        public IFlyoutItemViewModel SelectedFlyoutItem
        {
            get { return Get<IFlyoutItemViewModel>(); }
            private set { Set(value); }
        }

        public ICommand PinFlyoutCommand
        {
            get { return pinFlyoutCommand; }
        }

        public ICommand CloseFlyoutCommand
        {
            get { return this.closeFlyoutCommand; }
        }

        public bool IsFlyoutOpen
        {
            get { return Get<bool>(); }
            set
            {
                var selectedItem = SelectedFlyoutItem;
                // Opening a flyout marked always-pinned-when-selected pins it instead, and that
                // pin sets IsFlyoutOpen to false. Every other open and every close stores the
                // value.
                if (value && selectedItem.IsAlwaysPinnedWhenSelected)
                {
                    this.PinSelectedFlyout();
                }
                else
                {
                    Set(value);
                    if (!value)
                    {
                        Task.Run(async () =>
                        {
                            await Task.Delay(this.deselectionDelay);
                            // The item captured before the delay is compared with the current
                            // selection. If another flyout was selected within the 200 ms, it
                            // stays selected.
                            if (selectedItem == this.SelectedFlyoutItem)
                            {
                                this.DeselectItems();
                            }
                        });
                    }
                }
            }
        }

        public override void OnLoaded()
        {
            base.NotifyAllPropertiesChanged();
        }

        private void PinSelectedFlyout()
        {
            if (SelectedFlyoutItem != null)
                SelectedFlyoutItem.IsPinned = true;
            // This assignment goes through the IsFlyoutOpen setter, so pinning also schedules the
            // delayed deselection.
            IsFlyoutOpen = false;
            NotifyAllPropertiesChanged();
        }

        private void CloseFlyout()
        {
            foreach (var flyout in this.WorkspaceFlyouts)
                flyout.IsPinned = false;
            DeselectItems();

            // This clears the stored pin by writing id 0.
            PinnedFlyoutItem = null;

            NotifyAllPropertiesChanged();
        }


        private void DeselectItems()
        {
            SelectedFlyoutItem = null;
            // The loop iterates a copy of the collection while it sets IsSelected to false on each
            // flyout.
            this.WorkspaceFlyouts.ToList().ForEach(flyout => flyout.IsSelected = false);
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            SelectedFlyoutItem = WorkspaceFlyouts.SelectedItems.FirstOrDefault();

            // While a pinned flyout exists, a new selection is pinned at once instead of being
            // opened.
            if (PinnedFlyoutItem != null)
            {
                PinSelectedFlyout();
            }
            else
            {
                // The flyout opens when anything is selected. An empty selection closes it, which
                // also schedules the deselection.
                IsFlyoutOpen = WorkspaceFlyouts.SelectedItems.Any();
            }
        }
    }
}
