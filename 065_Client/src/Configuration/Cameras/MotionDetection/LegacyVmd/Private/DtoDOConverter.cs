/*
 * Converts motion detection windows and whole VMD configurations between the server form and the
 * client form. The server form stores the top-left corner and size as integers in 0..9999. The
 * client form stores the window centre and size as fractions of the frame.
 */
using Client.Configuration.Cameras.MotionDetection.Vmd1;
using Client.Configuration.Cameras.MotionDetection.Vmd1.Private;
using System;
using WindowsClientApi.Video.MotionDetection.LegacyVmd;

namespace Client.Configuration.Cameras.MotionDetection.LegacyVmd.Private
{
	public static class DtoDOConverter
	{
		private const int CameraResolution = 9999;

		public static MotionDetectionWindowDO ConvertToDO(MotionDetectionWindowDto window)
		{
			MotionDetectionWindowDO retVal = new MotionDetectionWindowDO();
			retVal.Name = window.Name;
			retVal.IsExclude = window.IsExclude;
			retVal.ObjectSize = window.ObjectSize;
			retVal.History = window.History;
			retVal.Sensitivity = window.Sensitivity;
			// Example: Width=2000 gives 2000/9999, about 0.2; X=4000 then gives a centre of about
			// 0.4+0.1=0.5.
			retVal.WindowHeight = (double)window.Height / CameraResolution;
			retVal.WindowWidth = (double)window.Width / CameraResolution;
			retVal.X = (double)window.X / CameraResolution + retVal.WindowWidth / 2.0;
			retVal.Y = (double)window.Y / CameraResolution + retVal.WindowHeight / 2.0;
			retVal.Group = window.Group;
			return retVal;
		}

		public static MotionDetectionWindowDto ConvertToDto(MotionDetectionWindowDO window)
		{
			MotionDetectionWindowDto retVal = new MotionDetectionWindowDto();
			retVal.Name = window.Name;
			retVal.IsExclude = window.IsExclude;
			retVal.ObjectSize = window.ObjectSize;
			retVal.History = window.History;
			retVal.Sensitivity = window.Sensitivity;
			// Reverses the centre offset, truncating toward zero. Values are capped at 9999, but
			// there is no lower bound here.
			retVal.X = Math.Min((int)(window.X * CameraResolution - window.WindowWidth * CameraResolution / 2.0), CameraResolution);
			retVal.Y = Math.Min((int)(window.Y * CameraResolution - window.WindowHeight * CameraResolution / 2.0), CameraResolution);
			retVal.Width = Math.Min((int)(window.WindowWidth * CameraResolution), CameraResolution);
			retVal.Height = Math.Min((int)(window.WindowHeight * CameraResolution), CameraResolution);
			retVal.Group = window.Group;
			return retVal;
		}

		/// <summary>
		/// Converts each window in order; the configuration itself carries no other fields.
		/// </summary>
		public static Vmd1ConfigurationDO ConvertToDO(Vmd1ConfigurationDto configuration)
		{
			Vmd1ConfigurationDO retVal = new Vmd1ConfigurationDO();
			foreach (MotionDetectionWindowDto window in configuration.MotionDetectionWindows)
			{
				retVal.MotionDetectionWindows.Add(ConvertToDO(window));
			}
			return retVal;
		}

		public static Vmd1ConfigurationDto ConvertToDto(Vmd1ConfigurationDO configuration)
		{
			Vmd1ConfigurationDto retVal = new Vmd1ConfigurationDto();
			foreach (MotionDetectionWindowDO window in configuration.MotionDetectionWindows)
			{
				retVal.AddMotionDetectionWindow(ConvertToDto(window));
			}
			return retVal;
		}
	}
}
