using TelvonexMediaParserLib;

namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Streaming
{
    partial class MediaParser
    {
        /// <summary>
        /// Creates the COM parser for this stream and hooks its callbacks; the network timeout is
        /// given in seconds and the parser takes milliseconds.
        /// </summary>
        void InitMediaParser()
        {
            lock (parserLock)
            {
                parser = new TelvonexMediaParser();
                parser.MediaURL = url;
                parser.MediaUsername = username;
                parser.MediaPassword = password;
                parser.NetworkTimeout = (int)(networkTimeout * 1000);

                parser.OnVideoSample += parser_OnVideoSample;
                parser.OnAudioSample += parser_OnAudioSample;
                parser.OnMetaDataSample += parser_OnMetaDataSample;
                parser.OnError += parser_OnError;
            }
        }

        /// <summary>
        /// Sets isAborting first, so an Open still in Connect does not start the parser, then
        /// stops and releases the parser. Safe to call more than once.
        /// </summary>
        internal void Close()
        {
            isAborting = true;

            lock (parserLock)
            {
                if (parser == null)
                {
                    return;
                }

                parser.OnVideoSample -= parser_OnVideoSample;
                parser.OnAudioSample -= parser_OnAudioSample;
                parser.OnMetaDataSample -= parser_OnMetaDataSample;
                parser.OnError -= parser_OnError;
                parser.Stop();
                parser = null;
            }
        }
    }
}
