namespace CA.Core
{
    /// <summary>The product family a program belongs to.</summary>
    public enum TelvonexProduct
    {
        Telvonex,
        Acs,
        Acm,
        PribeVo,
        Asura,
        Camera,
        Recorder,
        PhysicalSecurity,
        Telvonex1 = Camera
    }
}
