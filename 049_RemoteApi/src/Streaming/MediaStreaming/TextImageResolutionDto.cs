/*
 * A resolution given by one TextImageResolution value, compared by that value and printed as its
 * short name.
 */
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    [DataContract]
    public class TextImageResolutionDto : ImageResolutionDto
    {
        private const string QCifText = "QCIF";
        private const string CifText = "CIF";
        private const string TwoCifText = "2CIF";
        private const string TwoCifExpText = "2CIFEXP";
        private const string FourCifText = "4CIF";
        private const string D1Text = "D1";

        public TextImageResolutionDto(TextImageResolution value)
        {
            Value = value;
        }

        [DataMember]
        public TextImageResolution Value { get; private set; }
        
        /// <summary>
        /// Maps each of the six known values to its text, for example TwoCifExp to "2CIFEXP". Any
        /// other value throws InvalidOperationException, and the return after ThrowException is
        /// never reached.
        /// </summary>
        public override string ToString()
        {
            switch (Value)
            {
                case TextImageResolution.QCif: return QCifText;
                case TextImageResolution.Cif: return CifText;
                case TextImageResolution.TwoCif: return TwoCifText;
                case TextImageResolution.TwoCifExp: return TwoCifExpText;
                case TextImageResolution.FourCif: return FourCifText;
                case TextImageResolution.D1: return D1Text;
                default:
                    ThrowException();
                    return "";
            }
        }

        public override bool IsIdentical(ImageResolutionDto other)
        {
            // False for null or a numeric resolution; two text resolutions match only when their
            // Value is equal.
            return other is TextImageResolutionDto && IsIdentical((TextImageResolutionDto)other);
        }

        private void ThrowException()
        {
            // The message includes the enum value, which may be an undefined number cast to the
            // enum.
            throw new InvalidOperationException("Unsupported image resolution: " + Value);
        }

        private bool IsIdentical(TextImageResolutionDto other)
        {
            return Value == other.Value;
        }
    }
}
