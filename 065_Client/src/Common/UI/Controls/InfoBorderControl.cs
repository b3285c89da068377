/*
 * Defines a templated WPF control that keeps all of its state in dependency properties, so text,
 * icon settings, a maximum text width, alignment and a link command can be set through bindings or
 * styles. Each CLR property only reads or writes its registered dependency property, with no
 * validation or change callbacks. The static constructor ties the control to a default style keyed
 * by its own type, which must supply the visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Client.Common.UI.Controls;

public class InfoBorderControl : Control
{
    /// <summary>
    /// Registered without metadata, so the value stays null until set.
    /// </summary>
    public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(InfoBorderControl));
    public static readonly DependencyProperty IconToolTipTextProperty = DependencyProperty.Register(nameof(IconToolTipText), typeof(string), typeof(InfoBorderControl));
    /// <summary>
    /// Defaults to positive infinity, which WPF layout treats as no width limit.
    /// </summary>
    public static readonly DependencyProperty InfoTextMaxWidthProperty = DependencyProperty.Register(nameof(InfoTextMaxWidth), typeof(double), typeof(InfoBorderControl), new FrameworkPropertyMetadata(double.PositiveInfinity));
    /// <summary>
    /// Both icon visibilities default to Collapsed and must be set to Visible explicitly.
    /// </summary>
    public static readonly DependencyProperty IconVisibilityProperty = DependencyProperty.Register(nameof(IconVisibility), typeof(Visibility), typeof(InfoBorderControl), new FrameworkPropertyMetadata(Visibility.Collapsed));
    public static readonly DependencyProperty IconTooltipVisibilityProperty = DependencyProperty.Register(nameof(IconTooltipVisibility), typeof(Visibility), typeof(InfoBorderControl), new FrameworkPropertyMetadata(Visibility.Collapsed));
    /// <summary>
    /// Defaults to Center when no alignment is given.
    /// </summary>
    public static readonly DependencyProperty HorizontalTextAlignmentProperty = DependencyProperty.Register(nameof(HorizontalTextAlignment), typeof(HorizontalAlignment), typeof(InfoBorderControl), new FrameworkPropertyMetadata(HorizontalAlignment.Center));
    /// <summary>
    /// Command and link text both default to null until a caller assigns them.
    /// </summary>
    public static readonly DependencyProperty LinkCommandProperty = DependencyProperty.Register(nameof(LinkCommand), typeof(ICommand), typeof(InfoBorderControl), new PropertyMetadata(null));
    public static readonly DependencyProperty LinkTextProperty = DependencyProperty.Register(nameof(LinkText), typeof(string), typeof(InfoBorderControl), new PropertyMetadata(null));

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public string IconToolTipText
    {
        get => (string)GetValue(IconToolTipTextProperty);
        set => SetValue(IconToolTipTextProperty, value);
    }

    public double InfoTextMaxWidth
    {
        get => (double)GetValue(InfoTextMaxWidthProperty);
        set => SetValue(InfoTextMaxWidthProperty, value);
    }

    public Visibility IconVisibility
    {
        get => (Visibility)GetValue(IconVisibilityProperty);
        set => SetValue(IconVisibilityProperty, value);
    }

    public Visibility IconTooltipVisibility
    {
        get => (Visibility)GetValue(IconTooltipVisibilityProperty);
        set => SetValue(IconTooltipVisibilityProperty, value);
    }

    public HorizontalAlignment HorizontalTextAlignment
    {
        get => (HorizontalAlignment)GetValue(HorizontalTextAlignmentProperty);
        set => SetValue(HorizontalTextAlignmentProperty, value);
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

    static InfoBorderControl()
    {
        // Makes WPF look up the theme style keyed by this type rather than the base Control's, so
        // the control's template comes from that style.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(InfoBorderControl), new FrameworkPropertyMetadata(typeof(InfoBorderControl)));
    }
}
