/*
 * Wraps an int as a typed render window id with value equality; explicit casts are the only
 * conversions to and from int.
 */
namespace Telvonex.MediaEngine.Services.Rendering
{
    using System;
    using System.Globalization;

    public class RenderWindowId
    {
        private readonly int id;

        private RenderWindowId(int id)
        {
            this.id = id;
        }

        public static explicit operator RenderWindowId(int id)
        {
            return new RenderWindowId(id);
        }

        public static explicit operator int(RenderWindowId id)
        {
            return id.id;
        }

        public static bool operator ==(RenderWindowId id1, RenderWindowId id2)
        {
            return object.Equals(id1, id2);
        }

        public static bool operator !=(RenderWindowId id1, RenderWindowId id2)
        {
            return !object.Equals(id1, id2);
        }

        public override bool Equals(object obj)
        {
            // A null or different-type argument makes the comparison with null false.
            return this.id == (obj as RenderWindowId)?.id;
        }

        public override int GetHashCode()
        {
            return this.id.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RenderSurface#{0}", this.id);
        }
    }
}
