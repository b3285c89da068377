/*
 * Places a button configuration on a map at the position PosX, PosY. It is the map-side
 * counterpart of the camera binding.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.ButtonHandling {

    [DataContract]
	public class ButtonMapBindingDto : ViewBindingDto {

		public ButtonMapBindingDto(int buttonConfigurationId, int mapId, double posX, double posY) : base(buttonConfigurationId) {
			MapId = mapId;
			PosX = posX;
			PosY = posY;
		}

        [DataMember]
        public int MapId { get; set; }

        [DataMember]
        public double PosX { get; set; }

        [DataMember]
        public double PosY { get; set; }
    }
}
