/*
 * Card is a content control whose template gets its title, text, message, corner radius and
 * overlay settings from dependency properties, so they can be bound and styled. Its look comes
 * from the default style keyed to Card. It is left out of Tab order, and UI Automation reports it
 * as a custom control named Card.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Telvonex.UI.Components.Controls;

public class Card : ContentControl
{
	/// <summary>
	/// The string properties default to an empty string rather than null, so bindings and triggers
	/// in the template see text even when nothing is set.
	/// </summary>
	public static readonly DependencyProperty TitleProperty =
		DependencyProperty.Register(nameof(Title), typeof(string), typeof(Card), new PropertyMetadata(string.Empty));

	public static readonly DependencyProperty TextProperty =
		DependencyProperty.Register(nameof(Text), typeof(string), typeof(Card), new PropertyMetadata(string.Empty));

	public static readonly DependencyProperty MessageProperty =
		DependencyProperty.Register(nameof(Message), typeof(string), typeof(Card), new PropertyMetadata(string.Empty));

	public static readonly DependencyProperty MessageTypeProperty =
		DependencyProperty.Register(nameof(MessageType), typeof(MessageType), typeof(Card), new PropertyMetadata(Controls.MessageType.Information));

	/// <summary>
	/// The title size defaults to 18; the template decides where it is used.
	/// </summary>
	public static readonly DependencyProperty TitleSizeProperty =
		DependencyProperty.Register(nameof(TitleSize), typeof(double), typeof(Card), new PropertyMetadata(18d));

	/// <summary>
	/// A long title ends in an ellipsis cut at a character boundary unless another trimming is set.
	/// </summary>
	public static readonly DependencyProperty TitleTextTrimmingProperty =
		DependencyProperty.Register(nameof(TitleTextTrimming), typeof(TextTrimming), typeof(Card), new PropertyMetadata(TextTrimming.CharacterEllipsis));

	public static readonly DependencyProperty TitleToolTipTextProperty =
		DependencyProperty.Register(nameof(TitleToolTipText), typeof(string), typeof(Card), new PropertyMetadata(string.Empty));

	/// <summary>
	/// The default CornerRadius has zero on every corner, giving square corners.
	/// </summary>
	public static readonly DependencyProperty CornerRadiusProperty =
		DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(Card), new PropertyMetadata(new CornerRadius()));

	/// <summary>
	/// IsOverlayVisible, OverlayContent and IsContentEnabledWhenOverlayIsVisible are read nowhere
	/// in this class; only the control template gives them a visible effect.
	/// </summary>
	public static readonly DependencyProperty IsOverlayVisibleProperty =
		DependencyProperty.Register(nameof(IsOverlayVisible), typeof(bool), typeof(Card), new PropertyMetadata(false));

	/// <summary>
	/// Typed as FrameworkElement, so overlay content must be an element, not plain data to be
	/// templated.
	/// </summary>
	public static readonly DependencyProperty OverlayContentProperty =
		DependencyProperty.Register(nameof(OverlayContent), typeof(FrameworkElement), typeof(Card), new UIPropertyMetadata());

	public static readonly DependencyProperty IsContentEnabledWhenOverlayIsVisibleProperty =
		DependencyProperty.Register(nameof(IsContentEnabledWhenOverlayIsVisible), typeof(bool), typeof(Card), new UIPropertyMetadata(false));
		
	static Card()
	{
		// Without this override WPF would apply the ContentControl style, not the Card style from
		// the theme resources.
		DefaultStyleKeyProperty.OverrideMetadata(typeof(Card), new FrameworkPropertyMetadata(typeof(Card)));
		// Tab navigation skips the Card itself, while focusable elements inside its content still
		// take focus.
		IsTabStopProperty.OverrideMetadata(typeof(Card), new FrameworkPropertyMetadata(false));
	}

	public double TitleSize
	{
		get => (double)this.GetValue(TitleSizeProperty);
		set => this.SetValue(TitleSizeProperty, value);
	}

	public TextTrimming TitleTextTrimming
	{
		get => (TextTrimming)this.GetValue(TitleTextTrimmingProperty);
		set => this.SetValue(TitleTextTrimmingProperty, value);
	}

	public string TitleToolTipText
	{
		get => (string)this.GetValue(TitleToolTipTextProperty);
		set => this.SetValue(TitleToolTipTextProperty, value);
	}

	public bool IsOverlayVisible
	{
		get => (bool)this.GetValue(IsOverlayVisibleProperty);
		set => this.SetValue(IsOverlayVisibleProperty, value);
	}

	public FrameworkElement OverlayContent
	{
		get => (FrameworkElement)this.GetValue(OverlayContentProperty);
		set => this.SetValue(OverlayContentProperty, value);
	}

	public string Title
	{
		get => (string)this.GetValue(TitleProperty);
		set => this.SetValue(TitleProperty, value);
	}

	public string Text
	{
		get => (string)this.GetValue(TextProperty);
		set => this.SetValue(TextProperty, value);
	}

	public string Message
	{
		get => (string)this.GetValue(MessageProperty);
		set => this.SetValue(MessageProperty, value);
	}

	public MessageType MessageType
	{
		get => (MessageType)this.GetValue(MessageTypeProperty);
		set => this.SetValue(MessageTypeProperty, value);
	}

	public CornerRadius CornerRadius
	{
		get => (CornerRadius)this.GetValue(CornerRadiusProperty);
		set => this.SetValue(CornerRadiusProperty, value);
	}

	public bool IsContentEnabledWhenOverlayIsVisible
	{
		get => (bool)this.GetValue(IsContentEnabledWhenOverlayIsVisibleProperty);
		set => this.SetValue(IsContentEnabledWhenOverlayIsVisibleProperty, value);
	}

	/// <summary>
	/// A dedicated peer lets automation clients tell a Card apart from a generic content control.
	/// </summary>
	protected override AutomationPeer OnCreateAutomationPeer()
	{
		return new CardAutomationPeer(this);
	}

	private class CardAutomationPeer : FrameworkElementAutomationPeer
	{
		public CardAutomationPeer(FrameworkElement owner)
			: base(owner)
		{
		}

		protected override string GetClassNameCore()
		{
			// nameof yields the literal Card, so renaming the class also changes the name
			// automation clients see.
			return nameof(Card);
		}

		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			return AutomationControlType.Custom;
		}
	}
}
