namespace Client.Management.DeviceConfiguration.Private.UI.ParameterList;

using System.Windows;
using Telvonex.UI.Mvvm;
using Telvonex.Core.Contracts;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters;

///
/// The view model base for a single parameter (be it a group or a device parameter)
///
internal abstract class ParameterViewModelBase : ViewModelBase, IListItemViewModel, IFilterable
{
    private readonly string groupName;
    private readonly string fullName;
    private readonly string niceName;

    ///
    /// Initializes a new instance of the  class.
    ///
    /// The full name of the parameter, styled using dot notation (1. . for Network.Interface.ipAddress)
    /// The nice name of the parameter, styled as (1. Network > Interface > IP address)
    /// The name of the group, styled using the dot notation (1.)
    /// The type of the parameter
    protected ParameterViewModelBase(string fullName, string niceName, string groupName, ParameterType parameterType)
    {
        // All three names are required.
        fullName.RequiresNotNull();
        niceName.RequiresNotNull();
        groupName.RequiresNotNull();

        this.fullName = fullName;
        this.niceName = niceName;
        this.groupName = groupName;
        this.ParameterType = parameterType;

        // Defaults make a new parameter visible and eligible for select-all until Update says
        // otherwise.
        this.SourceHasValue = true;
        this.ExistsOnAllDevices = true;
        this.IsEnabled = true;
    }

    ///
    /// Event triggered when the parameter checked property is changed.
    ///
    public event EventHandler<EventArgs> IsCheckedChanged;

    ///
    /// Returns false
    ///
    public bool IsGroupHeader => false;

    ///
    /// The status of this parameter, if this parameter template is not the default configuration, then this will be false. If it is default (available on server)
    /// then this will be true.
    ///
    public bool IsEnabled
    {
        get => this.Get<bool>();

        set
        {
            // ShowInformation and ShowWarning derive from IsEnabled, so all bindings are
            // refreshed.
            this.Set(value);
            this.NotifyAllPropertiesChanged();
        }
    }

    ///
    /// Expanded or not
    ///
    public bool IsGroupHeaderExpanded { get => this.Get<bool>(); set => this.Set(value); }

    ///
    /// Whether the source has a previously-configured value or not.
    ///
    public bool SourceHasValue { get; set; }

    ///
    /// Whether this parameter exists on all devices in the configuration. Parameter continues to exist even if UI removed because of the View settings.
    ///
    public bool ExistsOnAllDevices { get => this.Get<bool>(); set => this.Set(value); }

    ///
    /// Whether to show the information glyph or not
    ///
    public bool ShowInformation => this.IsEnabled && !this.ExistsOnAllDevices;

    ///
    /// Whether to show the warning glyph or not
    ///
    public bool ShowWarning { get => this.IsEnabled && this.Get<bool>(); set => this.Set(value); }

    ///
    /// Tooltip used to provide useful information for the user
    ///
    public virtual string InformationToolTip => Client.Properties.Resources.ParameterViewModelBase_InformationToolTip;

    ///
    /// Tooltip used to provide useful warnings for the user
    ///
    public virtual string WarningToolTip => null;

    ///
    /// Visibility of the parameter
    ///
    public Visibility Visibility { get => this.Get<Visibility>(); set => this.Set(value); }

    ///
    /// The IsChecked status of the parameter
    ///
    public bool IsChecked
    {
        get => this.Get<bool>();
        set
        {
            // Read before Set so the true-to-false transition can be detected.
            var oldIsChecked = this.IsChecked;

            this.Set(value);

            // Only unticking refreshes everything. Ticking relies on the event handlers in the
            // list.
            if (oldIsChecked && !value)
            {
                this.NotifyAllPropertiesChanged(); // update Items checkbox indeterminant
            }

            // Raised on every assignment, even when the value is unchanged. Setting false on an
            // unticked parameter still marks the list as changed.
            this.OnIsCheckedChanged(EventArgs.Empty);
        }
    }

    ///
    /// The style: (Area > Sub area > parameter name)
    ///
    public string TelemetryName => (this.GroupName.Replace('.', ' ') + " > " + this.NiceName).ToLowerInvariant();

    ///
    /// The dot notated name of the parameter (e.g. System.devicename)
    ///
    public string FullName => this.fullName;

    ///
    /// The nice name of the parameter
    ///
    public string NiceName => this.niceName;

    ///
    /// The name of the group the parameter belongs to
    ///
    public string GroupName => this.groupName;

    ///
    /// The type of the parameter (for internal use)
    ///
    public ParameterType ParameterType { get; private set; }

    ///
    /// The readable string of parameter type
    ///
    public string ParameterTypeInfo => GetParameterTypeInfo(this.ParameterType);

    ///
    /// All parameter types are converted to a string value (for internal use)
    ///
    /// Returns the value as string
    protected abstract string GetValueAsString();

    ///
    /// The value of the parameter (for internal use)
    ///
    public string StringValue
    {
        get { return this.GetValueAsString(); }
    }

    ///
    /// Updates the value of the automatic parameter. This is used to callback to the auto processor who updates the UI
    ///
    ///  Value is used as variable to automatic update value
    public abstract void UpdateValue(string newValue);

    ///
    /// Returns the filterable objects
    ///
    ///  Filterable objects
    public object[] GetFilterableObjects()
    {
        // The search filter matches on the dotted name, the nice name and the current value.
        return
        [
            this.FullName,
            this.NiceName,
            this.StringValue
        ];
    }

    ///
    /// Used for copying tooltip information
    ///
    /// 
    public string GetNameAndValue()
    {
        // FullName "System.devicename" with value "cam1" gives "System.devicename=cam1".
        return this.FullName + "=" + this.StringValue;
    }

    ///
    /// Method triggered when is checked is changed
    ///
    ///  
    protected virtual void OnIsCheckedChanged(EventArgs e)
    {
        this.RaiseEvent(this.IsCheckedChanged, e);
    }

    private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
    {
        // With no subscribers, nothing is raised.
        if (handler != null)
        {
            handler(this, e);
        }
    }

    ///
    /// Resolves the name of parameter type
    ///
    ///  Parameter type to get readable name for
    /// Readable name
    ///  If an invalid ParameterType is passed
    private static string GetParameterTypeInfo(ParameterType parameterType)
    {
        switch (parameterType)
        {
            case ParameterType.Boolean:
                return Client.Properties.Resources.GetParameterTypeInfo_boolean;

            case ParameterType.Enum:
                return Client.Properties.Resources.GetParameterTypeInfo_enum;

            case ParameterType.Int:
                return Client.Properties.Resources.GetParameterTypeInfo_Int;

            case ParameterType.Ip:
            // Ip and IpSubnet share the same label.
            case ParameterType.IpSubnet:
                return Client.Properties.Resources.GetParameterTypeInfo_Ip;

            case ParameterType.IpList:
                return Client.Properties.Resources.Converter_GetParameterTypeInfo_IpList;

            case ParameterType.TextArea:
                return Client.Properties.Resources.GetParameterTypeInfo_TextArea;

            case ParameterType.Password:
                return Client.Properties.Resources.GetParameterTypeInfo_password;

            case ParameterType.String:
                return Client.Properties.Resources.GetParameterTypeInfo_string;

            case ParameterType.Unknown:
                return Client.Properties.Resources.GetParameterTypeInfo_unknown;

            // Any ParameterType not listed throws.
            default:
                throw new System.ArgumentOutOfRangeException("parameterType");
        }
    }
}
