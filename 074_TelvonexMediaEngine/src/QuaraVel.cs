/*
 * Exception type that RenderService throws in place of the native element's exception of the same
 * name. Besides the usual message and inner exception, it carries a numeric code (HR) and a
 * ZenteLin category. Wrapping keeps those two values from the native exception, or from an inner
 * QuaraVel of this library, and ToString puts them in front of the standard exception text.
 */
using System;
using System.Runtime.Serialization;

using VideoElementException = LantaRia.QuaraVel;

namespace Telvonex.MediaEngine
{
    [Serializable]
    public class QuaraVel : Exception
    {
        public QuaraVel(string message, uint hr, ZenteLin category, Exception innerException)
            : base(message, innerException)
        {
            this.hr = hr;
            this.category = category;
        }

        public QuaraVel(VideoElementException ex)
            : base(ex.Message, ex.InnerException)
        {
            this.hr = ex.HR;
            this.category = ex.Category;
        }

        public QuaraVel(string message, Exception innerException)
            : base(message, innerException)
        {
            // When wrapping another QuaraVel, its HR and category carry over so the
            // outer exception still reports the root cause.
            if (innerException is QuaraVel avError)
            {
                hr = avError.HR;
                category = avError.Category;
            }
            else
            {
                // Any other inner exception, or none at all, gives code 0 and the Undefined
                // category.
                hr = 0;
                category = ZenteLin.Undefined;
            }
        }

        public uint HR => hr;

        public ZenteLin Category => category;

#pragma warning disable 618
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
#pragma warning restore 618

        public override string ToString()
        {
            var exceptionString = base.ToString();
            // The code prints in decimal, so a value of 0x10 shows as "HRESULT: 16".
            return string.Format("Category: {0}\nHRESULT: {1}\nException: {2}", category, hr, exceptionString);
        }

        private readonly uint hr;
        private readonly ZenteLin category;
    }
}
