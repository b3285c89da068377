/*
 * Lists the rule action kinds for the service contracts. Undefined (0) through PluginAction (16)
 * carry [EnumMember] and are serialized by name. The unmarked members further down are extra names
 * for those same numbers.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    [DataContract]
    public enum ActionType
    {
        [EnumMember]
        Undefined,
        [EnumMember]
        Alarm,
        [EnumMember]
        Email,
        [EnumMember]
        Record,
        [EnumMember]
        IO,
        [EnumMember]
        LiveView,
        [EnumMember]
        HttpNotification,
        [EnumMember]
        AccessControl,
        [EnumMember]
        DoorStation,
        [EnumMember]
        SirenAndLight,
        [EnumMember]
        VirtualIO,
        [EnumMember]
        Bookmark,
        [EnumMember]
        Decoder,
        [EnumMember]
        TurnRulesOnOrOff,
        [EnumMember]
        MobileAppNotification,
        [EnumMember]
        ComponentAction,
        [EnumMember]
        PluginAction,

        // The names the newer client code gives the same actions (not in the contract: a value is sent under the
        // name above).
        CreateAndShowAlarm = Alarm,
        /// <summary>
        /// Several names share one value, so Enum.ToString on 1 may give Alarm, RaiseAlarm or
        /// CreateAndShowAlarm; compare values, not their string forms.
        /// </summary>
        RaiseAlarm = Alarm,
        SendInfoAsEmail = Email,
        SendEmail = Email,
        StartRecording = Record,
        SetRecordingState = Record,
        SetIOState = IO,
        SetDigitalIoPortState = IO,
        IOCommand = IO,
        OutputAction = IO,
        IoAction = IO,
        ShowLiveView = LiveView,
        LiveViewAction = LiveView,
        OpenLiveViewOrVideoEvent = LiveView,
        View = LiveView,
        MakeHttpCall = HttpNotification,
        ExecuteAccessControlAction = AccessControl,
        AccessControlAction = AccessControl,
        ActivateSirenAndLightProfile = SirenAndLight,
        SetVirtualInputPortState = VirtualIO,
        TriggerVirtualIo = VirtualIO,
        CreateBookmark = Bookmark,
        SendToDecoder = Decoder,
        /// <summary>
        /// Enum.Parse of "TOGGLE_RULE_STATE" or of "ToggleRule" gives 13, the value of
        /// TurnRulesOnOrOff.
        /// </summary>
        TOGGLE_RULE_STATE = TurnRulesOnOrOff,
        ToggleRule = TurnRulesOnOrOff,
        SendMobileAppNotification = MobileAppNotification,
        MobileNotification = MobileAppNotification,
        ExecuteDeviceAction = ComponentAction,
        /// <summary>
        /// A member added after this line without an initializer would take 15 + 1 = 16, the value
        /// of PluginAction, so any new member needs an explicit value.
        /// </summary>
        Component = ComponentAction
    }
}
