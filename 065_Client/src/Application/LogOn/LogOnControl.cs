/*
 * WPF content control for a log-on view, exposing an About command and heading text as bindable
 * dependency properties and flagging each instance for view-model connection.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Client.Application.LogOn
{
    public class LogOnControl : System.Windows.Controls.ContentControl
    {
        /// <summary>
        /// Command to show About info
        /// </summary>
        public static readonly DependencyProperty AboutCommandProperty;
        /// <summary>
        /// Heading text
        /// </summary>
        public static readonly DependencyProperty HeadingProperty;

        /// <summary>
        /// Runs once per type before any instance exists; the properties are registered without a
        /// default, so both read null until set or bound.
        /// </summary>
        static LogOnControl()
        {
            AboutCommandProperty = DependencyProperty.Register(nameof(AboutCommand), typeof(ICommand), typeof(LogOnControl));
            HeadingProperty = DependencyProperty.Register(nameof(Heading), typeof(String), typeof(LogOnControl));

            // Keys the default style lookup to this type instead of ContentControl, so a theme
            // style for this type supplies the template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LogOnControl), new FrameworkPropertyMetadata(typeof(LogOnControl)));
        }
        public LogOnControl()
        {
            // Set on every instance so the attached view-model connection behavior applies to it.
            Telvonex.UI.Mvvm.ViewServiceBehaviors.SetIsConnectedToViewModel(this, true);
        }
        /// <summary>
        /// Command to show About info
        /// </summary>
        public ICommand AboutCommand
        {
            get => (ICommand)GetValue(AboutCommandProperty);
            set => SetValue(AboutCommandProperty, value);
        }
        /// <summary>
        /// Heading text
        /// </summary>
        public String Heading
        {
            get => (String)GetValue(HeadingProperty);
            set => SetValue(HeadingProperty, value);
        }
    }
}
