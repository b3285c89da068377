// Stands in for the COM class TelvonexMediaParser of TelvonexMediaParserLib (a native DirectShow-based parser,
// not to be had). It reads a Motion JPEG stream from MediaURL (http(s):// with Basic credentials, or a file
// path / file:// URL), splits it into JPEG frames (FFD8 ... FFD9) and hands each to OnVideoSample, paced at
// 25 frames per second with 100 ns timestamps. Connect reports one video media type (version 1 blob:
// header, MEDIATYPE_Video, MJPG, FORMAT_VideoInfo with the average frame time at offset 40). The end of the
// stream is reported as AMPERR_EOF, a failed read as AMPERR_CONNECTIONLOST.
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;

namespace TelvonexMediaParserLib
{
    public delegate void _ITelvonexMediaParserEvents_OnVideoSampleEventHandler(int CookieID, int SampleType, int SampleFlags, ulong StartTime, ulong StopTime, object SampleArray);
    public delegate void _ITelvonexMediaParserEvents_OnAudioSampleEventHandler(int CookieID, int SampleType, int SampleFlags, ulong StartTime, ulong StopTime, object SampleArray);
    public delegate void _ITelvonexMediaParserEvents_OnMetaDataSampleEventHandler(int CookieID, int SampleType, int SampleFlags, ulong StartTime, ulong StopTime, string MetaData);
    public delegate void _ITelvonexMediaParserEvents_OnErrorEventHandler(int ErrorCode);

    public class TelvonexMediaParser
    {
        private const long FrameDuration = 400000; // 100 ns units: 25 fps
        private static readonly Guid Header = new Guid(3469643, 17740, 16398, 160, 117, 216, 186, 94, 20, 146, 200);
        private static readonly Guid MediaTypeVideo = new Guid(1935960438, 0, 16, 128, 0, 0, 170, 0, 56, 155, 113);
        private static readonly Guid SubTypeMjpg = new Guid("47504a4d-0000-0010-8000-00aa00389b71");
        private static readonly Guid FormatVideoInfo = new Guid("05589f80-c356-11ce-bf01-00aa0055595a");

        private readonly object sync = new object();
        private Stream stream;
        private WebResponse response;
        private Thread reader;
        private volatile bool stopping;

        public event _ITelvonexMediaParserEvents_OnVideoSampleEventHandler OnVideoSample;
        public event _ITelvonexMediaParserEvents_OnAudioSampleEventHandler OnAudioSample;
        public event _ITelvonexMediaParserEvents_OnMetaDataSampleEventHandler OnMetaDataSample;
        public event _ITelvonexMediaParserEvents_OnErrorEventHandler OnError;

        public string MediaURL { get; set; }
        public string MediaUsername { get; set; }
        public string MediaPassword { get; set; }

        /// <summary>Milliseconds.</summary>
        public int NetworkTimeout { get; set; } = 60000;

        public void Connect(out int MediaTypeSize, out int hr, out object MediaTypeBuffer)
        {
            lock (sync)
            {
                if (stream != null)
                {
                    throw new COMException("Already connected", (int)AMP_ERROR.AMPERR_CONNECTED);
                }
                stream = Open();
            }
            var mediaType = MediaTypes();
            MediaTypeSize = mediaType.Length;
            MediaTypeBuffer = mediaType;
            hr = 0;
        }

        public void Start()
        {
            lock (sync)
            {
                if (stream == null)
                {
                    throw new COMException("Not connected", (int)AMP_ERROR.AMPERR_NOTCONNECTED);
                }
                if (reader != null)
                {
                    throw new COMException("Already started", (int)AMP_ERROR.AMPERR_STARTED);
                }
                reader = new Thread(ReadFrames) { IsBackground = true, Name = "TelvonexMediaParser" };
                reader.Start();
            }
        }

        public void Stop()
        {
            stopping = true;
            Thread running;
            lock (sync)
            {
                running = reader;
                stream?.Dispose();
                response?.Dispose();
            }
            if (running != null && running != Thread.CurrentThread)
            {
                running.Join();
            }
        }

        private Stream Open()
        {
            Uri uri;
            if (!Uri.TryCreate(MediaURL, UriKind.Absolute, out uri) || uri.IsFile)
            {
                var path = uri != null && uri.IsFile ? uri.LocalPath : MediaURL;
                if (!File.Exists(path))
                {
                    throw new COMException("Media source not found: " + MediaURL, (int)AMP_ERROR.AMPERR_DEVICENOTFOUND);
                }
                return File.OpenRead(path);
            }

            var request = WebRequest.Create(uri);
            request.Timeout = NetworkTimeout;
            if (!string.IsNullOrEmpty(MediaUsername))
            {
                request.Credentials = new NetworkCredential(MediaUsername, MediaPassword);
            }
            try
            {
                response = request.GetResponse();
                return response.GetResponseStream();
            }
            catch (WebException e) when ((e.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new COMException(e.Message, (int)AMP_ERROR.AMPERR_DEVICEACCESS);
            }
            catch (WebException e)
            {
                throw new COMException(e.Message, (int)AMP_ERROR.AMPERR_DEVICENOTFOUND);
            }
        }

        private void ReadFrames()
        {
            var frame = new MemoryStream();
            var inFrame = false;
            var previous = -1;
            ulong time = 0;
            try
            {
                int current;
                while (!stopping && (current = stream.ReadByte()) >= 0)
                {
                    if (!inFrame && previous == 0xFF && current == 0xD8)
                    {
                        inFrame = true;
                        frame.SetLength(0);
                        frame.WriteByte(0xFF);
                    }
                    if (inFrame)
                    {
                        frame.WriteByte((byte)current);
                        if (previous == 0xFF && current == 0xD9)
                        {
                            inFrame = false;
                            OnVideoSample?.Invoke(0, (int)AMP_VIDEO_SAMPLE_TYPE.AMPSAMPLE_VIDEO, 0, time, time + FrameDuration, frame.ToArray());
                            time += FrameDuration;
                            Thread.Sleep(TimeSpan.FromTicks(FrameDuration));
                        }
                    }
                    previous = current;
                }
                if (!stopping)
                {
                    OnError?.Invoke((int)AMP_ERROR.AMPERR_EOF);
                }
            }
            catch (Exception) when (!stopping)
            {
                OnError?.Invoke((int)AMP_ERROR.AMPERR_CONNECTIONLOST);
            }
            catch (Exception)
            {
            }
        }

        private static byte[] MediaTypes()
        {
            var format = new byte[88];
            BitConverter.GetBytes(FrameDuration).CopyTo(format, 40);
            var buffer = new MemoryStream();
            var writer = new BinaryWriter(buffer);
            writer.Write(Header.ToByteArray());
            writer.Write((byte)1);
            writer.Write((byte)1);
            writer.Write(MediaTypeVideo.ToByteArray());
            writer.Write(SubTypeMjpg.ToByteArray());
            writer.Write(0);
            writer.Write(1);
            writer.Write(0);
            writer.Write(FormatVideoInfo.ToByteArray());
            writer.Write(format.Length);
            writer.Write(format);
            writer.Write(new byte[3]);
            return buffer.ToArray();
        }
    }
}
