using System.Windows.Input;

namespace Client.Common.UI.Input;

internal class ExecutableKeyGesture : InputGesture
{
	private readonly ExecutableKeyBinding binding;

	public ExecutableKeyGesture(ExecutableKeyBinding binding)
	{
		this.binding = binding;
	}

	public override bool Matches(object targetElement, InputEventArgs inputEventArgs)
	{
		if (inputEventArgs is not KeyEventArgs keyEventArgs)
		{
			return false;
		}

		// A binding whose command is missing or cannot execute never matches, letting the key fall
		// through to other handlers.
		return GetEffectiveKey(keyEventArgs) == binding.Key &&
			Keyboard.Modifiers == binding.Modifiers &&
			binding.Command?.CanExecute(binding.CommandParameter) == true;
	}

	private Key GetEffectiveKey(KeyEventArgs keyEventArgs)
	{
		return keyEventArgs.Key switch
		{
			// WPF reports Alt combinations through SystemKey instead of the normal Key value.
			Key.System => keyEventArgs.SystemKey,
			// IME events can report the processed key instead of the raw hardware key.
			Key.ImeProcessed => keyEventArgs.ImeProcessedKey,
			Key.DeadCharProcessed => keyEventArgs.DeadCharProcessedKey,
			_ => keyEventArgs.Key
		};
	}
}
