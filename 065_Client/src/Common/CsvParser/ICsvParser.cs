/*
 * Turns the raw bytes of a CSV file into CsvData.
 */
namespace Client.Common.CsvParser
{
    public interface ICsvParser
    {
        CsvData Parse(byte[] fileData);
    }
}
