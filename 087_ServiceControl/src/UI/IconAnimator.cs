/*
 * Animates a tray icon by handing each icon of an array in turn to the callback given at
 * construction, waiting a fixed interval between icons, until a newer icon set takes over.
 */
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.UIDispatcher;
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceControl.UI
{
	public class IconAnimator
	{
		private readonly Action<Icon> iconProvider;

		private Icon[] icons;
		private CancellationTokenSource cts = new CancellationTokenSource();

		public IconAnimator(Action<Icon> iconProvider)
		{
			this.iconProvider = iconProvider;
		}

		public void StartAnimation(Icon[] newIcons, TimeSpan interval)
		{
			// This compares array references, so passing the same array again leaves the running
			// loop alone.
			if (icons != newIcons)
			{
				icons = newIcons;
				// Cancels the earlier loop before a new token is issued, so the old loop stops at
				// its next delay.
				cts.Cancel();
				cts = new CancellationTokenSource();
				if (icons.Length == 1)
				{
					iconProvider(icons.First());
				}
				else
				{
					AnimateAsync(icons, interval, cts.Token).CrashOnFaulted();
				}
			}
		}

		private async Task AnimateAsync(Icon[] icons, TimeSpan interval, CancellationToken ct)
		{
			try
			{
				var index = 0;
				while (true)
				{
					iconProvider(icons[index]);
					// Wraps the index: with three icons it goes 0, 1, 2, 0.
					index = ++index % icons.Length;
					await Task.Delay(interval, ct);
				}
			}
			catch (OperationCanceledException)
			{
			}
		}
	}
}
