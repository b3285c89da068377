/*
 * A sealed control whose appearance comes entirely from its default style; it adds only a Size
 * value, which is 20 unless set.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Telvonex.UI.Components.Controls;

public sealed class FontIcon : Control
{
	public static readonly DependencyProperty SizeProperty =
		DependencyProperty.Register(nameof(Size), typeof(double), typeof(FontIcon), new PropertyMetadata(20.0));

	static FontIcon()
	{
		DefaultStyleKeyProperty.OverrideMetadata(typeof(FontIcon), new FrameworkPropertyMetadata(typeof(FontIcon)));
	}

	public double Size
	{
		get => (double)this.GetValue(SizeProperty);
		set => this.SetValue(SizeProperty, value);
	}

	/// <summary>
	/// A plain FrameworkElementAutomationPeer exposes this element with the base peer's default
	/// name and control type.
	/// </summary>
	protected override AutomationPeer OnCreateAutomationPeer() => new FrameworkElementAutomationPeer(this);
}
