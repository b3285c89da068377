/*
 * Describes one function a hotkey can start: its id, its display name, its workspace, the delegate
 * that runs it with a parameter, the parameters it accepts and the device it is limited to. It is
 * a dependency object so dialogs can bind to it. It prints and compares by FunctionName, so lists
 * of functions display and sort by name. The add-hotkey dialog offers only functions whose Device
 * is Any or the device being configured.
 */
namespace Client.Application.Hotkeys
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;

    /// <summary>
    /// Defines a function which can be triggered by a hotkey.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Design",
        "CA1036:OverrideMethodsOnComparableTypes",
        Justification = "Cannot override inherited member 'Equals(object)' because it is sealed")]
    public class HotkeyFunctionDO : DependencyObject, IComparable
    {
        #region Constructors and Destructors

        /// <summary>
        /// Sets Device to Any, so a function whose Device is never set is offered for every device
        /// type.
        /// </summary>
        public HotkeyFunctionDO()
        {
            this.Device = HotkeyDeviceType.Any;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the function id.
        /// </summary>
        public int FunctionId
        {
            get
            {
                // The property is registered without metadata, so an unset id reads as 0.
                return (int)this.GetValue(FunctionIdProperty);
            }

            set
            {
                this.SetValue(FunctionIdProperty, value);
            }
        }

        /// <summary>
        /// Gets the function name.
        /// </summary>
        public string FunctionName
        {
            get
            {
                return (string)this.GetValue(FunctionNameProperty);
            }

            set
            {
                this.SetValue(FunctionNameProperty, value);
            }
        }

        /// <summary>
        /// Gets the function.
        /// </summary>
        public Func<object, bool> Function
        {
            get
            {
                // The delegate takes the hotkey's parameter and returns a bool. Nothing in this
                // class calls it.
                return (Func<object, bool>)this.GetValue(FunctionProperty);
            }

            set
            {
                this.SetValue(FunctionProperty, value);
            }
        }

        /// <summary>
        /// Gets the workspace.
        /// </summary>
        public string Workspace
        {
            get
            {
                return (string)this.GetValue(WorkspaceProperty);
            }

            set
            {
                this.SetValue(WorkspaceProperty, value);
            }
        }

        /// <summary>
        /// Gets the available parameters.
        /// </summary>
        public IList<object> AvailableParameters
        {
            get
            {
                return (IList<object>)this.GetValue(AvailableParametersProperty);
            }

            set
            {
                this.SetValue(AvailableParametersProperty, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether it has parameters.
        /// </summary>
        public bool HasParameter
        {
            get
            {
                // True whenever a list is set, even an empty one. HotkeysCommands.AddHotkeys
                // starts a new display row on a changed parameter only when this is true.
                return this.AvailableParameters != null;
            }
        }

        /// <summary>
        /// Gets or sets the device type.
        /// </summary>
        public HotkeyDeviceType Device { get; set; }

        #endregion

        #region Public Methods and Operators

        public override string ToString()
        {
            return this.FunctionName;
        }

        /// <summary>
        /// Compares FunctionName with obj.ToString() using the current culture. Another
        /// HotkeyFunctionDO therefore compares by its name and a plain string by its text, and the
        /// resulting order can differ between cultures.
        /// </summary>
        public int CompareTo(object obj)
        {
            return string.Compare(this.FunctionName, obj.ToString(), StringComparison.CurrentCulture);
        }

        #endregion

        #region Fields

        /// <summary>
        /// These dependency property fields are private, so other code sets the values only through
        /// the CLR wrappers above.
        /// </summary>
        private static readonly DependencyProperty FunctionIdProperty =
            DependencyProperty.Register("FunctionId", typeof(int), typeof(HotkeyFunctionDO));

        private static readonly DependencyProperty FunctionNameProperty =
            DependencyProperty.Register("FunctionName", typeof(string), typeof(HotkeyFunctionDO));

        private static readonly DependencyProperty FunctionProperty =
            DependencyProperty.Register("Function", typeof(Func<object, bool>), typeof(HotkeyFunctionDO));

        private static readonly DependencyProperty WorkspaceProperty =
            DependencyProperty.Register("Workspace", typeof(string), typeof(HotkeyFunctionDO));

        private static readonly DependencyProperty AvailableParametersProperty =
            DependencyProperty.Register("AvailableParameters", typeof(IList<object>), typeof(HotkeyFunctionDO));

        #endregion
    }
}
