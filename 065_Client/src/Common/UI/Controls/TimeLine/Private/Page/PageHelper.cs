using System;
using System.Runtime;
using Client.Common.Cameras.Data;

namespace Client.Common.UI.Controls.TimeLine.Private.Page
{
	internal class PageHelper
	{
		/// <summary>
		/// Remove part of event that is older then user time limit
		/// </summary>
		/// <param name="dateTime"></param>
		/// <param name="camera"></param>
		/// <param name="model"></param>
		/// <returns>Return true if event was crop</returns>
		public static bool CropEventStart(DateTime dateTime, CameraModel camera, EventModel model)
		{
			var timeLimit = camera?.UserPrivileges.PlaybackTimeLimit;
			if (timeLimit == null)
			{
				return false;
			}

			// The limit is in minutes. With dateTime 12:00 and a limit of 60, any part of the
			// event before 11:00 is cut off.
			var start = dateTime - TimeSpan.FromMinutes(timeLimit.Value);
			if (start > model.Start)
			{ 
				model.UpdateStart(start);
                return true;
			}

            return false;
		}

		public static bool IsEventInTimelineLimit(DateTime now, CameraModel camera, DateTime? eventStop, DateTime end)
		{
			var timeLimit = camera?.UserPrivileges.PlaybackTimeLimit;
			if (timeLimit == null)
			{
				return true;
			}

			var start = now - TimeSpan.FromMinutes(timeLimit.Value);

			// An open-ended event, or one stopping after the page end, is judged by the page end
			// instead.
			if (eventStop == null || end < eventStop)
			{
				return start < end;
			}

            return start < eventStop;
		}
	}
}
