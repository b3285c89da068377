/*
 * A lookless WPF control that carries a warning's text, an optional link (command, label,
 * telemetry name), automation identifiers, tooltip text, text margin and a maximum text width as
 * dependency properties. The static constructor points the default style key at this type, so the
 * control's appearance comes from a style keyed by WarningControl. The class has no logic of its
 * own that reads these properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Client.Common.UI.Controls.Warning
{
	public class WarningControl : Control
	{
		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register(nameof(Text), typeof(string), typeof(WarningControl));

		/// <summary>
		/// The default of positive infinity leaves the text width unlimited until a value is set.
		/// </summary>
		public static readonly DependencyProperty WarningTextMaxWidthProperty =
			DependencyProperty.Register(nameof(WarningTextMaxWidth), typeof(double), typeof(WarningControl), new FrameworkPropertyMetadata(double.PositiveInfinity));

		public static readonly DependencyProperty TextAutomationIdProperty =
			DependencyProperty.Register(nameof(TextAutomationId), typeof(string), typeof(WarningControl));

		/// <summary>
		/// Defaults to null, so there is no command until one is set.
		/// </summary>
		public static readonly DependencyProperty LinkCommandProperty =
			DependencyProperty.Register(nameof(LinkCommand), typeof(ICommand), typeof(WarningControl), new PropertyMetadata(null));

		public static readonly DependencyProperty LinkTextProperty =
			DependencyProperty.Register(nameof(LinkText), typeof(string), typeof(WarningControl));

		public static readonly DependencyProperty LinkTelemetryNameProperty =
			DependencyProperty.Register(nameof(LinkTelemetryName), typeof(string), typeof(WarningControl), new PropertyMetadata(null));

		public static readonly DependencyProperty LinkAutomationIdProperty =
			DependencyProperty.Register(nameof(LinkAutomationId), typeof(string), typeof(WarningControl), new PropertyMetadata(null));

		public static readonly DependencyProperty ToolTipTextProperty =
			DependencyProperty.Register(nameof(ToolTipText), typeof(string), typeof(WarningControl));

		/// <summary>
		/// The default is a zero Thickness on every side.
		/// </summary>
		public static readonly DependencyProperty TextMarginProperty =
			DependencyProperty.Register(nameof(TextMargin), typeof(Thickness), typeof(WarningControl), new PropertyMetadata(new Thickness()));

		/// <summary>
		/// Defaults to false.
		/// </summary>
		public static readonly DependencyProperty ShowTooltipWhenDisabledProperty =
			DependencyProperty.Register(nameof(ShowTooltipWhenDisabled), typeof(bool), typeof(WarningControl), new PropertyMetadata(false));

		/// <summary>
		/// These wrappers only forward to GetValue and SetValue. Bindings, styles and XAML set the
		/// dependency property directly and skip the setter, so logic added to a setter would not
		/// run for them.
		/// </summary>
		public string Text
		{
			get => (string)GetValue(TextProperty);
			set => SetValue(TextProperty, value);
		}

		public double WarningTextMaxWidth
		{
			get => (double)GetValue(WarningTextMaxWidthProperty);
			set => SetValue(WarningTextMaxWidthProperty, value);
		}

		public string TextAutomationId
		{
			get => (string)GetValue(TextAutomationIdProperty);
			set => SetValue(TextAutomationIdProperty, value);
		}

		public ICommand LinkCommand
		{
			get => (ICommand)GetValue(LinkCommandProperty);
			set => SetValue(LinkCommandProperty, value);
		}

		public string LinkText
		{
			get => (string)GetValue(LinkTextProperty);
			set => SetValue(LinkTextProperty, value);
		}

		public string LinkTelemetryName
		{
			get => (string)GetValue(LinkTelemetryNameProperty);
			set => SetValue(LinkTelemetryNameProperty, value);
		}

		public string LinkAutomationId
		{
			get => (string)GetValue(LinkAutomationIdProperty);
			set => SetValue(LinkAutomationIdProperty, value);
		}

		public string ToolTipText
		{
			get => (string)GetValue(ToolTipTextProperty);
			set => SetValue(ToolTipTextProperty, value);
		}

		public Thickness TextMargin
		{
			get => (Thickness)GetValue(TextMarginProperty);
			set => SetValue(TextMarginProperty, value);
		}

		public bool ShowTooltipWhenDisabled
		{
			get => (bool)GetValue(ShowTooltipWhenDisabledProperty);
			set => SetValue(ShowTooltipWhenDisabledProperty, value);
		}

		/// <summary>
		/// Overriding the default style key makes WPF look up a style keyed by WarningControl
		/// instead of Control's. Without it, the control would get Control's default style and show
		/// no template.
		/// </summary>
		static WarningControl()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(WarningControl), new FrameworkPropertyMetadata(typeof(WarningControl)));
		}
	}
}
