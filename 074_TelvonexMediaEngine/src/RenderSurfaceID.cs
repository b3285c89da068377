/*
 * Immutable identifier for a render surface that wraps an int and compares by value. Two instances
 * made from the same number are equal, give the same hash and find the same dictionary entry. The
 * constructor is private, so the explicit cast from int is the only way to make an ID.
 */
using System;

namespace Telvonex.MediaEngine
{
    public class RenderSurfaceID
    {
        /// <summary>
        /// Explicit conversion from an integer identifier to a RenderSurfaceID.
        /// </summary>
        /// <param name="id">Identifier to convert from</param>
        public static explicit operator RenderSurfaceID(int id)
        {
            return new RenderSurfaceID(id);
        }

        public static explicit operator int(RenderSurfaceID id)
        {
            return id.id;
        }

        public override bool Equals(object obj)
        {
            if (null == obj) { return false; }

            var otherID = obj as RenderSurfaceID;
            if (null == otherID) { return false; }

            return this.id == otherID.id;
        }

        public static bool operator==(RenderSurfaceID id1, RenderSurfaceID id2)
        {
            // Object.Equals deals with nulls first: two nulls are equal, and a null and a non-null
            // ID are not.
            return Object.Equals(id1, id2);
        }

        public static bool operator!=(RenderSurfaceID id1, RenderSurfaceID id2)
        {
            return !Object.Equals(id1, id2);
        }

        public override int GetHashCode()
        {
            return id.GetHashCode();
        }

        public override string ToString()
        {
            // For example, ID 42 prints as "RenderSurface#42".
            return String.Format("RenderSurface#{0}", (int)this);
        }

        private RenderSurfaceID(int id)
        {
            this.id = id;
        }

        private readonly int id;
    }
}
