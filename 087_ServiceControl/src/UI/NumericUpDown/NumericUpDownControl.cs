/*
 * A WPF templated control for editing a whole number as text, with commands that step it up or
 * down within Minimum and Maximum. OnApplyTemplate finds the template's PART_Input text box and
 * binds its Text two-way to StringValue, updating on every keystroke. When ShouldValidate is true
 * at that moment, it also attaches a range validation rule, and the Maximum, Minimum and StepBy
 * change callback keeps that rule's bounds current. Key-up can clamp typed values into range.
 * Losing focus, pressing Enter or stepping raises StringValueChanged.
 */
namespace ServiceControl.UI.NumericUpDown
{
    using Telvonex.UI.Controls.Binding;
    using Telvonex.UI.Controls.Numeric;
    using Telvonex.UI.Mvvm;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    /// <summary>
    /// A template must supply a TextBox named PART_Input; without one, OnApplyTemplate returns
    /// before any binding or handler is attached.
    /// </summary>
    [TemplatePart(Name = "PART_Input", Type = typeof(TextBox))]
    public class NumericUpDownControl : ContentControl
    {
        /// <summary>
        /// The value is kept as text; the empty default fails int.TryParse, so Increase and
        /// Decrease do nothing until a number has been entered.
        /// </summary>
        public static readonly DependencyProperty StringValueProperty = DependencyProperty.Register(
            nameof(StringValue),
            typeof(string),
            typeof(NumericUpDownControl),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// This is copied into the validation rule only when the template is applied; the range
        /// callback does not refresh it.
        /// </summary>
        public static readonly DependencyProperty ErrorMessageProperty = DependencyProperty.Register(
            nameof(ErrorMessage),
            typeof(string),
            typeof(NumericUpDownControl),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// No default value is given, so Maximum and Minimum start at 0 until set. Any change calls
        /// OnValueRangePropertyChanged to push the bounds into an existing rule.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum),
            typeof(int),
            typeof(NumericUpDownControl),
            new PropertyMetadata(OnValueRangePropertyChanged));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum),
            typeof(int),
            typeof(NumericUpDownControl),
            new PropertyMetadata(OnValueRangePropertyChanged));

        /// <summary>
        /// StepBy shares the range callback, which only re-copies Minimum and Maximum into the
        /// rule; a step change alone leaves the rule's bounds as they were.
        /// </summary>
        public static readonly DependencyProperty StepByProperty = DependencyProperty.Register(
            nameof(StepBy),
            typeof(uint?),
            typeof(NumericUpDownControl),
            new PropertyMetadata(OnValueRangePropertyChanged));

        /// <summary>
        /// The unique automation identifier is used when viewing accessibility hierarchy by tools.
        /// </summary>
        private const string AutomationId = "numeric_up_down_control";

        /// <summary>
        /// This stays null until OnApplyTemplate runs with ShouldValidate true;
        /// OnValueRangePropertyChanged checks for null before using it.
        /// </summary>
        private NumericRangeValidationRule validationRule;

        /// <summary>
        /// Defaults to true and is read only in OnApplyTemplate, so it must be set before the
        /// template is applied to take effect.
        /// </summary>
        private bool shouldValidate = true;

