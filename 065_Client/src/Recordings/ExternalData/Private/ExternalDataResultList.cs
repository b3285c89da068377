/*
 * Holds the external data results in a concurrent observable collection, together with a list of
 * distinct column descriptors for the field names seen. Clear empties both lists, and AddColumns
 * adds a descriptor for each header not yet present.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI.UIHelpers;

namespace Client.Recordings.ExternalData.Private
{
    class ExternalDataResultList : ConcurrentObservableCollection<ExternalDataResultModel>
    {
        public ExternalDataResultList()
        {
            ExternalDataResultsDistinctFields = new ConcurrentObservableCollection<ColumnDescriptor>();
        }

        public IConcurrentObservableCollection<ColumnDescriptor> ExternalDataResultsDistinctFields { get; set; }

        /// <summary>
        /// Hides the base Clear instead of overriding it, so a call through a base-typed reference
        /// leaves the columns in place.
        /// </summary>
        public new void Clear()
        {
            ExternalDataResultsDistinctFields.Clear();

            base.Clear();
        }

        public new void Add(ExternalDataResultModel externalData)
        {
            base.Add(externalData);
        }

        public void AddColumns(IReadOnlyList<string> columns)
        {
            CreateColumnDescriptors(columns);
        }

        protected void CreateColumnDescriptors(IReadOnlyList<string> columnHeaders)
        {
            foreach (var columnHeader in columnHeaders)
            {
                var columnDescriptor = CreateColumnDescriptor(columnHeader);

                // Skips headers whose descriptor the column list already contains, so adding the
                // same names again adds no duplicate columns.
                if (ExternalDataResultsDistinctFields.Contains(columnDescriptor))
                    continue;

                ExternalDataResultsDistinctFields.Add(columnDescriptor);
            }
        }

        protected ColumnDescriptor CreateColumnDescriptor(string columnHeader)
        {
            // Example: header "Plate" gets ColumnData "[Plate]", the bracketed form a WPF binding
            // path uses to reach the result model's string indexer.
            return new ColumnDescriptor
                   {
                       ColumnHeader = columnHeader,
                       ColumnData = "[" + columnHeader + "]"
                   };
        }
    }
}
