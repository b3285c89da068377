/*
 * Places a button configuration on a map at an x and y position, and can duplicate itself while
 * keeping or dropping the configuration id.
 */
using System;

namespace Client.Configuration.Rules.ButtonHandling
{
    public class ButtonMapBinding : ButtonBinding, ICloneable
    {
        private const double DefaultMapPosX = 0.5;
        private const double DefaultMapPosY = 0.5;

        /// <summary>
        /// Without coordinates, the binding sits at 0.5 on both axes.
        /// </summary>
        public ButtonMapBinding(int buttonConfigurationId, int mapId)
            : this(buttonConfigurationId, mapId, DefaultMapPosX, DefaultMapPosY)
        {
        }

        public ButtonMapBinding(int buttonConfigurationId, int mapId, double posX, double posY)
        {
            ButtonConfigurationId = buttonConfigurationId;
            MapId = mapId;
            PosX = posX;
            PosY = posY;
        }

        public int MapId { get; set; }

        public double PosX { get; set; }

        public double PosY { get; set; }

        public object Clone()
        {
            return new ButtonMapBinding(this.ButtonConfigurationId, this.MapId, this.PosX, this.PosY);
        }

        /// <summary>
        /// Copy keeps the map and the position but sets the configuration id to 0, while Clone
        /// keeps all four values.
        /// </summary>
        public object Copy()
        {
            return new ButtonMapBinding(0, MapId, this.PosX, this.PosY);
        }
    }
}
