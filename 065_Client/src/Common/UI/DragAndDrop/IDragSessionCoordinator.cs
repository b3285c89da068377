using System;
#pragma warning disable SA1623
#pragma warning disable SA1401

namespace Client.Common.UI.DragAndDrop;

/// <summary>
/// Keeps the participants to notify when a drag session begins and ends.
/// </summary>
public interface IDragSessionCoordinator
{
    void AddParticipant(IDragSessionParticipant participant);
    void RemoveParticipant(IDragSessionParticipant participant);

    /// <summary>
    /// Begins a drag session and notifies all registered participants about it, by invoking the
    /// <see cref="IDragSessionParticipant.OnDragSessionStarted()"/> method.
    /// </summary>
    /// <returns>An <see cref="IDisposable"/> instance that when disposed, ends the drag session and
    /// notifies all registered participants about it, by invoking the
    /// <see cref="IDragSessionParticipant.OnDragSessionEnded()"/> method.</returns>
    /// <exception cref="InvalidOperationException">If a drag session is already active.</exception>
    IDisposable BeginSession();
}

/// <summary>
/// Each Started call is followed by an Ended call when the session is disposed.
/// </summary>
public interface IDragSessionParticipant
{
    void OnDragSessionStarted();
    void OnDragSessionEnded();
}
