/*
 * Represents one external data record, built either from a search result or from a data-added
 * event, as a search icon on the timeline that can be filtered and printed. Both constructors copy
 * the header fields, then call PopulateViewId and PopulateData, which turns each incoming field
 * into a typed value in Data and appends it to filterableObjects. Only the event constructor then
 * appends the server name and the local occurrence time, so search results filter on their field
 * values alone. ComponentId must be assigned before PopulateData runs, because image field values
 * capture it together with ServerId.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System;
using System.Linq;
using System.Text;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Components.Fonts;
using Telvonex.UI.Mvvm;
using CA.Core.Text;
using Client.Common;
using Client.Recordings.ExternalData.Private;
using Client.Recordings.ExternalData.Private.FieldValue;
using Client.Themes;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Common.UI.Controls.TimeLine;
using WindowsClientApi.Common;
using WindowsClientApi.VideoSourceHandling.ExternalData;

namespace Client.Recordings.ExternalData
{
    public class ExternalDataResultModel : TimelineIcon, IFilterable, IChronological
    {
        /// <summary>
        /// Filled in insertion order: field values in input order, then, for event-built models
        /// only, the server name and the local occurrence time.
        /// </summary>
        readonly List<object> filterableObjects = new List<object>();

        public ExternalDataResultModel(IThemeImageCache themeImageCache, ExternalDataSearchResultDto searchResultDto, string serverName)
            : base(null, null, searchResultDto.ServerId, null, FilterKey, searchResultDto.OccurrenceTimeUtc, themeImageCache.GetCachedImage(Themes.StyleKeys.AcsImageKeys.SearchResult), new System.Windows.Size(12, 12), TimelineIcons.SearchIconUnicodeString)
        {
            ExternalDataType = new ComparableName(searchResultDto.ExternalDataType);
            OccurrenceTimeUtc = searchResultDto.OccurrenceTimeUtc;
            SourceName = new ComparableName(searchResultDto.SourceName);
            ServerName = serverName;
            Data = new Dictionary<string, IExternalDataFieldValue>();

            // Must stay ahead of PopulateData, which hands ComponentId to every image field value;
            // ServerId already comes from the base constructor.
            ComponentId = searchResultDto.ComponentId;
            PopulateViewId(searchResultDto.ViewId?.Id, searchResultDto.ServerId);
            PopulateData(searchResultDto.Data);
            ToolTipViewType = typeof(ExternalDataResultToolTipView);
        }

        public ExternalDataResultModel(ulong created, IThemeImageCache themeImageCache, ExternalDataAddedEventArgs externalDataEventArgs, string serverName)
            : base(null, null, externalDataEventArgs.ServerId, null, FilterKey, externalDataEventArgs.OccurrenceTimeUtc, themeImageCache.GetCachedImage(Themes.StyleKeys.AcsImageKeys.SearchResult), new System.Windows.Size(12, 12), TimelineIcons.SearchIconUnicodeString)
        {
            // Only the event constructor sets Created; models built from a search result keep the
            // default 0.
            Created = created;
            ExternalDataType = new ComparableName(externalDataEventArgs.ExternalDataType);
            OccurrenceTimeUtc = externalDataEventArgs.OccurrenceTimeUtc;
            SourceName = new ComparableName(externalDataEventArgs.DataSourceName);
            ServerName = serverName;
            Data = new Dictionary<string, IExternalDataFieldValue>();

            ComponentId = externalDataEventArgs.ComponentId;
            PopulateViewId(externalDataEventArgs.ViewId, externalDataEventArgs.ServerId);
            PopulateData(externalDataEventArgs.Data);
            ToolTipViewType = typeof(ExternalDataResultToolTipView);

            // Appended after the field values that PopulateData added.
            filterableObjects.Add(ServerName);
            filterableObjects.Add(OccurrenceTimeLocal);
        }

        /// <summary>
        /// A null sequence leaves Data empty. For a repeated key the later value replaces the
        /// earlier one in Data, but both values stay in filterableObjects. A null value or an
        /// unknown DTO type falls to the default case and throws out of the constructor after the
        /// earlier fields were added.
        /// </summary>
        void PopulateData(IEnumerable<KeyValuePair<string, ExternalDataFieldValueDto>> data)
        {
            if (data == null)
            {
                return;
            }

            foreach (var dataField in data)
            {
                switch (dataField.Value)
                {
                    case ExternalDataTextFieldValueDto externalDataTextFieldDto:
                        Data[dataField.Key] = new ExternalDataTextFieldValue(externalDataTextFieldDto.Value);
                        break;
                    case ExternalDataNumberFieldValueDto externalDataNumberFieldValueDto:
                        Data[dataField.Key] = new ExternalDataNumberFieldValue(externalDataNumberFieldValueDto.NumberValue);
                        break;
                    case ExternalDataImageFieldValueDto externalDataImageFieldValueDto:
                        Data[dataField.Key] = new ExternalDataImageFieldValue(externalDataImageFieldValueDto.Address, ComponentId, ServerId);
                        break;
                    case ExternalDataLinkFieldValueDto externalDataLinkFieldValueDto:
                        Data[dataField.Key] = new ExternalDataLinkFieldValue(externalDataLinkFieldValueDto.LinkData);
                        break;
                    default:
                        throw new ArgumentException($"Unknown external data field value type: {dataField.Value?.GetType()}");
                }

                filterableObjects.Add(Data[dataField.Key]);
            }
        }

        public string ComponentId { get; }
        public static string FilterKey => "ExternalData";

        public ComparableName ExternalDataType { get; }

        public DateTime OccurrenceTimeUtc { get; }

        public DateTime OccurrenceTimeLocal => OccurrenceTimeUtc.ToLocalTime();

        public ComparableName SourceName { get; }

        public string ServerName { get; }

        public Dictionary<string, IExternalDataFieldValue> Data { get; }

        public ViewId ViewId { get; private set;}

        public ulong Created { get; }

        /// <summary>
        /// Returns null for a missing key instead of throwing, so callers can look up columns that
        /// this record lacks.
        /// </summary>
        public IExternalDataFieldValue this[string key] => Data.TryGetValue(key, out var value) ? value : null;

        void PopulateViewId(int? viewId, ServerId serverId)
        {
            // With no view id, ViewId stays null rather than holding an empty id.
            ViewId = viewId != null ? new ViewId((int)viewId, serverId) : null;
        }

        /// <summary>
        /// Hands out a fresh array on each call, so callers cannot change the internal list.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return filterableObjects.ToArray();
        }

        /// <summary>
        /// Writes one line each for source, data type, server name and server id, then all field
        /// values formatted as name/value pairs.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.AppendLine(SourceName?.ToString());
            builder.AppendLine(ExternalDataType.ToString());
            builder.AppendLine(ServerName);
            builder.AppendLine(ServerId.ToString());
            if (Data != null)
            {
                var fieldValues =
                    Format.NamedValues(Data.ToDictionary(kvp => kvp.Key, kvp => (object)kvp.Value));
                builder.AppendLine(fieldValues);
            }
            return builder.ToString();
        }
    }
}
