/*
 * Handle returned by BeginSession; disposing ends the session on its coordinator once, and later
 * Dispose calls are ignored.
 */
using System;

namespace Client.Common.UI.DragAndDrop.Private;

internal class DragSession : IDisposable
{
	private readonly DragSessionCoordinator coordinator;
	private bool isDisposed;

	public DragSession(DragSessionCoordinator coordinator)
	{
		this.coordinator = coordinator;
	}

	public void Dispose()
	{
		if (isDisposed)
		{
			return;
		}

		isDisposed = true;
		coordinator.EndSession();
	}
}
