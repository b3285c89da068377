/*
 * Defines three CSV column reference kinds: CsvFirstLine, Letters and Numbers.
 */
namespace Client.Management.SessionInitiationProtocol
{
    public enum CsvColumnReferenceType
    {
        CsvFirstLine,
        Letters,
        Numbers
    }
}
