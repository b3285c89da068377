/*
 * Wraps one external-event search result as a timeline icon. It copies the result's type, time,
 * source and server, and turns its free-form key/value data into a dynamic object of comparable
 * values for sorting and column binding. The constructor creates Data before filling it and
 * resolves the view reference against the result's server.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Common.UI.Controls.TimeLine;
using Client.Themes;
using WindowsClientApi.Video.ExternalData;

namespace Client.Recordings.ExternalEvents.Private
{
  internal class ExternalEventResultModel : TimelineIcon
  {
    /// <summary>
    /// The icon is placed at the event's UTC occurrence time, shown as a 12×12 search-result image,
    /// and filtered under FilterKey.
    /// </summary>
    public ExternalEventResultModel(IThemeImageConstants themeImageConstants,
                                    ExternalEventSearchResultDto searchResultDto, string serverName)
      : base(null,
             FilterKey,
             searchResultDto.OccurrenceTimeUtc,
             themeImageConstants.SearchResultImage,
             new Size(12, 12))
    {
      ExternalEventType = new ComparableName(searchResultDto.ExternalEventType);
      OccurrenceTimeUtc = searchResultDto.OccurrenceTimeUtc;
      SourceName = new ComparableName(searchResultDto.SourceName);
      ServerName = serverName;
      // Must exist before PopulateData runs, because PopulateData casts it to a dictionary to add
      // entries.
      Data = new ExpandoObject();
      PopulateViewId(searchResultDto);
      PopulateData(searchResultDto.Data);
      ToolTipViewType = typeof(ExternalEventResultToolTipView);
    }

    public static string FilterKey { get { return "ExternalEvents"; } }
    public ComparableName ExternalEventType { get; }
    public DateTime OccurrenceTimeUtc { get; }
    public ComparableName SourceName { get; }
    public string ServerName { get; }
    public dynamic Data { get; }
    public ViewId ViewId { get; private set; }

    /// <summary>
    /// A null data dictionary leaves Data empty; otherwise each value is wrapped in a
    /// ComparableName under its original key.
    /// </summary>
    private void PopulateData(IDictionary<string, string> data)
    {
      if (data != null)
      {
        foreach (var kvp in data)
        {
          ((IDictionary<string, object>)Data)[kvp.Key] = new ComparableName(kvp.Value);
        }
      }
    }

    private void PopulateViewId(ExternalEventSearchResultDto searchResultDto)
    {
      // A result with no view reference gets a null ViewId; otherwise the view's Id is paired with
      // the result's server.
      ViewId = searchResultDto.ViewId == null
                 ? null
                 : new ViewId(searchResultDto.ViewId.Id, (ServerId)searchResultDto.ServerId);
    }
  }
}
