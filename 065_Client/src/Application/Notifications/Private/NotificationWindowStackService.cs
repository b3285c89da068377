/*
 * Keeps, per screen key, an ordered list of windows with their heights so each new window gets an
 * offset equal to the heights already registered on that screen. Unregister removes a window from
 * whichever screen list holds it, then calls ShiftDown with the removed height on every window
 * registered after it in that list. Both methods update the lists under one lock.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;

namespace Client.Application.Notifications.Private
{
    /// <summary>
    /// Tracks notification windows for each screen and repositions them when items disappear.
    /// </summary>
    [SingleInstance]
    public sealed class NotificationWindowStackService : INotificationWindowStackService
    {
        private readonly object sync = new();
        private readonly Dictionary<string, List<Entry>> entriesByScreen = new();

        public double Register(NotificationWindow window, string screenKey, double height)
        {
            lock (sync)
            {
                if (!entriesByScreen.TryGetValue(screenKey, out var entries))
                {
                    entries = new List<Entry>();
                    entriesByScreen[screenKey] = entries;
                }

                // The offset is taken before the new entry is added: heights 80 and 60 already on
                // a screen give offset 140 for the third window.
                var offset = entries.Sum(entry => entry.Height);
                entries.Add(new Entry(window, height));
                return offset;
            }
        }

        public void Unregister(NotificationWindow window)
        {
            List<Entry>? affectedEntries = null;
            double removedHeight = 0;

            lock (sync)
            {
                foreach (var entries in entriesByScreen.Values)
                {
                    // Windows are matched by reference; an unregistered window changes nothing.
                    var index = entries.FindIndex(entry => ReferenceEquals(entry.Window, window));
                    if (index < 0)
                        continue;

                    var removedEntry = entries[index];
                    removedHeight = removedEntry.Height;
                    entries.RemoveAt(index);
                    // Later entries are copied inside the lock so the ShiftDown calls run after it
                    // is released.
                    affectedEntries = entries.Skip(index).ToList();
                    break;
                }
            }

            if (affectedEntries is not null)
            {
                foreach (var entry in affectedEntries)
                    entry.Window.ShiftDown(removedHeight);
            }
        }

        private readonly struct Entry
        {
            public Entry(NotificationWindow window, double height)
            {
                Window = window;
                Height = height;
            }

            public NotificationWindow Window { get; }

            public double Height { get; }
        }
    }
}
