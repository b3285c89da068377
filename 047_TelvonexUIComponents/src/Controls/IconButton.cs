/*
 * Extends Button with three dependency properties: an icon template, an icon size and an icon
 * circle size. None of them has a change callback, and the class never reads them itself. They are
 * plain values for a template to bind to.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telvonex.UI.Components.Controls;

public class IconButton : Button
{
  public ControlTemplate IconTemplate
  {
    get => (ControlTemplate) GetValue(IconTemplateProperty);
    set => SetValue(IconTemplateProperty, value);
  }

  public double IconSize
  {
    get => (double) GetValue(IconSizeProperty);
    set => SetValue(IconSizeProperty, value);
  }

  public double IconCircleSize
  {
    get => (double) GetValue(IconCircleSizeProperty);
    set => SetValue(IconCircleSizeProperty, value);
  }

  /// <summary>
  /// Defaults to 24 device-independent units until it is set.
  /// </summary>
  public static readonly DependencyProperty IconSizeProperty =
    DependencyProperty.Register(
      nameof(IconSize),
      typeof(double),
      typeof(IconButton), new PropertyMetadata(24d));

  /// <summary>
  /// Defaults to 32, which is 8 more than the default IconSize.
  /// </summary>
  public static readonly DependencyProperty IconCircleSizeProperty =
    DependencyProperty.Register(
      nameof(IconCircleSize),
      typeof(double),
      typeof(IconButton), new PropertyMetadata(32D));


  /// <summary>
  /// Has no default metadata, so it reads as null until a template is assigned.
  /// </summary>
  public static readonly DependencyProperty IconTemplateProperty =
    DependencyProperty.Register(
      nameof(IconTemplate),
      typeof(ControlTemplate),
      typeof(IconButton));
}
