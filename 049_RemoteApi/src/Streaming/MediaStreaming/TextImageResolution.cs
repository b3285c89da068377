/*
 * Image resolutions, serialized by name, from QCif (0) to D1 (5), followed by unmarked all-caps
 * names for the same values.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    [DataContract]
    public enum TextImageResolution
    {
        [EnumMember]
        QCif,

        [EnumMember]
        Cif,

        [EnumMember]
        TwoCif,

        [EnumMember]
        TwoCifExp,

        [EnumMember]
        FourCif,

        [EnumMember]
        D1,

        // The client's media converter's spelling (not in the contract).
        QCIF = QCif,
        CIF = Cif,
        TwoCIF = TwoCif,
        TwoCIFEXP = TwoCifExp,
        /// <summary>
        /// A member appended after this line without an initializer would get 4 + 1 = 5, the value
        /// of D1.
        /// </summary>
        FourCIF = FourCif
    }
}
