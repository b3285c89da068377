/*
 * Stores raw transform bytes as Base64 text: bytes 1, 2, 3 become "AQID", and a null array throws
 * ArgumentNullException.
 */
using System;

namespace ExternalApi.AcsApi.VideoSourceHandling.Cameras.Dtos
{
    public class TransformTableDto
    {
        public TransformTableDto(byte[] rawTransformTable)
        {
            RawTransformTable = Convert.ToBase64String(rawTransformTable);
        }

        public string RawTransformTable { get; }
    }
}
