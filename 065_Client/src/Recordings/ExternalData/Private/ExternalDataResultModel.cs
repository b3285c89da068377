/*
 * Builds a timeline icon for one external-data search result. The constructor hands the base icon
 * the shared filter key, the occurrence time, the theme's search-result image and a 12x12 size. It
 * then copies the DTO's type, source and server into sortable fields and fills ViewId and a
 * dynamic Data bag. Data is an ExpandoObject, so each DTO entry becomes a named member wrapped in
 * ComparableName.
 */
using System.Dynamic;
using System.Windows;
using Telvonex.UI;
using Client.Common;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Common.UI.Controls.TimeLine;
using Client.Themes;
using WindowsClientApi.Video.ExternalData;

namespace Client.Recordings.ExternalData.Private
{
    class ExternalDataResultModel : TimelineIcon
    {
        public ExternalDataResultModel(IThemeImageConstants themeImageConstants,ExternalDataSearchResultDto searchResultDto,string serverName) :
            base(null,FilterKey,searchResultDto.OccurrenceTimeUtc,themeImageConstants.SearchResultImage,new Size(12,12))
        {
            ExternalDataType = new ComparableName(searchResultDto.ExternalDataType);
            OccurrenceTimeUtc = searchResultDto.OccurrenceTimeUtc;
            SourceName = new ComparableName(searchResultDto.SourceName);
            ServerName = serverName;
            // This must be set before PopulateData runs, because PopulateData casts Data to a
            // dictionary and writes into it.
            Data = new ExpandoObject();
            PopulateViewId(searchResultDto);
            PopulateData(searchResultDto.Data);
            ToolTipViewType = typeof(ExternalDataResultToolTipView);
        }

        public static string FilterKey { get; } = nameof(ExternalData);
        public ComparableName ExternalDataType { get; }
        /// <summary>
        /// This hides the base member with the same UTC time that was passed to the base
        /// constructor.
        /// </summary>
        public new System.DateTime OccurrenceTimeUtc { get; }
        public ComparableName SourceName { get; }
        public string ServerName { get; }
        public object Data { get; }
        public ViewId ViewId { get; private set; }

        void PopulateData(System.Collections.Generic.IDictionary<string,string> data)
        {
            // When the DTO has no data, Data stays an empty ExpandoObject rather than null.
            if (data != null)
            {
                foreach (var kvp in data)
                {
                    ((System.Collections.Generic.IDictionary<string, object>) Data)[kvp.Key] =
                        new ComparableName(kvp.Value);
                }
            }
        }

        void PopulateViewId(ExternalDataSearchResultDto searchResultDto)
        {
            // The view's Id is paired with the result's own ServerId. ViewId stays null when the
            // DTO carries no view.
            ViewId = searchResultDto.ViewId != null ? new ViewId(searchResultDto.ViewId.Id, searchResultDto.ServerId) : null;
        }

    }
}
