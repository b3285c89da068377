/*
 * Writes startup progress to the console, one line per event. For each line it remembers the row,
 * the column where the message ended and the color used, so a status word can later be written
 * after the message, or the message rewritten in place. Log and NewEvent add lines, while
 * EventStatus and ClearEventStatus update a line through the Guid that NewEvent returned. Every
 * write holds one lock and ends by restoring the original color and moving the cursor to the row
 * below the lowest recorded line.
 */
using Server.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AcsService
{
    internal sealed class ConsoleWriter : IServerStartupEventPublisher
    {
        /// <summary>
        /// Length of the longest EventStatus name, used to pad each status so a shorter one fully
        /// overwrites a longer one written earlier. For example, with a longest name of 12
        /// characters, a 4-character status gets 8 trailing spaces.
        /// </summary>
        private static readonly int MaxStatusLength = Enum.GetNames(typeof(EventStatus)).Max(x => x.Length);

        private readonly ConsoleColor originalForegroundColor;
        private readonly object writeLock = new object();
        /// <summary>
        /// Keyed by event id, each value holds where that message ended (column and row) and the
        /// color it was written in.
        /// </summary>
        private readonly IDictionary<Guid, (int CursorX, int CursorY, ConsoleColor Color)> events = new Dictionary<Guid, (int CursorX, int CursorY, ConsoleColor Color)>();

        public ConsoleWriter()
        {
            this.originalForegroundColor = Console.ForegroundColor;
            Console.CursorVisible = false;
        }

        public void Log(string message, ConsoleColor color = ConsoleColor.DarkGreen)
        {
            this.NewEvent(message, color);
        }

        public Guid NewEvent(string message)
        {
            return this.NewEvent(message, ConsoleColor.DarkYellow);
        }

        public void EventStatus(Guid eventId, EventStatus status, string message = null)
        {
            this.UpdateEvent(eventId, status.ToString().ToUpperInvariant(), message, GetStatusColor(status));
        }

        public void ClearEventStatus(Guid eventId)
        {
            this.UpdateEvent(eventId, string.Empty, null, ConsoleColor.White);
        }

        private Guid NewEvent(string message, ConsoleColor color)
        {
            lock (this.writeLock)
            {
                Console.ForegroundColor = color;
                // New messages always start at column 0 on the row after the lowest recorded
                // event.
                Console.CursorLeft = 0;
                Console.CursorTop = this.GetNextCursorTop();
                Console.Write(message);

                var eventId = Guid.NewGuid();
                // The cursor read after Write sits just past the end of the message, so the stored
                // column and row are where a later status is placed.
                this.events.Add(eventId, (Console.CursorLeft, Console.CursorTop, color));

                this.ResetCursor();
                return eventId;
            }
        }

        private void UpdateEvent(Guid eventId, string status, string message = null, ConsoleColor color = ConsoleColor.White)
        {
            lock (this.writeLock)
            {
                // Unknown ids are ignored without writing anything.
                if (!this.events.TryGetValue(eventId, out var previousEvent))
                {
                    return;
                }

                Console.CursorTop = previousEvent.CursorY;

                if (message != null)
                {
                    Console.ForegroundColor = previousEvent.Color;
                    Console.CursorLeft = 0;
                    Console.Write(new string(' ', Console.WindowWidth)); // Reset last event message in case the new message has fewer characters.
                    // Writing a full window width of spaces can wrap the cursor onto the next row,
                    // so the row and column are set again before the new text.
                    Console.CursorTop = previousEvent.CursorY;
                    Console.CursorLeft = 0;

                    Console.Write(message);
                    // The tuple is a value copy, so the dictionary entry must be replaced for
                    // later status writes to land after the new message.
                    previousEvent.CursorX = Console.CursorLeft;
                    this.events[eventId] = previousEvent;
                }

                Console.ForegroundColor = color;
                // The status starts one column past the end of the message. A message ending at
                // column 20 puts its status at column 21.
                Console.CursorLeft = previousEvent.CursorX + 1;
                Console.Write(PadEventStatus(status));

                this.ResetCursor();
            }
        }

        private int GetNextCursorTop()
        {
            // Ordering by row and taking the last value gives the highest row. The int? cast lets
            // an empty set yield null, which keeps "no events" apart from "one event on row 0".
            // For recorded rows 0, 1 and 2, the next row is 3.
            var latestCursorTop = this.events.Values.OrderBy(x => x.CursorY).Select(x => (int?)x.CursorY).LastOrDefault();

            if (latestCursorTop == null)
            {
                return 0;
            }

            return latestCursorTop.Value + 1;
        }

        private void ResetCursor()
        {
            Console.ForegroundColor = this.originalForegroundColor;
            // Parking the cursor below the last event line keeps ordinary console output from
            // landing on a tracked line.
            Console.CursorTop = this.GetNextCursorTop();
        }

        /// <summary>
        /// Error is shown in dark red, the six listed statuses in dark gray, and any other status
        /// in white.
        /// </summary>
        private static ConsoleColor GetStatusColor(EventStatus status)
        {
            switch (status)
            {
                case Server.Common.EventStatus.Disconnected:
                case Server.Common.EventStatus.Failed:
                case Server.Common.EventStatus.Fatal:
                case Server.Common.EventStatus.NotFound:
                case Server.Common.EventStatus.Skipped:
                case Server.Common.EventStatus.Unavailable:
                    return ConsoleColor.DarkGray;
                case Server.Common.EventStatus.Error:
                    return ConsoleColor.DarkRed;
                default:
                    return ConsoleColor.White;
            }
        }

        private static string PadEventStatus(string eventStatus)
        {
            // ClearEventStatus passes an empty string, which becomes a run of MaxStatusLength
            // spaces that blanks the previous status. Math.Max keeps the count from going
            // negative.
            return eventStatus + new string(' ', Math.Max(0, MaxStatusLength - eventStatus.Length));
        }
    }
}
