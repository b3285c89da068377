/*
 * A lookless WPF control; its look comes from a theme style keyed to this type.
 */
namespace Client.Views.Status;

using System.Windows;
using System.Windows.Controls;
using Telvonex.Core.DependencyInjection;

public class StatusView : Control
{
    /// <summary>
    /// Without this override the control would take the base Control's default style instead of its
    /// own template.
    /// </summary>
    static StatusView()
        => DefaultStyleKeyProperty.OverrideMetadata(typeof(StatusView), new FrameworkPropertyMetadata(typeof(StatusView)));
}
