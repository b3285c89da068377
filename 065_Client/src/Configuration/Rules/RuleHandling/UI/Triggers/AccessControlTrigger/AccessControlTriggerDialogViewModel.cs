/*
 * View model for the dialog that edits an AccessControlTriggerModel. The user picks one of four
 * trigger types and then either a door or an access point as the target. The constructor builds
 * the type list and wraps the doors and access points. Trigger must hold an
 * AccessControlTriggerModel before OnLoaded, which preselects the type, door and access point from
 * it. Each change of SelectedTriggerType flips two flags that say whether a door or an access
 * point applies. OnOk checks that the needed target is chosen, clears the other selection and, on
 * success, writes the result back into the same model.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Rules.RuleHandling.UI.Actions;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.AccessControlTrigger
{
    public class AccessControlTriggerDialogViewModel : DialogViewModelBase, IAccessControlTriggerDialogViewModel
    {
        /// <summary>
        /// Used as the caption of the warning message boxes.
        /// </summary>
        private readonly string viewTitle;
        private readonly IViewService viewService;

        public AccessControlTriggerDialogViewModel(
            IEnumerable<AccessControlDoor> doors, 
            IEnumerable<AccessControlPoint> accessPoints,
            string viewTitle,
            IViewService viewService)
        {
            TriggerTypes = CreateTriggerTypeList();
            SelectableDoors = CreateDoorViewModelCollection(doors);
            SelectableAccessPoints = CreateAccessPointViewModelCollection(accessPoints);
            this.viewTitle = viewTitle;
            this.viewService = viewService;
        }

        /// <summary>
        /// This flag and AccessControlPointTriggerSelected are always opposite. Both are set only
        /// by OnSelectedTriggerTypeChanged.
        /// </summary>
        public bool AccessControlDoorTriggerSelected
        {
            get { return Get<bool>();}
            private set { Set(value); }
        }

        public bool AccessControlPointTriggerSelected
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public ObservableCollection<AccessControlPointViewModel> SelectableAccessPoints
        {
            get { return Get<ObservableCollection<AccessControlPointViewModel>>(); }
            set { Set(value); }
        }

        public ObservableCollection<AccessControlDoorViewModel> SelectableDoors
        {
            get { return Get<ObservableCollection<AccessControlDoorViewModel>>(); }
            set { Set(value); }
        }

        public AccessControlPointViewModel SelectedAccessPoint
        {
            get { return Get<AccessControlPointViewModel>(); }
            set { Set(value); }
        }

        public AccessControlDoorViewModel SelectedDoor
        {
            get { return Get<AccessControlDoorViewModel>(); }
            set { Set(value); }
        }

        public AccessControlTriggerTypeViewModel SelectedTriggerType
        {
            get { return Get<AccessControlTriggerTypeViewModel>(); }
            // The flags are updated after every assignment, including the one in OnLoaded.
            // Assigning null would throw, because the handler reads the type from the new value.
            set
            {
                Set(value);
                OnSelectedTriggerTypeChanged();
            }
        }

        public ServerId ServerId
        {
            get { return Get<ServerId>(); }
            set { Set(value); }
        }

        public TriggerModel Trigger
        {
            get { return Get<TriggerModel>(); }
            set { Set(value); }
        }

        public ObservableCollection<AccessControlTriggerTypeViewModel> TriggerTypes
        {
            get { return Get<ObservableCollection<AccessControlTriggerTypeViewModel>>(); }
            private set { Set(value); }
        }

        public override void OnLoaded()
        {
            // A trigger of any other model type throws InvalidCastException here.
            var accessControlTrigger = (AccessControlTriggerModel) Trigger;

            SelectedTriggerType = GetSelectedTriggerType(accessControlTrigger);

            // Both selections are restored. After a successful OK only one of them is set, because
            // ApplySelectionToTrigger clears the other. A missing or unmatched token leaves that
            // selection null.
            string doorToken = accessControlTrigger.Door != null ? accessControlTrigger.Door.Token : string.Empty;
            string accessPointToken = accessControlTrigger.AccessPoint != null ? accessControlTrigger.AccessPoint.Token : string.Empty;

            SelectedDoor = GetDoorUsingToken(doorToken);
            SelectedAccessPoint = GetAccessPointUsingToken(accessPointToken);
        }

        protected override bool OnOk()
        {
            Telvonex.Core.Logging.Log.Info("ControlEvent - OK Clicked");
            bool ok = false;
            // The three door types share one check. A type with no case leaves ok false, so OnOk
            // returns false without any message.
            switch (SelectedTriggerType.AccessControlTriggerType)
            {
                case AccessControlTriggerType.DoorIsLocked:
                case AccessControlTriggerType.DoorIsOpened:
                case AccessControlTriggerType.DoorIsUnlocked:
                    ok = OnDoorTriggerSelected();
                    break;
                case AccessControlTriggerType.AccessPointIsAccessed:
                    ok = OnAccessPointTriggerSelected();
                    break;
            }

            // The model is written only when the check passes, but the check itself has already
            // cleared the other selection in the view model.
            if (ok)
                ApplySelectionToTrigger();
            return ok;
        }

        private AccessControlPointViewModel GetAccessPointUsingToken(string accessPointToken)
        {
            // Returns null when no access point carries the token; GetDoorUsingToken behaves the
            // same way for doors.
            return SelectableAccessPoints.FirstOrDefault(ap => ap.Token == accessPointToken);
        }

        private AccessControlDoorViewModel GetDoorUsingToken(string doorToken)
        {
            return SelectableDoors.FirstOrDefault(d => d.Token == doorToken);
        }

        private AccessControlTriggerTypeViewModel GetSelectedTriggerType(AccessControlTriggerModel accessControlTrigger)
        {
            // Unknown falls back to the first entry (DoorIsOpened). Any other type must be among
            // the four listed entries, otherwise First throws InvalidOperationException.
            if (accessControlTrigger.AccessControlTriggerType.Equals(AccessControlTriggerType.Unknown))
            {
                return TriggerTypes.First();
            }
            return TriggerTypes.First(a => a.AccessControlTriggerType == accessControlTrigger.AccessControlTriggerType);
        }

        private void OnSelectedTriggerTypeChanged()
        {
            if (SelectedTriggerType.AccessControlTriggerType == AccessControlTriggerType.AccessPointIsAccessed)
            {
                AccessControlDoorTriggerSelected = false;
                AccessControlPointTriggerSelected = true;
            }
            else
            {
                AccessControlDoorTriggerSelected = true;
                AccessControlPointTriggerSelected = false;
            }
        }

        private bool OnDoorTriggerSelected()
        {
            // The access point is cleared before the check so that ApplySelectionToTrigger, which
            // tests only SelectedDoor, takes the door branch. The clearing stays in place even
            // when the warning is shown.
            SelectedAccessPoint = null;
            if (SelectedDoor == null)
            {
                viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.AccessControlActionDialog_SelectDoor, viewTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation, Common.Telemetering.UserInteractionTelemetryResources.SelectADoor);
                return false;
            }
            return true;
        }

        private bool OnAccessPointTriggerSelected()
        {
            // The door is cleared so that ApplySelectionToTrigger takes its access-point branch,
            // which relies on SelectedDoor being null.
            SelectedDoor = null;
            if (SelectedAccessPoint == null)
            {
                viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.AccessControlTriggerDialog_SelectAccessPoint, viewTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation, Common.Telemetering.UserInteractionTelemetryResources.SelectAAccessPoint);
                return false;
            }
            return true;
        }

        private void ApplySelectionToTrigger()
        {
            var accessControlTrigger = (AccessControlTriggerModel) Trigger;

            accessControlTrigger.AccessControlTriggerType = SelectedTriggerType.AccessControlTriggerType;

            // The branch depends only on SelectedDoor. For example, with DoorIsLocked and door D
            // chosen, AccessPoint becomes null and Door becomes D's door. The else branch assumes
            // SelectedAccessPoint is non-null, which the OnOk check guarantees.
            if (SelectedDoor != null)
            {
                accessControlTrigger.AccessPoint = null;
                accessControlTrigger.Door = SelectedDoor.Door;
            }
            else
            {
                accessControlTrigger.AccessPoint = SelectedAccessPoint.AccessPoint;
                accessControlTrigger.Door = null;
                
            }
        }

        private static ObservableCollection<AccessControlDoorViewModel> CreateDoorViewModelCollection(IEnumerable<AccessControlDoor> doors)
        {
            // The ObservableCollection constructor copies the sequence, so the Select runs once
            // and the token lookups find the same instances the UI shows.
            return new ObservableCollection<AccessControlDoorViewModel>(doors.Select(door => new AccessControlDoorViewModel(door)));
        }

        private static ObservableCollection<AccessControlPointViewModel> CreateAccessPointViewModelCollection(IEnumerable<AccessControlPoint> accessPoints)
        {
            return new ObservableCollection<AccessControlPointViewModel>(accessPoints.Select(accessPoint => new AccessControlPointViewModel(accessPoint)));
        }
        /// <summary>
        /// DoorIsOpened comes first, so it is the preselected entry for a trigger whose type is
        /// Unknown.
        /// </summary>
        private static ObservableCollection<AccessControlTriggerTypeViewModel> CreateTriggerTypeList()
        {
            return new ObservableCollection<AccessControlTriggerTypeViewModel>
            {
                new AccessControlTriggerTypeViewModel(AccessControlTriggerType.DoorIsOpened),
                new AccessControlTriggerTypeViewModel(AccessControlTriggerType.DoorIsUnlocked),
                new AccessControlTriggerTypeViewModel(AccessControlTriggerType.DoorIsLocked),
                new AccessControlTriggerTypeViewModel(AccessControlTriggerType.AccessPointIsAccessed)
            };

        }
    }


}
