using System;
using System.Linq;
using System.Collections.Generic;
using Telvonex.MediaStreaming;

namespace MediaServer.MediaStreaming.Filters
{
    /// <summary>
    /// Splits the incoming MediaFrame based on the major format of the MediaFrame
    /// </summary>
    public class MediaFrameStreamSplitter : IWriteFilter<MediaFrame>  
    {
        private Dictionary<MajorFormat, IWriteFilter<MediaFrame>> splitterDictionary =
            new Dictionary<MajorFormat, IWriteFilter<MediaFrame>>();

        private List<IWriteFilter<MediaFrame>> uniqueFilters = new List<IWriteFilter<MediaFrame>>();

        /// <summary>
        /// Adds the output.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="output">The output.</param>
        /// <exception cref="System.ArgumentNullException">output</exception>
        /// <exception cref="System.ArgumentException">Multiple output filters for mediaframes of same format not allowed.</exception>
        public void AddOutput(MajorFormat format, IWriteFilter<MediaFrame> output)
        {
            if (output == null)
            {
                throw new ArgumentNullException("output");
            }

            // A format may map to one output only; adding the same pair again is allowed and does
            // nothing.
            if (splitterDictionary.ContainsKey(format))
            {
                if (splitterDictionary[format] != output)
                {
                    throw new ArgumentException("Multiple output filters for mediaframes of same format not allowed.");
                }

                // Trying to added same format and output is fine                
                return;
            }

            this.splitterDictionary.Add(format, output);

            // One filter may serve several formats; it is kept once so Start and Stop reach it
            // only once.
            if (uniqueFilters.Contains(output) == false)
            {
                uniqueFilters.Add(output);
            }
        }

        /// <summary>
        /// Writes the specified media item.
        /// </summary>
        /// <param name="mediaItem">The media item.</param>        
        public void Write(MediaFrame mediaItem)
        {                      
            // Frames of a format with no output are dropped; a null frame throws here.
            if (this.splitterDictionary.ContainsKey(mediaItem.MajorFormat))
            {
                // Send data to output associated with MajorFormat
                this.splitterDictionary[mediaItem.MajorFormat].Write(mediaItem);
            }
        }

        /// <summary>
        /// Starts this instance.
        /// </summary>        
        public void Start()
        {
            foreach (IBaseFilter baseFilter in uniqueFilters)
            {
                baseFilter.Start();
            }
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>        
        public void Stop()
        {
            foreach (IWriteFilter writeFilter in uniqueFilters)
            {
                writeFilter.Stop();
            }            
        }

        /// <summary>
        /// Returns filter info.
        /// </summary>
        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(
                "MediaFrameStreamSplitter",
                this.GetHashCode(),
                new Dictionary<string, string>()
                {
                     { "MajorFormats", string.Join(", ", this.splitterDictionary.Select(p => p.Key.ToString())) }
                },
                this.splitterDictionary.Select(p => p.Value.GetFilterInfo()).ToArray());
        }
    }
}
