/*
 * View model for one flyout entry, built from a FlyoutItemViewModelParameters object plus the user
 * settings and the selected-workspace service. Width and pin state are not kept per item: they
 * read and write IGeneralUserSettings, so every item built on the same settings object shares one
 * width and one pin flag. A drag on the resize grip reaches Resize through ResizeCommand, which
 * clamps the new width and writes it back to those settings.
 */
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Application.Workspace;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Client.Common.Flyout.Private
{
    public class FlyoutItemViewModel : SelectableItemViewModelBase, IFlyoutItemViewModel
    {
        /// <summary>
        /// Inclusive bounds that Resize clamps the shared flyout width to.
        /// </summary>
        private const int MinimumFlyoutSize = 3;
        private const int MaximumFlyoutSize = 400;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly IWorkspaceControlViewModel associatedWorkspace;

        public FlyoutItemViewModel(FlyoutItemViewModelParameters parameters, IGeneralUserSettings generalUserSettings, ISelectedWorkspaceService selectedWorkspaceService)
        {
            this.generalUserSettings = generalUserSettings;
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.ResizeCommand = new RelayCommand(this.Resize);

            this.Id = parameters.Id;
            this.associatedWorkspace = parameters.AssociatedWorkspace;
            this.IsResizingToLeft = parameters.IsResizingToLeft;
            this.IsAlwaysPinnedWhenSelected = parameters.IsAlwaysPinnedWhenSelected;
            // Only a true value is written. A false one leaves the stored pin setting untouched,
            // so creating an unpinned item never unpins a flyout the user pinned earlier.
            if (parameters.IsPinned)
            {
                this.IsPinned = true;
            }

            this.Name = parameters.Name;
            this.Tooltip = parameters.Tooltip;
            this.TelemetryName = parameters.TelemetryName;
            this.FlyoutContentViewModel = parameters.FlyoutContentViewModel;

            this.SelectCommand = new RelayCommand(() =>
            {
                // This command only ever sets IsSelected; it never clears it.
                this.IsSelected = true;
            });
        }

        public FlyoutId Id { get; }

        public bool IsResizingToLeft { get; set; }

        /// <summary>
        /// A flyout with no associated workspace counts as selected whichever workspace is current.
        /// </summary>
        public bool IsAssociatedWorkspaceSelected =>
            this.associatedWorkspace == null || this.selectedWorkspaceService.IsSelected(this.associatedWorkspace);

        public bool IsAlwaysPinnedWhenSelected { get; }

        public string Name
        {
            get => this.Get<string>();
            private set => this.Set(value);
        }

        public string TelemetryName { get; }

        public double Width
        {
            get => this.generalUserSettings.FlyoutWidth;
            set
            {
                this.generalUserSettings.FlyoutWidth = value;
                // Set raises the change notification, but the getter returns the value from the
                // settings.
                this.Set(value);
            }
        }

        public ICommand ResizeCommand { get; }

        public ICommand SelectCommand { get; }

        public IViewModelBase FlyoutContentViewModel
        {
            get => this.Get<IViewModelBase>();
            private set => this.Set(value);
        }

        public bool IsPinned
        {
            get => this.generalUserSettings.IsFlyoutPinned;
            set
            {
                this.generalUserSettings.IsFlyoutPinned = value;
                this.NotifyAllPropertiesChanged();
            }
        }

        public string Tooltip { get; set; }

        private void Resize(object parameter)
        {
            // Throws if the command runs with any parameter other than DragDeltaEventArgs.
            var e = (DragDeltaEventArgs)parameter;
            // A grip on the left edge widens the flyout when dragged left, so the sign is flipped:
            // width 300 with a change of -50 becomes 350.
            var horizontalChange = this.IsResizingToLeft ? -e.HorizontalChange : e.HorizontalChange;
            var newWidth = this.Width + horizontalChange;

            if (newWidth < MinimumFlyoutSize)
            {
                newWidth = MinimumFlyoutSize;
            }

            // Example: width 390 plus a change of 30 gives 420, which is cut to 400; any result
            // below 3 is raised to 3.
            if (newWidth > MaximumFlyoutSize)
            {
                newWidth = MaximumFlyoutSize;
            }

            this.Width = newWidth;
        }
    }
}
