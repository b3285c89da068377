/*
 * Internal source that raises a Tick event for timeline frames.
 */
using System;
using System.Windows.Threading;

namespace Client.Common.UI.Controls.TimeLine;
internal interface ITimelineFrameTickSource
{
    event EventHandler Tick;
}
