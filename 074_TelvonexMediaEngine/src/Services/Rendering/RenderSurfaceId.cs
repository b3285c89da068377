/*
 * Wraps an int as a typed render surface id with value equality, so ids can serve as dictionary
 * keys and be compared with == or turned back into their int only through explicit casts.
 */
namespace Telvonex.MediaEngine.Services.Rendering
{
    using System;
    using System.Globalization;

    public class RenderSurfaceId
    {
        private readonly int id;

        private RenderSurfaceId(int id)
        {
            this.id = id;
        }

        public static explicit operator RenderSurfaceId(int id)
        {
            return new RenderSurfaceId(id);
        }

        public static explicit operator int(RenderSurfaceId id)
        {
            return id.id;
        }

        /// <summary>
        /// object.Equals treats two nulls as equal and a single null as unequal before calling
        /// Equals.
        /// </summary>
        public static bool operator ==(RenderSurfaceId id1, RenderSurfaceId id2)
        {
            return object.Equals(id1, id2);
        }

        public static bool operator !=(RenderSurfaceId id1, RenderSurfaceId id2)
        {
            return !object.Equals(id1, id2);
        }

        public override bool Equals(object obj)
        {
            // A null or non-id argument yields a null id, and comparing an int with null is false.
            return this.id == (obj as RenderSurfaceId)?.id;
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
