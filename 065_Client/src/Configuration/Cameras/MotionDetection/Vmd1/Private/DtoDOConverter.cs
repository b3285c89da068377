/*
 * Converts motion-detection windows and whole configurations between two forms: the server form
 * has an integer corner and size on a 0..9999 grid, and the client form has a fractional centre
 * and size. The configuration converters map each window in order through the window converters,
 * so both directions use the same scale.
 */
namespace Client.Configuration.Cameras.MotionDetection.Vmd1.Private
{
    using System;
    using WindowsClientApi.Video.MotionDetection.Vmd1;

    public static class DtoDOConverter
    {
        private const int CameraResolution = 9999;

        /// <summary>
        /// Divides by 9999 and moves from corner to centre by adding half the size; for example, X
        /// 0 and Width 9999 give a centre X of 0.5 and a WindowWidth of 1.0.
        /// </summary>
        public static MotionDetectionWindowDO ConvertToDO(MotionDetectionWindowDto window)
        {
            return new MotionDetectionWindowDO
            {
                Name = window.Name,
                IsExclude = window.IsExclude,
                ObjectSize = window.ObjectSize,
                History = window.History,
                Sensitivity = window.Sensitivity,
                WindowHeight = window.Height / (double)CameraResolution,
                WindowWidth = window.Width / (double)CameraResolution,
                X = (window.X / (double)CameraResolution) + (window.Width / (double)CameraResolution / 2d),
                Y = (window.Y / (double)CameraResolution) + (window.Height / (double)CameraResolution / 2d),
                Group = window.Group
            };
        }

        /// <summary>
        /// Reverses ConvertToDO by subtracting half the size from the centre and truncating toward
        /// zero. Values are capped at 9999 but, unlike the rectangle built in ActivityStreamThread,
        /// are not raised to 0 or shifted back inside. The example above comes back as X 0 and
        /// Width 9999.
        /// </summary>
        public static MotionDetectionWindowDto ConvertToDto(MotionDetectionWindowDO window)
        {
            return new MotionDetectionWindowDto
            {
                Name = window.Name,
                IsExclude = window.IsExclude,
                ObjectSize = window.ObjectSize,
                History = window.History,
                Sensitivity = window.Sensitivity,
                X = Math.Min((int)((window.X * CameraResolution) - (window.WindowWidth * CameraResolution / 2d)), CameraResolution),
                Y = Math.Min((int)((window.Y * CameraResolution) - (window.WindowHeight * CameraResolution / 2d)), CameraResolution),
                Width = Math.Min((int)(window.WindowWidth * CameraResolution), CameraResolution),
                Height = Math.Min((int)(window.WindowHeight * CameraResolution), CameraResolution),
                Group = window.Group
            };
        }

        /// <summary>
        /// Copies only the motion detection windows, one converted window per source window, in
        /// source order.
        /// </summary>
        public static Vmd1ConfigurationDO ConvertToDO(Vmd1ConfigurationDto configuration)
        {
            var vmdConfiguration = new Vmd1ConfigurationDO();
            foreach (var motionDetectionWindow in configuration.MotionDetectionWindows)
            {
                vmdConfiguration.MotionDetectionWindows.Add(ConvertToDO(motionDetectionWindow));
            }

            return vmdConfiguration;
        }

        /// <summary>
        /// Adds each converted window through AddMotionDetectionWindow, in the same order as the
        /// source list.
        /// </summary>
        public static Vmd1ConfigurationDto ConvertToDto(Vmd1ConfigurationDO configuration)
        {
            var vmdConfiguration = new Vmd1ConfigurationDto();
            foreach (var motionDetectionWindow in configuration.MotionDetectionWindows)
            {
                vmdConfiguration.AddMotionDetectionWindow(ConvertToDto(motionDetectionWindow));
            }

            return vmdConfiguration;
        }
    }
}
