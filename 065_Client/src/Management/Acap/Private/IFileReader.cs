namespace Client.Management.Acap.Private
{
    using System.IO;
    using Telvonex.Core.Contracts;

    /// <summary>
    /// What callers use of <see cref="FileReader"/>.
    /// </summary>
    internal interface IFileReader
    {
        FileStream ReadFile(string filePath);
    }
}
