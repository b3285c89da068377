namespace Client
{
    public static class Build
    {
        public static readonly bool IsDebug =
#if DEBUG
            true;
#else
            false;
#endif
    }
}
