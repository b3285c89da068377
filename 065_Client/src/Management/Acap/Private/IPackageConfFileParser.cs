namespace Client.Management.Acap.Private
{
    using System.Text.RegularExpressions;

    /// <summary>
    /// What callers use of <see cref="PackageConfFileParser"/>.
    /// </summary>
    internal interface IPackageConfFileParser
    {
        PackageConfFileInfo Parse(string fileContent);
    }
}
