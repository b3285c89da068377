/*
 * Lookless WPF control for an upgrade notification. It holds a title, progress text, a numeric
 * progress, an indeterminate flag and a formatted percent string, each as a dependency property
 * that can be bound or styled. The static constructor sets DefaultStyleKey to this type, so the
 * control's look comes from a style keyed by NotificationControl in the theme resources.
 */
using System.Windows;
using System.Windows.Controls;
using Telvonex.Core.Logging;
using Telvonex.UI.Wpf.Extensions;

namespace Admin.UI.UpgradeNotification.Private
{
	public class NotificationControl : Control
	{
		public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(NotificationControl), new PropertyMetadata(null));
		public static readonly DependencyProperty ProgressTextProperty = DependencyProperty.Register("ProgressText", typeof(string), typeof(NotificationControl), new PropertyMetadata(null));
		/// <summary>
		/// The default must be the double literal 0d. Register rejects a default whose type differs
		/// from the property type, such as the int 0.
		/// </summary>
		public static readonly DependencyProperty ProgressProperty = DependencyProperty.Register("Progress", typeof(double), typeof(NotificationControl), new PropertyMetadata(0d));
		/// <summary>
		/// Defaults to false; this control does not derive it from Progress.
		/// </summary>
		public static readonly DependencyProperty IsIndeterminedProgressProperty = DependencyProperty.Register("IsIndeterminedProgress", typeof(bool), typeof(NotificationControl), new PropertyMetadata(false));
		public static readonly DependencyProperty ProgressValueTextProperty = DependencyProperty.Register("ProgressValueText", typeof(string), typeof(NotificationControl), new PropertyMetadata(null));

		static NotificationControl()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(NotificationControl), new FrameworkPropertyMetadata(typeof(NotificationControl)));
		}

		/// <summary>
		/// These CLR wrappers only forward to GetValue and SetValue. Bindings and styles set the
		/// dependency properties directly, bypassing the wrappers, so no logic belongs in them.
		/// </summary>
		public string Title
		{
		    get { return (string)this.GetValue(TitleProperty); }
		    set { this.SetValue(TitleProperty, value); }
		}

		public string ProgressText
		{
		    get { return (string)this.GetValue(ProgressTextProperty); }
		    set { this.SetValue(ProgressTextProperty, value); }
		}

        public double Progress
        {
		    get { return (double)this.GetValue(ProgressProperty); }
		    set { this.SetValue(ProgressProperty, value); }
		}

        public bool IsIndeterminedProgress
        {
		    get { return (bool)this.GetValue(IsIndeterminedProgressProperty); }
		    set { this.SetValue(IsIndeterminedProgressProperty, value); }
		}

        public string ProgressValueText
        {
		    get { return (string)this.GetValue(ProgressValueTextProperty); }
		    set { this.SetValue(ProgressValueTextProperty, value); }
		}
	}
}
