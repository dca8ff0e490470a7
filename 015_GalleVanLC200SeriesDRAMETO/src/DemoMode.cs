namespace GalleVan.LC200Series.DRAMETO
{
    /// <summary>
    /// Values of the "Demo Mode" configuration parameter, compared with the int the driver reads.
    /// </summary>
    internal static class DemoMode
    {
        internal const int NoDemo = 0;
        internal const int Demo = 1;
        internal const int Record = 2;
    }
}
