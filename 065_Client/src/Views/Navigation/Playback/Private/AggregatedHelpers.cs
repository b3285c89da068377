/*
 * Extension methods that treat a group of stream controllers as one player. They pause, play and
 * position every controller, and merge the group's state into a single buffering flag, graph state
 * or slowest/fastest position. Step advances one controller frame by frame up to a target time.
 */
namespace Client.Views.Navigation.Playback.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using Telvonex.MediaEngine.Streaming;
    using Telvonex.MediaEngine.Streaming.Data;

    internal static class AggregatedHelpers
    {
        #region Public methods
        public static void Pause(
            this IEnumerable<IStreamController> controllers,
            bool synchronizePosition = false,
            bool parallel = false)
        {
            // Parallel mode materializes the sequence into a fixed list first. In either mode the
            // call returns only after every controller's Pause has run.
            if (parallel)
            {
                Parallel.ForEach(controllers.ToList(), (IStreamController c) => c.Pause(synchronizePosition));
            }
            else
            {
                controllers.ForEach((IStreamController c) => c.Pause(synchronizePosition));
            }
        }

        public static void Play(this IEnumerable<IStreamController> controllers)
        {
            controllers.ForEach((IStreamController c) => c.Play());
        }

        public static bool GetIsBuffering(this IEnumerable<IStreamController> controllers)
        {
            return controllers.Any(c => c.IsBuffering);
        }

        public static FilterGraphState GetGraphState(this IEnumerable<IStreamController> controllers)
        {
            var controllersList = controllers.ToList();

            // Running wins over Paused: one running and one paused controller give Running. An
            // empty list, or a list with no running or paused controller, gives None.
            return !controllersList.Any()
                   ? FilterGraphState.None
                   : controllersList.Any(c => c.GraphState == FilterGraphState.Running)
                     ? FilterGraphState.Running
                     : controllersList.Any(c => c.GraphState == FilterGraphState.Paused)
                       ? FilterGraphState.Paused
                       : FilterGraphState.None;
        }

        public static DateTime? GetSlowestPosition(this IEnumerable<IStreamController> controllers)
        {
            // Casting to DateTime? makes an empty group return null instead of DateTime.MinValue.
            // The earliest position counts as the slowest.
            return controllers.Select(controller => (DateTime?)controller.UtcPosition).OrderBy(pos => pos).FirstOrDefault();
        }

        public static DateTime? GetFastestPosition(this IEnumerable<IStreamController> controllers)
        {
            return controllers.Select(controller => (DateTime?)controller.UtcPosition).OrderByDescending(pos => pos).FirstOrDefault();
        }

        public static void SetPosition(this IEnumerable<IStreamController> controllers, DateTime? pos)
        {
            // A null position, which the position helpers return for an empty group, leaves every
            // controller untouched.
            if (!pos.HasValue)
            {
                return;
            }

            // Controllers without an InitialUtcPosition in their configuration are skipped.
            controllers.Where(c => c.Configuration.InitialUtcPosition.HasValue).ForEach(c => c.UtcPosition = pos.Value);
        }

        /// <summary>
        /// Runs the action on each controller in sequence order; an exception stops the remaining
        /// controllers.
        /// </summary>
        public static void ForEach(this IEnumerable<IStreamController> controllers, Action<IStreamController> operation)
        {
            foreach (var controller in controllers)
            {
                operation(controller);
            }
        }

        public static void Step(this IStreamController controller, DateTime pos)
        {
            var frameRate = controller.Metrics.TargetFrameRate;
            if (frameRate <= 0)
            {
                frameRate = 5.0;
            }

            var duration = pos - controller.UtcPosition;
            if (duration <= TimeSpan.Zero)
            {
                return;
            }

            // Frames = floor(ms × rate / 1000). At 12 fps, a target 1,500 ms ahead gives 18
            // frames. At the 5 fps fallback, 150 ms gives 0.75, floored to 0, so nothing steps.
            // Targets at or behind the current position already returned above.
            var frames = (int)Math.Floor(duration.TotalMilliseconds * frameRate / 1000);
            if (frames <= 0)
            {
                return;
            }

            controller.Step((uint)frames);
        }
        #endregion Public methods
    }
}
