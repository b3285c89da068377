/*
 * Sets a value in the PostgreSQL configuration file by reading the whole file from the provider's
 * path, rewriting matching lines with a regular expression and writing it back.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using DatabaseManagement.Wrappers;

namespace DatabaseManagement.Configuration;

public class PostgreSqlConfigurationFileService : IPostgreSqlConfigurationFileService
{
    private readonly IFileWrapper fileWrapper;
    private readonly string postgreSqlConfigurationPath;

    public PostgreSqlConfigurationFileService(IPostgreSqlConfigurationFileProvider postgreSqlConfigurationFileProvider, IFileWrapper fileWrapper)
    {
        postgreSqlConfigurationPath = postgreSqlConfigurationFileProvider.Location;
        this.fileWrapper = fileWrapper;
    }
    
    public void UpdatePort(int port)
    {
        UpdateValue("port", port.ToString(CultureInfo.InvariantCulture));
    }

    private void UpdateValue(string variableToUpdate, string newValue)
    {
        var fileContents = fileWrapper.ReadAllText(postgreSqlConfigurationPath);
        // With Multiline, ^ anchors each line, and the optional leading # means a commented-out
        // default is enabled too, while $1 keeps any trailing comment: with port 6543, "#port =
        // 5432   # note" becomes "port = 6543   # note". If no line matches, the file is written
        // back unchanged.
        fileContents = Regex.Replace(fileContents,
                                     @"^#?\s*" + variableToUpdate + @"\s*=\s*[^\s]+(\s*(?:#.*)?)",
                                     variableToUpdate + " = " + newValue + "$1",
                                     RegexOptions.Multiline);
        fileWrapper.WriteAllText(postgreSqlConfigurationPath, fileContents);
    }
}
