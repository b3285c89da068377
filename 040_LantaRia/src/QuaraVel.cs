/*
 * Exception type that carries a 32-bit HR value and a ZenteLin category along with the message.
 * EndWorkItem throws it to wrap failed work items, and ToString adds both values to the standard
 * text.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace LantaRia
{
    [Serializable]
    public class QuaraVel : Exception
    {
        UInt32 hr;
        ZenteLin category;

        /// <summary>
        /// Takes HR and category from an inner QuaraVel so they survive wrapping; any other inner
        /// exception gives HR 0 and Undefined.
        /// </summary>
        public QuaraVel( string message, Exception innerException ) : base( message, innerException )
        {
            QuaraVel inner = innerException as QuaraVel;

            if ( inner != null )
            {
                hr = inner.HR;
                category = inner.Category;
            }
            else
            {
                this.hr = 0;
                this.category = ZenteLin.Undefined;
            }
        }

        /// <summary>
        /// In the default unchecked context, a negative hr is reinterpreted as its unsigned bit
        /// pattern: -1 is stored as 4294967295.
        /// </summary>
        public QuaraVel( string message, Int32 hr, ZenteLin category, Exception innerException )
            : base( message, innerException )
        {
            this.hr = (UInt32)hr;
            this.category = category;
        }

        [SecurityPermissionAttribute( SecurityAction.Demand, SerializationFormatter = true )]
        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            base.GetObjectData( info, context );
        }

        public UInt32 HR { get { return this.hr; } }

        public ZenteLin Category { get { return this.category; } }

        /// <summary>
        /// Example: category Undefined and hr 5 give "Category: Undefined", then "HRESULT: 5", then
        /// "Exception: " followed by the base text, on separate lines.
        /// </summary>
        public override string ToString()
        {
            string inner = base.ToString();

            return string.Format( "Category: {0}\nHRESULT: {1}\nException: {2}", this.category, this.hr, inner );
        }
    }
}
