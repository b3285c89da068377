/*
 * The view registers default widths for five columns in settings that are shared by every instance
 * of the view. The view model turns each event category privilege in a privileges DTO into a
 * resource view model, then passes the role to every item. LoadPrivileges appends to the list, so
 * loading twice without ClearPrivileges in between keeps both sets of items.
 */
namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs
{
    using Client.Common.UI.Behaviors;
    using Client.Configuration.Application.Settings.DialogConfiguration;
    using Client.Properties;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public partial class UserPermissionEventCategoriesTabView : UserControl
    {
        /// <summary>
        /// Acquired once per type through the static initializer, with CreateColumnSettings passed
        /// in as the factory that builds the values.
        /// </summary>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<UserPermissionEventCategoriesTabView>(CreateColumnSettings);

        public UserPermissionEventCategoriesTabView()
        {
            this.InitializeComponent();
        }

        private static DialogSettings CreateColumnSettings()
        {
            var settings = new DialogSettings();
            // One name column plus four privilege columns, each given its default width.
            settings.Register("EventCategoryName", DefaultColumnWidths.EventCategoryPrivilegeName);
            settings.Register("EventCategoryAll", DefaultColumnWidths.EventCategoryAllPrivilege);
            settings.Register("EventCategoryAssign", DefaultColumnWidths.EventCategoryAssignPrivilege);
            settings.Register("EventCategoryUnassign", DefaultColumnWidths.EventCategoryUnassignPrivilege);
            settings.Register("EventCategoryAccess", DefaultColumnWidths.EventCategoryAccessPrivilege);
            return settings;
        }
    }

    internal class UserPermissionEventCategoriesTabViewModel : StaticUserPermissionTabViewModelBase
    {
        public UserPermissionEventCategoriesTabViewModel()
        {
            // The property has no setter, so this single instance is filled and cleared in place
            // for the life of the view model.
            this.EventCategoryPrivileges = new Telvonex.UI.Mvvm.ConcurrentCollection.ConcurrentObservableCollection<ResourceViewModels.EventCategoryResourceViewModel>();
            this.SelectedEventCategories = new System.Collections.ObjectModel.ObservableCollection<ResourceViewModels.EventCategoryResourceViewModel>();
        }

        public override string Title => Resources.PrivilegeDialog_EventCategories;

        public override string TelemetryName => Common.Telemetering.UserInteractionTelemetryResources.EventCategories;

        public override string AutomationId => "event_categories";

        public override int DisplayOrder => 5;

        public Telvonex.UI.Mvvm.ConcurrentCollection.ConcurrentObservableCollection<ResourceViewModels.EventCategoryResourceViewModel> EventCategoryPrivileges { get; }

        public System.Collections.ObjectModel.ObservableCollection<ResourceViewModels.EventCategoryResourceViewModel> SelectedEventCategories
        {
            get => this.Get<System.Collections.ObjectModel.ObservableCollection<ResourceViewModels.EventCategoryResourceViewModel>>();
            private set => this.Set(value);
        }

        public bool IsOperator
        {
            get => this.Get<bool>();
            private set => this.Set(value);
        }

        public override void LoadPrivileges(
            WindowsClientApi.Common.UserHandling.CompositePrivilegesDto identityPrivileges,
            WindowsClientApi.Common.UserHandling.RoleTypeDto role)
        {
            // Each item gets a lambda rather than the collection, so it reads whatever
            // SelectedEventCategories holds at the moment it is called.
            var eventCategoryPrivileges = identityPrivileges.EventCategoryPrivileges
                .Select(
                    privilege => new ResourceViewModels.EventCategoryResourceViewModel(
                        privilege,
                        () => this.SelectedEventCategories,
                        false))
                .ToList();

            // Adds to any items already present instead of replacing them.
            this.EventCategoryPrivileges.AddRange(eventCategoryPrivileges);
            // Runs after the add, so the new items also receive the role.
            this.ApplyRolePrivileges(role);
        }

        public override void ApplyRolePrivileges(WindowsClientApi.Common.UserHandling.RoleTypeDto role)
        {
            // True only for the Operator role; every other role, including None, gives false.
            this.IsOperator = role == WindowsClientApi.Common.UserHandling.RoleTypeDto.Operator;
            foreach (var eventCategory in this.EventCategoryPrivileges)
            {
                eventCategory.ApplyRolePrivileges(role);
            }
        }

        public override void ClearPrivileges()
        {
            // Only the privilege list is emptied; SelectedEventCategories and IsOperator keep
            // their current values.
            this.EventCategoryPrivileges.Clear();
        }
    }
}
