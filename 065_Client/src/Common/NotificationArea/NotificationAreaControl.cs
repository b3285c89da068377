/*
 * A templated WPF control that exposes the notification text, a visibility flag and two commands
 * (run the message action, hide) as dependency properties so they can be bound. The static
 * constructor makes WPF look up a style keyed to this type. Each instance is flagged through
 * ViewServiceBehaviors as connected to a view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Common.NotificationArea;

public class NotificationAreaControl : ContentControl
{
    public static readonly DependencyProperty MessageProperty =
        DependencyProperty.Register("Message", typeof(string), typeof(NotificationAreaControl));

    /// <summary>
    /// Registered without metadata, so Show reads false until something sets or binds it.
    /// </summary>
    public static readonly DependencyProperty ShowProperty =
        DependencyProperty.Register("Show", typeof(bool), typeof(NotificationAreaControl));

    public static readonly DependencyProperty ExecuteActionCommandProperty =
        DependencyProperty.Register("ExecuteActionCommand", typeof(ICommand), typeof(NotificationAreaControl));

    public static readonly DependencyProperty HideCommandProperty =
        DependencyProperty.Register("HideCommand", typeof(ICommand), typeof(NotificationAreaControl));

    static NotificationAreaControl()
    {
        // Without this override the control would keep ContentControl's default style key and
        // ignore a theme style written for NotificationAreaControl.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(NotificationAreaControl), new FrameworkPropertyMetadata(typeof(NotificationAreaControl)));
    }

    public NotificationAreaControl()
    {
        ViewServiceBehaviors.SetIsConnectedToViewModel(this, true);
    }

    public bool Show
    {
        get => (bool)GetValue(ShowProperty);
        set => SetValue(ShowProperty, value);
    }

    public string Message
    {
        get => (string)GetValue(MessageProperty);
        set => SetValue(MessageProperty, value);
    }

    public ICommand ExecuteActionCommand
    {
        get => (ICommand)GetValue(ExecuteActionCommandProperty);
        set => SetValue(ExecuteActionCommandProperty, value);
    }

    public ICommand HideCommand
    {
        get => (ICommand)GetValue(HideCommandProperty);
        set => SetValue(HideCommandProperty, value);
    }
}
