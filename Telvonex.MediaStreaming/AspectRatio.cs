using System;
using System.Globalization;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// A width:height ratio, kept reduced (16:9 for 1920:1080).
    /// </summary>
    public class AspectRatio : IEquatable<AspectRatio>
    {
        public AspectRatio(uint width, uint height)
        {
            var divisor = Gcd(width, height);
            this.Width = divisor == 0 ? width : width / divisor;
            this.Height = divisor == 0 ? height : height / divisor;
        }

        public uint Width { get; }

        public uint Height { get; }

        public double Value => this.Height == 0 ? 0 : (double)this.Width / this.Height;

        /// <summary>
        /// The ratio in lowest terms; an AspectRatio is kept reduced, so that is this one.
        /// </summary>
        public AspectRatio Abbreviate() => this;

        public bool Equals(AspectRatio other) => !ReferenceEquals(other, null) && this.Width == other.Width && this.Height == other.Height;

        public override bool Equals(object obj) => this.Equals(obj as AspectRatio);

        public override int GetHashCode() => (int)(this.Width * 397 ^ this.Height);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0}:{1}", this.Width, this.Height);

        private static uint Gcd(uint a, uint b)
        {
            while (b != 0)
            {
                var t = a % b;
                a = b;
                b = t;
            }

            return a;
        }
    }
}
