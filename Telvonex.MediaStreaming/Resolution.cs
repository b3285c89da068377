using System;
using System.Globalization;

namespace Telvonex.MediaStreaming
{
    public struct Resolution : IEquatable<Resolution>
    {
        public Resolution(uint width, uint height)
        {
            this.Width = width;
            this.Height = height;
        }

        public uint Width { get; }

        public uint Height { get; }

        public bool Equals(Resolution other) => this.Width == other.Width && this.Height == other.Height;

        public override bool Equals(object obj) => obj is Resolution other && this.Equals(other);

        public override int GetHashCode() => (int)(this.Width * 397 ^ this.Height);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0}x{1}", this.Width, this.Height);
    }
}
