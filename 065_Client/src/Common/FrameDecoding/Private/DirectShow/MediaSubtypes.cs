namespace Client.Common.FrameDecoding.Private.DirectShow
{
    using System;

    /// <summary>
    /// Http://msdn.microsoft.com/en-us/library/dd757532(v=VS.85).aspx
    /// </summary>
    internal static class MediaSubtypes
    {
        /// <summary>
        /// MEDIASUBTYPE_RGB32
        /// {E436EB7E-524F-11CE-9F53-0020AF0BA770}
        /// </summary>
        internal static readonly Guid Rgb32 = new Guid("E436EB7E-524F-11CE-9F53-0020AF0BA770");

        /// <summary>
        /// FORMAT_VideoInfo2
        /// {F72A76A0-EB0A-11D0-ACE4-0000C0CC16BA}
        /// </summary>
        internal static readonly Guid VideoInfoHeader2 = new Guid("F72A76A0-EB0A-11D0-ACE4-0000C0CC16BA");
    }
}
