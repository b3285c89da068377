/*
 * Links a button configuration to a camera and records the binding's place in an ordered list;
 * Clone builds a new instance with the same three values.
 */
namespace Client.Configuration.Rules.ButtonHandling
{
    public class ButtonCameraBinding : ButtonBinding
    {
        //// Indicating that this binding should be last in the list
        public const int LastInList = -1;
  
        /// <summary>
        /// Order defaults to LastInList (-1) when the caller leaves it out.
        /// </summary>
        public ButtonCameraBinding(int buttonConfigurationId, int cameraId, int order = LastInList)
        {
            ButtonConfigurationId = buttonConfigurationId;
            CameraId = cameraId;
            Order = order;
        }
        
        public int CameraId { get; set; }

        public int Order { get; set; }

        public object Clone()
        {
            return new ButtonCameraBinding(ButtonConfigurationId, CameraId, Order);
        }
    }
}
