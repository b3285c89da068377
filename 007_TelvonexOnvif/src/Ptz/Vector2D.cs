namespace Telvonex.Onvif.Ptz
{
    /// <summary>
    /// A two parameter vector
    /// </summary>
    public class Vector2D
    {
        /// <summary>
        /// Constructor of a Vector2D.
        /// </summary>
        public Vector2D(float x, float y)
        {
            this.X = x;
            this.Y = y;
        }

        /// <summary>
        /// X value of this Vector
        /// </summary>
        public float X { get; private set; }

        /// <summary>
        /// Y value of this Vector
        /// </summary>
        public float Y { get; private set; }

        /// <summary>
        /// Returns a human-readable string representation for this Vector
        /// </summary>
        /// <returns>String representation for this Vector.</returns>
        public override string ToString()
        {
            // The floats are formatted in the current culture, so 0.5 may print as "0,5", which
            // makes the comma separator ambiguous.
            return "(" + this.X + ", " + this.Y + ")";
        }
    }
}
