namespace Client.Discovery.Private
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using Client.Configuration.Application.Settings.DialogConfiguration;

    /// <summary>
    /// Interaction logic for AddDeviceView.xaml
    /// </summary>
    public class AddDeviceView : UserControl, System.Windows.Markup.IComponentConnector
    {
        private static readonly DependencyProperty SettingsProperty = DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(AddDeviceView));

        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification = "Used when XAML is generated.")]
        private AddDeviceView userControl;

        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification = "Used when XAML is generated.")]
        private Client.Common.UI.Controls.SearchControl SearchControl;

        private bool _contentLoaded;

        public AddDeviceView()
        {
            this.InitializeComponent();

            this.Settings = DialogSettingsFactory.Acquire<AddDeviceView>(CreateDialogSettings);
        }

        private IDialogSettings Settings
        {
            get => (IDialogSettings)this.GetValue(SettingsProperty);
            set => this.SetValue(SettingsProperty, value);
        }
        
        private static DialogSettings CreateDialogSettings()
        {
            var settings = new DialogSettings();
            settings.Register("Name", DefaultColumnWidths.CameraName);
            settings.Register("Address", DefaultColumnWidths.DeviceAddress);
            settings.Register(nameof(DiscoveredDeviceViewModel.Status), DefaultColumnWidths.DeviceStatus);
            settings.Register(nameof(DiscoveredDeviceViewModel.MacAddress), DefaultColumnWidths.DeviceMacAddress);
            settings.Register(nameof(DiscoveredDeviceViewModel.Model), DefaultColumnWidths.DeviceModel);
            settings.Register(nameof(DiscoveredDeviceViewModel.Manufacturer), DefaultColumnWidths.DeviceManufacturer);
            return settings;
        }

        /// <summary>
        /// Initialize all the components in the add device view.
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }

            _contentLoaded = true;
            const string resourceLocater = "/Client;component/discovery/private/adddeviceview.xaml";
            System.Windows.Application.LoadComponent(this, new System.Uri(resourceLocater, System.UriKind.Relative));
        }

        /// <summary>
        /// Connects the named controls in the add device view.
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "Generated code.")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.userControl = ((AddDeviceView)(target));
                    return;
                case 2:
                    this.SearchControl = ((Client.Common.UI.Controls.SearchControl)(target));
                    return;
                default:
                    this._contentLoaded = true;
                    return;
            }
        }
    }
}
