using System;
using Client.Application.TelvonexBackground.Private;

namespace Client.Application.TelvonexBackground;

/// <summary>
/// Controls the visibility of the background.
/// </summary>
public interface ITelvonexBackgroundService
{
    /// <summary>
    /// Triggered when the background visibility is changed.
    /// </summary>
    event EventHandler BackgroundVisibilityChanged;

    /// <summary>
    /// Gets a value indicating whether the background is visible.
    /// </summary>
    bool IsBackgroundVisible { get; }

    /// <summary>
    /// Creates a token that manages the background visibility.
    /// </summary>
    /// <returns>The <see cref="BackgroundVisibilityToken"/>.</returns>
    BackgroundVisibilityToken CreateBackgroundVisibilityToken();
}
