/*
 * Repeats an action on a thread-pool task while a hotkey stays pressed, waiting dueTime
 * milliseconds between runs. Starting a loop cancels the previous loop's token source and replaces
 * it, so a new loop ends the older one. CancelOperation stops the current loop from outside.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Client.Application.Hotkey.Settings;

namespace Client.Application.Hotkey.Private;

[SingleInstance]
public class HotkeyContinuousService : IHotkeyContinuousService
{
    private readonly IPressedHotkeyService pressedHotkeyService;
    private readonly object syncLock = new object();
    private CancellationTokenSource cts;

    public HotkeyContinuousService(IPressedHotkeyService pressedHotkeyService)
    {
        this.pressedHotkeyService = pressedHotkeyService;
    }

    public Task DoWhileAsync(HotkeyName hotkeyName, Action action, int dueTime)
    {
        return Task.Run(() => DoWhileInternalAsync(hotkeyName, action, dueTime));
    }

    public void CancelOperation()
    {
        lock (syncLock)
        {
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }
    }

    private async Task DoWhileInternalAsync(HotkeyName hotkeyName, Action action, int dueTime)
    {
        CancellationToken ct = CreateCancellationToken();

        try
        {
            do
            {
                // The action runs once before the pressed check. For example, with dueTime 100 and
                // the key held for 350 ms, it runs at about 0, 100, 200 and 300 ms.
                action.Invoke();
                await Task.Delay(dueTime, ct);
            }
            while (pressedHotkeyService.IsPressed(hotkeyName) && !ct.IsCancellationRequested);
        }
        catch (OperationCanceledException)
        {
            // Do nothing
            return;
        }

        // Reached only when the key was released. A cancelled loop returns from the catch and
        // leaves the token source to whoever cancelled it.
        CancelOperation();
    }

    private CancellationToken CreateCancellationToken()
    {
        lock (syncLock)
        {
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
            return cts.Token;
        }
    }
}
