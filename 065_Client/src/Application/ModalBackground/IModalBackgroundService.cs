namespace Client.Application.ModalBackground
{
	using Client.Application.ModalBackground.Private;
	using System;

	/// <summary>
	/// Types can implement this to take responsibility for controlling background visibility during a modal operation.
	/// </summary>
	public interface IModalBackgroundService
	{
		/// <summary>
		/// Occurs when background visibility changes.
		/// </summary>
		event EventHandler BackgroundVisibilityChanged;

		/// <summary>
		/// Determine if the background is visible.
		/// </summary>
		Boolean IsBackgroundVisible { get; }

		/// <summary>
		/// Create a background visibility token.
		/// </summary>
		BackgroundVisibilityToken CreateBackgroundVisibilityToken();
	}
}
