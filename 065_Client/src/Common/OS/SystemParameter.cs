using System.ComponentModel;
using System.Windows;

namespace Client.Common.OS
{
    /// <summary>
    ///     Provides a means of accessing the current value of a system metric set in <see cref="SystemParameters" />.
    /// </summary>
    /// <typeparam name="T">The type of value contained in the control.</typeparam>
    public class SystemParameter<T> : INotifyPropertyChanged
    {
        private readonly string systemParameterName;

        /// <summary>
        ///     Initializes a new instance of the <see cref="SystemParameter&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="systemParameterName">The system parameter name.</param>
        public SystemParameter(string systemParameterName)
        {
            this.systemParameterName = systemParameterName;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Gets the value.
        /// </summary>
        /// <value>The current value.</value>
        public T Value => (T)typeof(SystemParameters).GetProperty(systemParameterName).GetValue(null);
    }
}
