/*
 * Lookless WPF control that shows an upgrade notification. It exposes bindable dependency
 * properties for a title, progress text, a numeric progress value, an indeterminate flag, a value
 * text, an operation text and a details command. Its visuals come from a default style keyed on
 * the control's own type, which the static constructor registers. The control has no logic of its
 * own: each property is a plain wrapper over GetValue and SetValue, meant to be bound to a view
 * model.
 */
namespace ServiceControl.UI.UpgradeNotification.Private
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public class NotificationControl : Control
    {
        /// <summary>
        /// The string properties default to null, so unbound text parts of the template show
        /// nothing.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(NotificationControl), new PropertyMetadata(null));
        public static readonly DependencyProperty ProgressTextProperty = DependencyProperty.Register("ProgressText", typeof(string), typeof(NotificationControl), new PropertyMetadata(null));
        /// <summary>
        /// Defaults to 0. Any scaling of this value, such as fraction to percent, is left to
        /// whatever binds to it.
        /// </summary>
        public static readonly DependencyProperty ProgressProperty = DependencyProperty.Register("Progress", typeof(double), typeof(NotificationControl), new PropertyMetadata(default(double)));
        /// <summary>
        /// Defaults to false. A template can use it to switch a progress bar between indeterminate
        /// and value display.
        /// </summary>
        public static readonly DependencyProperty IsIndeterminedProgressProperty = DependencyProperty.Register("IsIndeterminedProgress", typeof(bool), typeof(NotificationControl), new PropertyMetadata(default(bool)));
        public static readonly DependencyProperty ProgressValueTextProperty = DependencyProperty.Register("ProgressValueText", typeof(string), typeof(NotificationControl), new PropertyMetadata(null));
        public static readonly DependencyProperty OperationTextProperty = DependencyProperty.Register("OperationText", typeof(string), typeof(NotificationControl), new PropertyMetadata(null));
        /// <summary>
        /// Defaults to null, so any element bound to this command stays inert until a command is
        /// supplied.
        /// </summary>
        public static readonly DependencyProperty DetailsCommandProperty = DependencyProperty.Register("DetailsCommand", typeof(ICommand), typeof(NotificationControl), new PropertyMetadata(null));

        /// <summary>
        /// Without this override WPF would look up the base Control style, and the control would
        /// render nothing; the type's own key selects its theme template.
        /// </summary>
        static NotificationControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NotificationControl),
                new FrameworkPropertyMetadata(typeof(NotificationControl)));
        }

        /// <summary>
        /// Bindings, styles and animations set dependency properties directly and skip these CLR
        /// wrappers, so any logic added to a setter here would not run for them.
        /// </summary>
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string ProgressText
        {
            get => (string)GetValue(ProgressTextProperty);
            set => SetValue(ProgressTextProperty, value);
        }

        public double Progress
        {
            get => (double)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        public bool IsIndeterminedProgress
        {
            get => (bool)GetValue(IsIndeterminedProgressProperty);
            set => SetValue(IsIndeterminedProgressProperty, value);
        }

        public string ProgressValueText
        {
            get => (string)GetValue(ProgressValueTextProperty);
            set => SetValue(ProgressValueTextProperty, value);
        }

        public string OperationText
        {
            get => (string)GetValue(OperationTextProperty);
            set => SetValue(OperationTextProperty, value);
        }

        public ICommand DetailsCommand
        {
            get => (ICommand)GetValue(DetailsCommandProperty);
            set => SetValue(DetailsCommandProperty, value);
        }
    }
}
