/*
 * Holds a raw transform table with its id and description, set once by the constructor and
 * read-only from outside. Clone builds a new instance that shares the same byte array.
 */
using System;

namespace Client.Common.Cameras.Data
{
    public class TransformTable : ICloneable
    {
        public TransformTable(byte[] rawTransformTable, string id, string description)
        {
            RawTransformTable = rawTransformTable;

            Id = id;

            Description = description;
        }

        public byte[] RawTransformTable { get; private set; }

        public string Id { get; private set; }

        public string Description { get; private set; }

        public object Clone()
        {
            return new TransformTable(RawTransformTable, Id, Description);
        }
    }
}
