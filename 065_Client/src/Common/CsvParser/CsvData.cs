/*
 * Wraps a jagged array of CSV cells and gives row and column counts, with the column count taken
 * from the first row, plus indexed reads of single cells.
 */
namespace Client.Common.CsvParser
{
    public class CsvData
    {
        private readonly string[][] data;

        public CsvData(string[][] data)
        {
            this.data = data;
        }

        public int RowCount => data.Length;
        public int ColumnCount => data.Length != 0 ? data[0].Length : 0;

        public string this[int row, int column] => data[row][column];
    }
}
