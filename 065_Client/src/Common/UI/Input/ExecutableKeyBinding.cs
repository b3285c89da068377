/*
 * Key binding whose Key and Modifiers are dependency properties, with matching done by an
 * ExecutableKeyGesture that reads them from this binding at match time. The gesture matches only
 * when the command can currently execute, and it maps Alt and IME key reports to the real key.
 * Because the gesture points at its binding, each clone or frozen copy gets a new gesture pointing
 * at the copy.
 */
using System.Windows;
using System.Windows.Input;

namespace Client.Common.UI.Input;

public class ExecutableKeyBinding : InputBinding
{
	public static readonly DependencyProperty KeyProperty =
		DependencyProperty.Register(nameof(Key), typeof(Key), typeof(ExecutableKeyBinding));

	public static readonly DependencyProperty ModifiersProperty =
		DependencyProperty.Register(nameof(Modifiers), typeof(ModifierKeys), typeof(ExecutableKeyBinding));

	public ExecutableKeyBinding()
	{
		Gesture = new ExecutableKeyGesture(this);
	}

	public Key Key
	{
		get => (Key)GetValue(KeyProperty);
		set => SetValue(KeyProperty, value);
	}

	public ModifierKeys Modifiers
	{
		get => (ModifierKeys)GetValue(ModifiersProperty);
		set => SetValue(ModifiersProperty, value);
	}

	protected override Freezable CreateInstanceCore()
	{
		return new ExecutableKeyBinding();
	}

	protected override void CloneCore(Freezable sourceFreezable)
	{
		base.CloneCore(sourceFreezable);
		// Runs after the base copy so the last gesture assigned is the one pointing at this
		// instance, not at the source.
		RebindGesture();
	}

	protected override void CloneCurrentValueCore(Freezable sourceFreezable)
	{
		base.CloneCurrentValueCore(sourceFreezable);
		RebindGesture();
	}

	protected override void GetAsFrozenCore(Freezable sourceFreezable)
	{
		base.GetAsFrozenCore(sourceFreezable);
		RebindGesture();
	}

	protected override void GetCurrentValueAsFrozenCore(Freezable sourceFreezable)
	{
		base.GetCurrentValueAsFrozenCore(sourceFreezable);
		RebindGesture();
	}

	private void RebindGesture()
	{
		Gesture = new ExecutableKeyGesture(this);
	}
}
