namespace Client.Common.UI
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows.Input;

    using Telvonex.UI.Mvvm;

    /// <summary>
    /// One entry of a context or application menu: header, command, telemetry name, sub-items.
    /// An entry without a header is a separator.
    /// </summary>
    public class MenuItemViewModel : ViewModelBase
    {
        private bool isEnabled = true;

        /// <summary>A separator.</summary>
        public MenuItemViewModel()
        {
        }

        /// <summary>A separator, shown while <paramref name="canExecute"/> holds (with IsHiddenOnDisabled).</summary>
        public MenuItemViewModel(Predicate<object> canExecute)
        {
            Command = new RelayCommand(_ => { }, canExecute);
        }

        public MenuItemViewModel(string header, ICommand command = null, string automationId = null)
        {
            Header = header;
            Command = command;
            AutomationId = automationId;
        }

        public MenuItemViewModel(string header, string telemetryName, ICommand command, string automationId)
            : this(header, command, automationId)
        {
            TelemetryName = telemetryName;
        }

        public MenuItemViewModel(
            string header,
            string telemetryName,
            ICommand command,
            object commandParameter = null,
            string toolTipText = null,
            string automationId = null,
            string imageFeatureId = null)
            : this(header, command, automationId)
        {
            TelemetryName = telemetryName;
            CommandParameter = commandParameter;
            ToolTip = toolTipText;
            ImageFeatureId = imageFeatureId;
        }

        public MenuItemViewModel(string header, string telemetryName, Action<object> execute, Predicate<object> canExecute = null, object toolTipText = null,
            string iconTemplateKey = null, string automationId = null, WindowsClientApi.Common.ProductionStatus productionStatus = default, Guid webPageKey = default)
            : this(header, new RelayCommand(execute, canExecute), automationId)
        {
            TelemetryName = telemetryName;
            ToolTip = toolTipText;
            IconTemplateKey = iconTemplateKey;
            ProductionStatus = productionStatus;
            WebPageKey = webPageKey;
        }

        public MenuItemViewModel(string header, Action<object> execute, Predicate<object> canExecute, string icon = null, string automationId = null)
            : this(header, new RelayCommand(execute, canExecute), automationId)
        {
            Icon = icon;
        }

        public MenuItemViewModel(string header, IEnumerable<MenuItemViewModel> items, string toolTipText, string imageFeatureId = null, bool isEnabled = true)
            : this(header)
        {
            foreach (var item in items)
            {
                Items.Add(item);
            }

            ToolTip = toolTipText;
            ImageFeatureId = imageFeatureId;
            IsEnabled = isEnabled;
        }

        public string Header { get; set; }

        public string TelemetryName { get; set; }

        public ICommand Command { get; set; }

        public object CommandParameter { get; set; }

        public string Icon { get; set; }

        public string IconTemplateKey
        {
            get => Get<string>();
            set => Set(value);
        }

        public WindowsClientApi.Common.ProductionStatus ProductionStatus
        {
            get => Get<WindowsClientApi.Common.ProductionStatus>();
            set => Set(value);
        }

        /// <summary>Key of the component web page the entry opens; empty for fixed entries.</summary>
        public Guid WebPageKey { get; set; }

        public string AutomationId { get; set; }

        public string ImageFeatureId { get; set; }

        public object ToolTip
        {
            get => Get<object>();
            set => Set(value);
        }

        public ObservableCollection<MenuItemViewModel> Items { get; } = new ObservableCollection<MenuItemViewModel>();

        public bool IsSeparator => Header == null;

        public bool IsEnabled
        {
            get => isEnabled;
            set => Set(ref isEnabled, value);
        }

        /// <summary>Hide the entry, instead of greying it, while its command can't run.</summary>
        public bool IsHiddenOnDisabled { get; set; }

        public Func<bool> IsCheckedFunc { get; set; }

        public bool IsCheckable => IsCheckedFunc != null;

        public bool IsChecked => IsCheckedFunc?.Invoke() ?? false;

        public void RefreshIsChecked()
        {
            OnPropertyChanged(nameof(IsChecked));
        }
    }
}
