/*
 * Records which CSV columns hold address, port, user and password, each nullable so it may have no
 * column, plus the tag columns.
 */
using System.Collections.Generic;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.CsvColumnSelect
{
    internal interface ICsvChosenColumnInterpretation
    {
        int? ColumnIndexAddress { get; }

        int? ColumnIndexPort { get; }

        int? ColumnIndexUser { get; }

        int? ColumnIndexPassword { get; }

        List<int> ColumnIndicesTags { get; }
    }
}
