namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// This interface(marker-interface) is used to identify event parameters that apply across multiple event indexes.
    /// E.g. Maintenance Items.
    /// </summary>
    internal interface IEventsMethodParam
    {
        /// <summary>
        /// The Event Index/Timetable position this parameter resides at in the instrument method.
        /// </summary>
        int Index { get; set; }
    }
}
