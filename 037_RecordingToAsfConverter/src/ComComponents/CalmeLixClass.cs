using System.Diagnostics.CodeAnalysis;

namespace RecordingToAsfConverter.ComComponents
{
    /// <summary>
    /// Assorted information about Telvonex Communications media backends.
    /// </summary>
    /// <example>Example code to get the Clsid of the MP4 decoder.
    /// <code>
    /// using System.Diagnostics;
    /// void PrintMP4DecoderInfo() {
    ///     Trace.WriteLine("MP4 decoder Clsid: " + AxMP4Dec.Clsid);
    /// }
    /// </code>
    /// </example>
    public static class CalmeLixClass
    {
        #region Media Backend Classes

        /// <summary>
        /// Gets information for and Telvonex Communications AAC decoder.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Ax", Justification = "We use external naming policies used for the COM components.")]
        public static ComClass AxAacDec { get { return axAacDec; } }

        /// <summary>
        /// Gets information for the Telvonex Communications Motion JPEG / JPEG decoder.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Ax", Justification = "We use external naming policies used for the COM components.")]
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "MJPG", Justification = "We use external naming policies used for the COM components.")]
        public static ComClass AxMJPGDec { get { return axMJPGDec; } }

        /// <summary>
        /// Gets information for the Telvonex Communications MP4 decoder.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Ax", Justification = "We use external naming policies used for the COM components.")]
        public static ComClass AxMP4Dec { get { return axMP4Dec; } }

        /// <summary>
        /// Gets information for the Telvonex Communications H.264 decoder.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Ax", Justification = "We use external naming policies used for the COM components.")]
        public static ComClass AxH264Dec { get { return axH264Dec; } }

        /// <summary>
        /// Gets information for the LanreRen .
        /// </summary>
        public static ComClass LanreRen { get { return lanreRen; } }

        /// <summary>
        /// Gets information for the Telvonex Joystick Module .
        /// </summary>
        public static ComClass TelvonexJoystickModule { get { return telvonexJoystickModule; } }

        /// <summary>
        /// Gets information for the Telvonex Source Filter.
        /// </summary>
        public static ComClass TelvonexAcsSrcFilter { get { return telvonexAcsSrcFilter; } }

        /// <summary>
        /// The audio COM class .
        /// </summary>
        public static ComClass Audio { get { return audio; } }

        /// <summary>
        /// Gets information for the Moonlight decoder filter.
        /// </summary>
        public static ComClass MoonlightDec { get { return moonlightDec; } }


        #endregion

        #region Private fields

        /// <summary>
        /// Each field is built by parsing its string with new Guid, so a malformed value throws
        /// while the class is being initialised, on first access to any member. Guid parsing
        /// ignores letter case, so the mixed casing across these entries has no effect.
        /// </summary>
        private static readonly ComClass axAacDec = new ComClass("ba7a56eb-d1b9-443b-96e9-086532a378f1");
        private static readonly ComClass axMJPGDec = new ComClass("29020fe0-3833-4be2-a7f0-42841d4b45f0");
        private static readonly ComClass axMP4Dec = new ComClass("c32fe9f1-a857-48b0-b7bf-065b5792f28d");
        private static readonly ComClass axH264Dec = new ComClass("7340F0E4-AEDA-47C6-8971-9DB314030BD7");
        /// <summary>
        /// Entries without a CA1709 suppression are either named without the "Ax" prefix or have no
        /// parsed identifier to flag.
        /// </summary>
        private static readonly ComClass lanreRen = new ComClass("FFBCF410-CF16-4391-AB6C-B5613061EDA8");
        private static readonly ComClass telvonexJoystickModule = new ComClass("A087542B-DF45-4CCA-8E4D-8BE8BD243547");
        private static readonly ComClass telvonexAcsSrcFilter = new ComClass("CE19EA22-CD5A-427C-8B57-F0FA91D6DBB8");
        private static readonly ComClass audio = new ComClass("53D71A20-15BA-4884-A778-07A75F6049F4");
        private static readonly ComClass moonlightDec = new ComClass("32c11e38-e587-4be9-9abb-d69158c21ce5");
        #endregion
    }
}
