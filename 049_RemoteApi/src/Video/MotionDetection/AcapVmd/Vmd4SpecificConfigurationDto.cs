/*
 * Holds the three VMD4 object filters, for short-lived, small and swaying objects, each as an
 * enabled flag plus its threshold values. All properties are public and settable, so the
 * constructor only gives starting values.
 */
namespace WindowsClientApi.Video.MotionDetection.AcapVmd
{
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;

    [DataContract]
    public class Vmd4SpecificConfigurationDto
    {
        /// <summary>
        /// The suppression covers the Short in shortLivedObjectsTime, which the naming rule reads
        /// as the type name short.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Naming",
            "CA1720:IdentifiersShouldNotContainTypeNames",
            Justification = "Not short as in the type. Also, following how parameter is named in ACAP"
        )]
        public Vmd4SpecificConfigurationDto(
            int shortLivedObjectsTime,
            int smallObjectsHeight, 
            int smallObjectsWidth, 
            int swayingObjectsDistance,
            bool shortLivedObjectsFilterEnabled,
            bool smallObjectsFilterEnabled,
            bool swayingObjectsFilterEnabled)
        {
            // Arguments arrive as four ints then three flags; the ints can be swapped without a
            // compile error, so height must come before width and the thresholds in this exact
            // order.
            this.ShortLivedObjectsTime = shortLivedObjectsTime;
            this.SmallObjectsHeight = smallObjectsHeight;
            this.SmallObjectsWidth = smallObjectsWidth;
            this.SwayingObjectsDistance = swayingObjectsDistance;
            this.ShortLivedObjectsFilterEnabled = shortLivedObjectsFilterEnabled;
            this.SmallObjectsFilterEnabled = smallObjectsFilterEnabled;
            this.SwayingObjectsFilterEnabled = swayingObjectsFilterEnabled;
        }

        /// <summary>
        /// Same suppression as on the constructor, here for the property name.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Naming",
            "CA1720:IdentifiersShouldNotContainTypeNames",
            Justification = "Not short as in the type. Also, following how parameter is named in ACAP"
        )]
        [DataMember]
        public int ShortLivedObjectsTime { get; set; }

        [DataMember]
        public int SmallObjectsHeight { get; set; }

        [DataMember]
        public int SmallObjectsWidth { get; set; }

        [DataMember]
        public int SwayingObjectsDistance { get; set; }

        [DataMember]
        public bool ShortLivedObjectsFilterEnabled { get; set; }

        [DataMember]
        public bool SmallObjectsFilterEnabled { get; set; }

        [DataMember]
        public bool SwayingObjectsFilterEnabled { get; set; }
    }
}
