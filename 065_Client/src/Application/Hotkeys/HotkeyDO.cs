/*
 * Pairs a key pattern on one input device with the function it starts, as a WPF dependency object
 * so dialogs can bind to each part. Every property is stored through a registered dependency
 * property rather than a field. Clone builds a separate copy for the edit and configuration
 * dialogs to work on, so the stored instance changes only when a caller copies values back from
 * it.
 */
namespace Client.Application.Hotkeys
{
    using System;
    using System.Windows;

    /// <summary>
    /// Defines the hotkey to function mapping.
    /// </summary>
    public class HotkeyDO : DependencyObject, ICloneable
    {
        #region Static Fields

        /// <summary>
        /// Registered with no metadata, so HotkeyFunction starts as null; Clone checks for that
        /// before copying.
        /// </summary>
        public static readonly DependencyProperty HotkeyFunctionProperty =
            DependencyProperty.Register("HotkeyFunction", typeof(HotkeyFunctionDO), typeof(HotkeyDO));

        public static readonly DependencyProperty KeyPatternProperty =
            DependencyProperty.Register("KeyPattern", typeof(KeyPatternDO), typeof(HotkeyDO));

        public static readonly DependencyProperty DeviceTypeProperty =
            DependencyProperty.Register("DeviceType", typeof(HotkeyDeviceType), typeof(HotkeyDO));

        public static readonly DependencyProperty DisplayNameProperty =
            DependencyProperty.Register("DisplayName", typeof(string), typeof(HotkeyDO));

        /// <summary>
        /// Registered under the singular name FunctionParameter, which matches the CLR property
        /// that wraps it.
        /// </summary>
        public static readonly DependencyProperty FunctionParametersProperty =
            DependencyProperty.Register("FunctionParameter", typeof(object), typeof(HotkeyDO));

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets hotkey function.
        /// </summary>
        public HotkeyFunctionDO HotkeyFunction
        {
            get
            {
                return (HotkeyFunctionDO)this.GetValue(HotkeyFunctionProperty);
            }

            set
            {
                this.SetValue(HotkeyFunctionProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets key pattern.
        /// </summary>
        public KeyPatternDO KeyPattern
        {
            get
            {
                return (KeyPatternDO)this.GetValue(KeyPatternProperty);
            }

            set
            {
                this.SetValue(KeyPatternProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets device type.
        /// </summary>
        public HotkeyDeviceType DeviceType
        {
            get
            {
                return (HotkeyDeviceType)this.GetValue(DeviceTypeProperty);
            }

            set
            {
                this.SetValue(DeviceTypeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the display name for this hot key function.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return (string)this.GetValue(DisplayNameProperty);
            }

            set
            {
                this.SetValue(DisplayNameProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets function parameter.
        /// </summary>
        public object FunctionParameter
        {
            get
            {
                // Returned as object with no cast, because the value can be of any type.
                // HotkeysCommands.AddHotkeys compares it by CompareTo, by camera name or by
                // Equals, depending on its runtime type.
                return this.GetValue(FunctionParametersProperty);
            }

            set
            {
                this.SetValue(FunctionParametersProperty, value);
            }
        }

        /// <summary>
        /// Copies five of the function's values into a new HotkeyFunctionDO. The
        /// AvailableParameters list, the Function delegate and FunctionParameter are references, so
        /// the clone and the source share those objects. A null HotkeyFunction or KeyPattern
        /// becomes a new empty instance, so code using the clone can read KeyPattern.PatternId
        /// without a null check.
        /// </summary>
        public object Clone()
        {
            var functionClone = new HotkeyFunctionDO();
            if (this.HotkeyFunction != null)
            {
                functionClone = new HotkeyFunctionDO
                                    {
                                        AvailableParameters = this.HotkeyFunction.AvailableParameters,
                                        Function = this.HotkeyFunction.Function,
                                        FunctionName = this.HotkeyFunction.FunctionName,
                                        FunctionId = this.HotkeyFunction.FunctionId,
                                        Workspace = this.HotkeyFunction.Workspace
                                    };
            }

            var patternClone = new KeyPatternDO();
            if (this.KeyPattern != null)
            {
                // KeyPatternDO.Clone copies all four pattern values, so editing the clone's
                // pattern leaves the source's pattern unchanged.
                patternClone = (KeyPatternDO)this.KeyPattern.Clone();
            }

            return new HotkeyDO
                       {
                           DeviceType = this.DeviceType,
                           DisplayName = this.DisplayName,
                           FunctionParameter = this.FunctionParameter,
                           HotkeyFunction = functionClone,
                           KeyPattern = patternClone
                       };
        }

        #endregion
    }
}
