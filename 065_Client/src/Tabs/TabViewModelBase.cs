using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Telvonex.UI.Mvvm;

using Client.Application.Help;
using Client.Common.UI;
using Client.Tabs.Settings;

using WindowsClientApi.Common;

namespace Client.Tabs
{
    /// <summary>
    /// To be implemented by all tab ViewModel's.
    /// </summary>
    /// <remarks>
    /// All tables must extend from this tab
    /// </remarks>
    public abstract class TabViewModelBase : ViewModelBase, ITabViewModel, IHelpTopic
    {
        protected TabViewModelBase()
        {
            // HeaderMenuItems is get-only, so it is created here; both constructors run this one,
            // so the list is never null.
            HeaderMenuItems = new List<MenuItemViewModel>();
        }

        /// <summary>
        /// Chains to the parameterless constructor so HeaderMenuItems is created before Name and
        /// ProductionStatus are set.
        /// </summary>
        protected TabViewModelBase(string name, ProductionStatus productionStatus) : this()
        {
            Name = name;
            ProductionStatus = productionStatus;
        }

        public string Name
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Increases notification count.
        /// </summary>
        /// <param name="count">The count.</param>
        public virtual void IncreaseNotificationCount(int count = 1)
        {
            // Nothing is counted while the tab is navigated to. OnNavigatedTo also clears the
            // count, so a tab on screen always shows zero.
            if (IsNavigatedTo)
            {
                return;
            }

            // The count is added as given, with no range check. For example, 3 followed by
            // IncreaseNotificationCount(2) gives 5.
            NotificationCount += count;
        }

        /// <summary>
        /// Clears notification count.
        /// </summary>
        public virtual void ClearNotificationCount()
        {
            // OnNavigatedTo and OnTabRemoved both call this, so overrides still need to reset the
            // count.
            NotificationCount = 0;
        }

        /// <summary>
        /// Count of new notifications.
        /// </summary>
        public int NotificationCount
        {
            get { return Get<int>(); }
            // Only IncreaseNotificationCount and ClearNotificationCount change the count.
            private set { Set(value); }
        }

        /// <summary>
        /// Gets the tab identifier.
        /// </summary>
        /// <value>
        /// The tab identifier.
        /// </value>
        public virtual Guid TabId { get; set; }

        /// <summary>
        /// Gets or sets the tab group id (owner group).
        /// </summary>
        /// <value>
        /// The tab group identifier.
        /// </value>
        public virtual Guid TabGroupId { get; set; }

        /// <summary>
        /// Gets or sets whether to auto navigate on add.
        /// </summary>
        /// <value>
        /// The auto navigate.
        /// </value>
        public bool AutoNavigate { get; set; }

        /// <summary>
        /// Gets or sets the tab header menu items
        /// </summary>
        public IList<MenuItemViewModel> HeaderMenuItems { get; }

        /// <summary>
        /// Gets the production status.
        /// </summary>
        public ProductionStatus ProductionStatus
        {
            get { return Get<ProductionStatus>(); }
            protected set { Set(value); }
        }

        /// <summary>Gets or sets the help topic.</summary>
        /// <value>The help topic.</value>
        public abstract string HelpTopic { get; }

        /// <summary>Gets the tab name to be presented in telemetry.</summary>
        /// <value>The name of the telemetry.</value>
        public string TelemetryTabName => $"{TelemetryName} tab";

        /// <summary>Gets or sets the telemetry meta information.</summary>
        /// <value>The telemetry meta information.</value>
        public string TelemetryMetaInfo { get; set; }

        /// <summary>Gets the date and time of when the tab model was created.</summary>
        /// <value>The created time.</value>
        public DateTime CreatedTime { get; private set; }

