namespace Client.Common.UI.Controls.PropertyGridControl
{
    using System;
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.Services.RuleHandling.Events;

    /// <summary>
    /// One row of a property grid made from an event item description: its nice name, the value edited (of the
    /// given type), whether it is optional (then it takes part only while enabled; a row with a stored value starts
    /// enabled) and whether it is a state item.
    /// </summary>
    public class PropertyGridRow : Notifier, IPropertyGridRow
    {
        public PropertyGridRow(EventItemDescriptionDto description, object value, Type propertyType, bool isOptional, bool isState, bool preferStoredValue)
        {
            Description = description;
            Value = value;
            PropertyType = propertyType;
            IsOptional = isOptional;
            IsState = isState;
            IsEnabled = !isOptional || preferStoredValue;
        }

        public EventItemDescriptionDto Description { get; }

        public string DisplayName => string.IsNullOrEmpty(Description.NiceName) ? Name : Description.NiceName;

        public string Name => Description.Signature.Name;

        public object Value
        {
            get => Get<object>();
            set => Set(value);
        }

        public bool IsOptional { get; }

        public bool IsState { get; }

        public bool IsReadOnly => false;

        public Type PropertyType { get; }

        public bool IsEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool HasErrors
        {
            get => Get<bool>();
            set => Set(value);
        }
    }
}
