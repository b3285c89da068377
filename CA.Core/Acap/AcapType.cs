namespace CA.Core.Acap
{
    /// <summary>
    /// The kinds of camera application the client installs: the built-in ones it can download, and a local file.
    /// </summary>
    public enum AcapType
    {
        None,
        LocalFile,
        LocalAcap,
        OtherApplication,
        MetadataStreamingApplication,
        Vmd2Application,
        Vmd4Application,
        VMD2,
        VMD4,
        VCS,
        CodeExecutorOne,
        ExampleApplicationOne,
        WebToolkit,
    }
}
