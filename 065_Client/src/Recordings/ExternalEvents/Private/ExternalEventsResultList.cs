/*
 * Observable result list that, as events are added, builds a set of extra grid columns, one per
 * key found in any event's Data. Clear empties both the columns and the events.
 */
using System.Collections.Generic;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI.UIHelpers;

namespace Client.Recordings.ExternalEvents.Private
{
  internal class ExternalEventsResultList : ConcurrentObservableCollection<ExternalEventResultModel>
  {
    public ExternalEventsResultList()
    {
      ExternalEventResultsDistinctFields = new ConcurrentObservableCollection<ColumnDescriptor>();
    }
    public IConcurrentObservableCollection<ColumnDescriptor> ExternalEventResultsDistinctFields { get; set; }

    public new void Clear()
    {
      ExternalEventResultsDistinctFields.Clear();
      base.Clear();
    }

    public new void Add(ExternalEventResultModel externalEvent)
    {
      base.Add(externalEvent);
      var dataAsDictionary = externalEvent.Data as IDictionary<string, object>;
      if (dataAsDictionary == null)
      {
        return;
      }
      
      foreach (var keyValuePair in dataAsDictionary)
      {
        // ColumnData is a binding path into the dynamic Data object, e.g. key "Zone" gives header
        // "Zone" and path "Data.Zone".
        var extEventResultDataColumn = new ColumnDescriptor() { ColumnHeader = keyValuePair.Key, ColumnData = "Data." + keyValuePair.Key };
        // Whether a repeated key is skipped depends on how ColumnDescriptor defines equality.
        if (!ExternalEventResultsDistinctFields.Contains(extEventResultDataColumn))
        {
          ExternalEventResultsDistinctFields.Add(extEventResultDataColumn);
        }
      }
    }
  }
}
