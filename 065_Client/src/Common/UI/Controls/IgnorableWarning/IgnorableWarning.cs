/*
 * Provides a templated warning control that carries warning text, the label for its ignore action
 * and three commands (ignore, abort, certificate validation help) as bindable dependency
 * properties. The class holds no logic; its look and the wiring of commands to buttons live in the
 * default style keyed on this type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Client.Common.UI.Controls.IgnorableWarning
{
	public class IgnorableWarning : Control
	{
		/// <summary>
		/// Every property of this control defaults to null until it is set or bound.
		/// </summary>
		public static readonly DependencyProperty WarningTextProperty =
			DependencyProperty.Register("WarningText", typeof(string), typeof(IgnorableWarning), new PropertyMetadata(null));

		public static readonly DependencyProperty IgnoreWarningCommandProperty =
			DependencyProperty.Register("IgnoreWarningCommand", typeof(ICommand), typeof(IgnorableWarning), new PropertyMetadata(null));

		/// <summary>
		/// Registered as ShowCertificateValidationHelpCommand to match the wrapper property, so
		/// bindings and styles must use that name, not the field's.
		/// </summary>
		public static readonly DependencyProperty ShowCertificateValidationHelpProperty =
			DependencyProperty.Register("ShowCertificateValidationHelpCommand", typeof(ICommand), typeof(IgnorableWarning), new PropertyMetadata(null));

		public static readonly DependencyProperty IgnoreWarningCommandTextProperty =
			DependencyProperty.Register("IgnoreWarningCommandText", typeof(string), typeof(IgnorableWarning), new PropertyMetadata(null));

		public static readonly DependencyProperty AbortCommandProperty =
			DependencyProperty.Register("AbortCommand", typeof(ICommand), typeof(IgnorableWarning), new PropertyMetadata(null));

		static IgnorableWarning()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(IgnorableWarning), new FrameworkPropertyMetadata(typeof(IgnorableWarning)));
		}

		/// <summary>
		/// These wrappers only forward to GetValue and SetValue; bindings write the dependency
		/// property directly and skip them, so logic added here would not run.
		/// </summary>
		public ICommand AbortCommand
		{
			get { return (ICommand)GetValue(AbortCommandProperty); }
			set { SetValue(AbortCommandProperty, value); }
		}

		public string IgnoreWarningCommandText
		{
			get { return (string)GetValue(IgnoreWarningCommandTextProperty); }
			set { SetValue(IgnoreWarningCommandTextProperty, value); }
		}

		public string WarningText
		{
			get { return (string)GetValue(WarningTextProperty); }
			set { SetValue(WarningTextProperty, value); }
		}

		public ICommand IgnoreWarningCommand
		{
			get { return (ICommand)GetValue(IgnoreWarningCommandProperty); }
			set { SetValue(IgnoreWarningCommandProperty, value); }
		}

		public ICommand ShowCertificateValidationHelpCommand
		{
			get { return (ICommand)GetValue(ShowCertificateValidationHelpProperty); }
			set { SetValue(ShowCertificateValidationHelpProperty, value); }
		}
	}
}
