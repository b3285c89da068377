/*
 * Declares the video redaction tab view model, which exposes its recording and its redaction
 * configuration.
 */
using Client.Application.Help;
using Client.Recordings.Data;
using Client.Tabs;

namespace Client.Recordings.VideoRedaction
{
    internal interface IVideoRedactionTabViewModel : ITabViewModel, IHelpTopic
    {
        /// <summary>
        /// The main recording
        /// </summary>
        public ExportRequestModel Recording { get; }

        VideoRedactionConfiguration VideoRedactionConfiguration { get; }
    }
}