        static NumericUpDownControl()
        {
            //DefaultStyleKeyProperty: Provides a type key by associating the specified type with its style by default.
            // Usually you want the control resources style to be used for all instances of that control therefor,
            // setStyle method should not be called inside the constructor, hence the style should be implicitly
            // accessed from a resource dictionary. A default style key is needed to make WPF put the implicit style into
            // effect.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(NumericUpDownControl),
                new FrameworkPropertyMetadata(
                    typeof(NumericUpDownControl)));
        }

        public NumericUpDownControl()
        {
            AutomationProperties.SetAutomationId(this, AutomationId);

            // Each instance gets its own commands wrapping the private step methods, so template
            // buttons bound to them act on this control's StringValue.
            this.IncreaseCommand = new RelayCommand(this.Increase);
            this.DecreaseCommand = new RelayCommand(this.Decrease);
        }

        public event EventHandler StringValueChanged;

        public string ErrorMessage
        {
            get => (string)this.GetValue(ErrorMessageProperty);
            set => this.SetValue(ErrorMessageProperty, value);
        }

        public bool ShouldValidate
        {
            get => this.shouldValidate;
            set => this.shouldValidate = value;
        }

        /// <summary>
        /// When true, the key-up handler clamps a typed number that falls outside Minimum..Maximum
        /// to the nearer bound; defaults to false.
        /// </summary>
        public bool ShouldForceRange { get; set; }

        public int Maximum
        {
            get => (int)this.GetValue(MaximumProperty);
            set => this.SetValue(MaximumProperty, value);
        }

        public int Minimum
        {
            get => (int)this.GetValue(MinimumProperty);
            set => this.SetValue(MinimumProperty, value);
        }

        /// <summary>
        /// The getter returns 1 when the stored value is null, including when it was never set, and
        /// the setter stores 1 in place of null.
        /// </summary>
        public uint? StepBy
        {
            get => (uint?)this.GetValue(StepByProperty) ?? 1;
            set => this.SetValue(StepByProperty, value ?? 1);
        }

        public string StringValue
        {
            get => (string)this.GetValue(StringValueProperty);
            set => this.SetValue(StringValueProperty, value);
        }

        public ICommand IncreaseCommand { get; set; }

        public ICommand DecreaseCommand { get; set; }

        /// <summary>
        /// Once a template exists, this reports PART_Input as the single logical child, or a single
        /// null entry if the template has no such element. Before that it reports none.
        /// </summary>
        protected override IEnumerator LogicalChildren
        {
            get
            {
                return this.Template == null
                           ? Enumerable.Empty<TextBox>().GetEnumerator()
                           : ArrayList.Repeat(this.Template.FindName("PART_Input", this) as TextBox, 1)
                               .GetEnumerator();
            }
        }

        public override void OnApplyTemplate()
        {
            // In the designer no handlers or bindings are attached, so the text box shows only
            // what the template sets.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            var inputTextBox = this.Template.FindName("PART_Input", this) as TextBox;

            if (inputTextBox == null)
            {
                return;
            }

            // RelativeSource TemplatedParent points the binding at this control. The
            // PropertyChanged trigger pushes each edit into StringValue immediately, so the key-up
            // handler and the validation rule see the new text.
            var bindingProperties = new Binding
                                        {
                                            Path = new PropertyPath(nameof(StringValue)),
                                            Mode = BindingMode.TwoWay,
                                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                            ValidatesOnDataErrors = true,
                                            RelativeSource = RelativeSource.TemplatedParent
                                        };

            // By key-up the keystroke has already changed the text and the binding has updated
            // StringValue, so clamping works on the new value.
            inputTextBox.PreviewKeyUp += (sender, args) =>
                {
                    this.UpdateStringValue();
                };

            // StringValueChanged marks a committed edit, raised on focus loss or Enter rather than
            // per keystroke. Pressing Enter and then leaving the box raises it twice.
            inputTextBox.LostFocus += (sender, args) =>
                {
                    this.StringValueChanged?.Invoke(this, EventArgs.Empty);
                };

            inputTextBox.PreviewKeyDown += (sender, args) =>
                {
                    if (args.Key == Key.Enter)
                    {
                        this.StringValueChanged?.Invoke(this, EventArgs.Empty);
                    }
                };

            // The rule takes Minimum, Maximum and ErrorMessage as they are now; later bound
            // changes reach it only through OnValueRangePropertyChanged.
            if (this.ShouldValidate)
            {
                this.validationRule = new NumericRangeValidationRule
                                          {
                                              Message = this.ErrorMessage,
                                              MinValue = this.Minimum,
                                              MaxValue = this.Maximum
                                          };

                bindingProperties.ValidationRules.Clear();
                bindingProperties.ValidationRules.Add(this.validationRule);
            }

            inputTextBox.SetBinding(TextBox.TextProperty, bindingProperties);
        }

        /// <summary>
        /// With Minimum 1 and Maximum 10, typed "15" becomes "10" and "-3" becomes "1". Non-numeric
        /// text is left alone for the validation rule to report.
        /// </summary>
        private void UpdateStringValue()
        {
            if (!this.ShouldForceRange)
            {
                return;
            }

            if (!int.TryParse(this.StringValue, out var newValue))
            {
                return;
            }

            if (newValue < this.Minimum)
            {
                this.StringValue = this.Minimum.ToString(CultureInfo.CurrentCulture);
            }
            else if (newValue > this.Maximum)
            {
                this.StringValue = this.Maximum.ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// This only copies the current bounds into the rule. Before the template has created a
        /// rule, changes are simply kept on the properties and read when the rule is built.
        /// </summary>
        private static void OnValueRangePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // ReSharper disable InvertIf
            var numericUpDownControl = (NumericUpDownControl)dependencyObject;

            if (numericUpDownControl.validationRule == null)
            {
                return;
            }

            numericUpDownControl.validationRule.MinValue = numericUpDownControl.Minimum;
            numericUpDownControl.validationRule.MaxValue = numericUpDownControl.Maximum;
            // ReSharper enable InvertIf
        }

        /// <summary>
        /// Parses the current text and steps down by StepBy, clamping to Minimum. For example, with
        /// value 3, StepBy 5 and Minimum 0, the result is 0 instead of -2. Unparsable text leaves
        /// everything unchanged and raises no event.
        /// </summary>
        private void Decrease()
        {
            if (!int.TryParse(this.StringValue, out var newValue))
            {
                return;
            }

            if (this.StepBy != null)
            {
                // An int combined with a uint is evaluated as long, so 3 - 5 compares as -2 rather
                // than wrapping to a large unsigned value.
                newValue = newValue - this.StepBy >= this.Minimum ? newValue - (int)this.StepBy : this.Minimum;
            }
            else
            {
                newValue--;
            }

            // This guard stops the event and the update when the computed value still lies below
            // Minimum.
            if (newValue < this.Minimum)
            {
                return;
            }

            //closing the popup will loose the focus from the text box; 
            //use this to update the UI before loosing the focus
            this.StringValue = newValue.ToString(CultureInfo.CurrentCulture);
            // Raised here because stepping changes the value without the text box losing focus or
            // receiving Enter.
            this.StringValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// This mirrors Decrease. With value 8, StepBy 5 and Maximum 10, the result is 10 instead
        /// of 13; unparsable text leaves everything unchanged.
        /// </summary>
        private void Increase()
        {
            if (!int.TryParse(this.StringValue, out var newValue))
            {
                return;
            }

            if (this.StepBy != null)
            {
                // The sum is computed as long, so a large StepBy near int.MaxValue is compared
                // without int overflow before the cast.
                newValue = newValue + this.StepBy <= this.Maximum ? newValue + (int)this.StepBy : this.Maximum;
            }
            else
            {
                newValue++;
            }

            // This guard stops the update and the event when the computed value still lies above
            // Maximum.
            if (newValue > this.Maximum)
            {
                return;
            }

            //closing the popup will loose the focus from the text box; 
            //use this to update the UI before loosing the focus
            this.StringValue = newValue.ToString(CultureInfo.CurrentCulture);
            this.StringValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
