namespace Client.Logs.WorkspaceLog.Private
{
    using System.Windows;
    using WindowsClientApi.Common.LogHandling.Dtos;

    /// <summary>
    /// Data Object containing a property name and its string value.
    /// The class is implemented as a read-only DependencyObject to
    /// allow is easy bound to Controls.
    /// </summary>
    public class LogKeyValueDO : DependencyObject
    {
        /// <summary>
        /// Registers the Key property.
        /// </summary>
        public static readonly DependencyProperty KeyProperty =
            DependencyProperty.Register(
            "Key",
            typeof(LogKey),
            typeof(LogKeyValueDO));

        /// <summary>
        /// Registers the StringValue property.
        /// </summary>
        public static readonly DependencyProperty StringValueProperty =
            DependencyProperty.Register(
            "StringValue",
            typeof(string),
            typeof(LogKeyValueDO));

        /// <summary>
        /// Initializes a new instance of the LogKeyValueDO class.
        /// </summary>
        public LogKeyValueDO()
        {
        }

        /// <summary>
        /// Gets or sets Key.
        /// </summary>
        public LogKey Key
        {
            get
            {
                // The cast assumes the value is a LogKey; with no default metadata, an unset Key
                // yields that type's default value.
                return (LogKey)GetValue(KeyProperty);
            }

            set
            {
                SetValue(KeyProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets StringValue.
        /// </summary>
        public string StringValue
        {
            get
            {
                // StringValue has no registered default, so it reads as null until set; bindings
                // should expect null.
                return (string)GetValue(StringValueProperty);
            }

            set
            {
                SetValue(StringValueProperty, value);
            }
        }
    }
}
