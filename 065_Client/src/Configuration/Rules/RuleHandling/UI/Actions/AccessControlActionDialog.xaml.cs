/*
 * Lets the user pick an access-control action type and a door for an AccessControlActionModel. The
 * constructor builds the three action-type entries (grant access, unlock, lock) and wraps each
 * door in a view model before the XAML is loaded. The action model must be assigned through Action
 * before the dialog loads, because OnLoaded and ExecuteOk both dereference it. OnLoaded preselects
 * the type and door from the model. ExecuteOk refuses to finish without a door, then writes both
 * selections back into the same model instance and reports success through DialogResult.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.RenderWindow;
using Client.Common.Telemetering;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    /// <summary>
    /// Interaction logic for AccessControlActionDialog.xaml
    /// </summary>
    public partial class AccessControlActionDialog : ActionDialog
    {
        #region Fields

        /// <summary>
        /// These dependency properties let the XAML bind to the selections and the model. Their
        /// registered names match the wrapper properties below, which read and write only through
        /// GetValue and SetValue.
        /// </summary>
        private static readonly DependencyProperty SelectedActionTypeProperty =
            DependencyProperty.Register("SelectedActionType", typeof(AccessControlActionTypeViewModel), typeof(AccessControlActionDialog));
        private static readonly DependencyProperty SelectedDoorProperty =
            DependencyProperty.Register("SelectedDoor", typeof(AccessControlDoorViewModel), typeof(AccessControlActionDialog));
        private static readonly DependencyProperty AccessControlActionProperty =
            DependencyProperty.Register("AccessControlAction", typeof(AccessControlActionModel), typeof(AccessControlActionDialog));

        /// <summary>
        /// Resolved from the service locator when the dialog is constructed, and used only for the
        /// no-door warning in ExecuteOk.
        /// </summary>
        private readonly IViewService viewService;

        #endregion

        #region Constructor

        public AccessControlActionDialog(IEnumerable<AccessControlDoor> doors)
        {
            // ActionTypes and Doors are plain properties that raise no change notification, so
            // they are filled before InitializeComponent; bindings created by the XAML then see
            // the complete lists.
            ActionTypes = CreateActionTypeList();
            Doors = CreateDoorList(doors);

            viewService = ServiceLocator.Get<IViewService>();

            InitializeComponent();
        }

        #endregion

        #region Properties

        public ObservableCollection<AccessControlActionTypeViewModel> ActionTypes
        {
            get; 
            private set;
        }

        public IEnumerable<AccessControlDoorViewModel> Doors
        {
            get; 
            private set;
        }

        /// <summary>
        /// Maps the base-class property onto the typed dependency property. A model of any other
        /// type is stored as null, and OnLoaded and ExecuteOk require a non-null model.
        /// </summary>
        public override ActionModel Action
        {
            get { return AccessControlAction; }
            set { AccessControlAction = value as AccessControlActionModel; }
        }

        public AccessControlActionTypeViewModel SelectedActionType
        {
            get { return (AccessControlActionTypeViewModel)GetValue(SelectedActionTypeProperty); }
            set { SetValue(SelectedActionTypeProperty, value); }
        }

        public AccessControlDoorViewModel SelectedDoor
        {
            get { return (AccessControlDoorViewModel)GetValue(SelectedDoorProperty); }
            set { SetValue(SelectedDoorProperty, value); }
        }

        public AccessControlActionModel AccessControlAction
        {
            get { return (AccessControlActionModel)GetValue(AccessControlActionProperty); }
            set { SetValue(AccessControlActionProperty, value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// GrantAccess comes first, so it becomes the preselected entry when the model's type is
        /// Unknown.
        /// </summary>
        private static ObservableCollection<AccessControlActionTypeViewModel> CreateActionTypeList()
        {
            var viewModels = new List<AccessControlActionTypeViewModel>();

            viewModels.Add(new AccessControlActionTypeViewModel(AccessControlActionType.GrantAccess));
            viewModels.Add(new AccessControlActionTypeViewModel(AccessControlActionType.DoorUnlock));
            viewModels.Add(new AccessControlActionTypeViewModel(AccessControlActionType.DoorLock));

            return new ObservableCollection<AccessControlActionTypeViewModel>(viewModels);
        }

        private static IEnumerable<AccessControlDoorViewModel> CreateDoorList(IEnumerable<AccessControlDoor> doors)
        {
            // ToList builds the view models once, so the lookup in OnLoaded returns the same
            // instances the UI is bound to; without it each enumeration would create new wrappers.
            return doors.Select(d => new AccessControlDoorViewModel(d)).ToList();
        }

        #endregion

        #region EventHandling

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unknown falls back to the first entry (GrantAccess). Any other type must be one of
            // the three listed entries, otherwise First throws InvalidOperationException.
            SelectedActionType = AccessControlAction.AccessControlActionType.Equals(AccessControlActionType.Unknown)
                ? ActionTypes.First()
                : ActionTypes.First(a => a.AccessControlActionType == AccessControlAction.AccessControlActionType);

            // Doors are matched by token rather than by reference. If no listed door carries the
            // token, SelectedDoor becomes null and the user has to choose one.
            string doorToken = AccessControlAction.Door != null ? AccessControlAction.Door.Token : string.Empty;
            SelectedDoor = Doors.FirstOrDefault(d => d.Token == doorToken);
        }

        private void ExecuteOk(object sender, ExecutedRoutedEventArgs e)
        {
            Telvonex.Core.Logging.Log.Info("ControlEvent - Button OK clicked");
            // Without a door, a warning is shown and the method returns without touching the model
            // or DialogResult, so the dialog stays open.
            if (SelectedDoor == null)
            {
                viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.AccessControlActionDialog_SelectDoor, Title, MessageBoxButton.OK, MessageBoxImage.Exclamation, UserInteractionTelemetryResources.NoDoorSelected);
                return;
            }

            // The model is changed only after validation passes. SelectedActionType is expected to
            // be non-null here because OnLoaded always sets it.
            AccessControlAction.AccessControlActionType = SelectedActionType.AccessControlActionType;
            AccessControlAction.Door = SelectedDoor.Door;

            // Setting DialogResult to true closes a modally shown window and reports success to
            // the caller.
            DialogResult = true;
        }

        #endregion
    }
}
