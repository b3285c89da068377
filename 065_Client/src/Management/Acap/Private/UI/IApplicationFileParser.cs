namespace Client.Management.Acap.Private.UI
{
    using System;
    using System.Text;
    using Telvonex.Core.Contracts;
    using ICSharpCode.SharpZipLib.GZip;
    using ICSharpCode.SharpZipLib.Tar;

    /// <summary>
    /// What callers use of <see cref="ApplicationFileParser"/>.
    /// </summary>
    internal interface IApplicationFileParser
    {
        ApplicationFileInfo GetApplicationFileInfo(string filePath);
    }
}
