namespace Telvonex.MediaStreaming
{
    public enum AudioEncoding
    {
        None = 0,
        Unknown = 1,
        Pcm = 2,
        Uncompressed = Pcm,
        G711 = 3,
        G726 = 4,
        Adpcm = 5,
        Aac = 6,
        Mpeg4Aac = Aac,
        Mpeg1AudioLayer3 = 7,
        Mpeg2AudioLayer2 = 8,
        Mpeg2AudioLayer3 = 9,
    }
}
