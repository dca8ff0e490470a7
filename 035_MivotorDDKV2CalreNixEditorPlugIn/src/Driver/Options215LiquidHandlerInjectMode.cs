namespace Mivotor.DDK.V2.Driver
{
    /// <summary>
    /// Inject modes of the 215 liquid handler, as numbers of its InjectMode property. The XL series
    /// page and MethodXL215 compare the same numbers (custom is 3, centered 4).
    /// </summary>
    public enum Options215LiquidHandlerInjectMode
    {
        TotalLoopOverfill = 0,
        TotalLoop = 1,
        PartialOverfillOrCentered = 2,
        Custom = 3,
        Centered = 4,
    }
}