        /// <summary>
        /// Gets or sets the icon template key.
        /// </summary>
        public string IconTemplateKey
        {
            get { return Get<string>(); }
            set
            {
                Set(value);
                OnPropertyChanged(nameof(IconTemplateKey));
            }
        }
        /// <summary>
        /// Gets the tab identifier.
        /// </summary>
        /// <value>
        /// The tab identifier.
        /// </value>
        public abstract TabIdentifier Identifier { get; }
        /// <summary>Gets the name used when sending a tab usage telemetry event.</summary>
        /// <value>The name of the telemetry.</value>
        public abstract string TelemetryName { get; }
        /// <summary>
        /// Used for automation testing
        /// </summary>
        public abstract string AutomationId { get; }

        /// <summary>
        /// Whether the tab is draggable.
        /// </summary>
        public virtual bool IsDraggable
        {
            // Defaults to true. Tabs that must stay put override this.
            get { return true; }
        }

        /// <summary>
        /// Whether the tab is draggable to monitor.
        /// </summary>
        public virtual bool IsDraggableToMonitor
        {
            get { return true; }
        }

        /// <summary>
        /// Whether the tab is navigated to.
        /// </summary>
        public virtual bool IsNavigatedTo { get; set; }
        /// <summary>
        /// Whether the tab is active.
        /// </summary>
        public virtual bool IsActive { get; set; }

        /// <summary>
        /// Whether the application has the tab in full-screen mode
        /// </summary>
        public virtual bool IsFullScreenMode
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Whether the tab is added.
        /// </summary>
        internal bool IsTabAdded { get; private set; }

        #region Life-cycle
        /// <summary>
        /// When the tab is initially added.
        /// </summary>
        public virtual void OnTabAdded()
        {
            // Overrides must call base, or IsTabAdded stays false and CreatedTime keeps its
            // default value.
            IsTabAdded = true;
            // This is local time, taken when the tab is added rather than when it is constructed.
            CreatedTime = DateTime.Now;
        }

        /// <summary>
        /// When the tab is initially added async.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public virtual Task OnTabAddedAsync()
        {
            // Does nothing by default. It is the hook for asynchronous work when a tab is added.
            return Task.CompletedTask;
        }
 
        /// <summary>
        /// When the tab is navigated to.
        /// </summary>
        public virtual void OnNavigatedTo()
        {
            // Overrides should call base so the notification count is reset when the tab is shown.
            ClearNotificationCount();
        }

        /// <summary>
        /// When the tab is navigated from.
        /// </summary>
        public virtual void OnNavigatedFrom()
        {
        }

        /// <summary>
        /// On when the tab is closing.
        /// </summary>
        /// <param name="isForced">Whether the closing is forced (i.e. no cancel).</param>
        /// <returns>If the closing can be done or not</returns>
        public virtual bool OnTabRemoving(bool isForced = false)
        {
            // Allows closing by default, whether or not the close is forced.
            return true;
        }

        /// <summary>
        /// On when the tab is closing async.
        /// </summary>
        /// <param name="isForced">Whether the closing is forced (i.e. no cancel).</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public virtual Task<bool> OnTabRemovingAsync(bool isForced = false)
        {
            // Delegates to OnTabRemoving, so a tab that overrides only the synchronous hook is
            // still respected by async callers.
            return Task.FromResult(OnTabRemoving(isForced));
        }

        /// <summary>
        /// When the tab is removed.
        /// </summary>
        public virtual void OnTabRemoved()
        {
            // Clears the count and marks the tab as no longer added, so overrides should call
            // base.
            ClearNotificationCount();
            IsTabAdded = false;
        }
        #endregion

        #region Settings

        /// <summary>
        /// Gets tab info.
        /// </summary>
        /// <returns>
        /// Tab information.
        /// </returns>
        public virtual TabInfo GetTabInfo()
        {
            // Only Identifier and selection are filled here. The other TabInfo fields keep their
            // constructor defaults unless an override sets them.
            return new TabInfo { Identifier = Identifier, IsSelected = IsNavigatedTo };
        }

        /// <summary>
        /// Applies the tab information.
        /// </summary>
        /// <param name="info">The information.</param>
        public virtual void ApplyTabInfo(TabInfo info)
        {
        }
        #endregion
    }
}
