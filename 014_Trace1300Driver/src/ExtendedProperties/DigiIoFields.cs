/*
 * Indexes digital I/O fields from zero; Undefinied (-1) means none.
 */
namespace Trace1300.Driver.ExtendedProperties
{
    internal enum DigiIoFields
    {
        Undefinied = -1,
        DoorStatus = 0,
        AcVoltageDesign = 1,
        H2Sense = 2
    }
}
