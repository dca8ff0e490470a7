/*
 * Declares what a connected HID device offers: vendor, product and version ids, name and serial
 * strings, report writes and reads keyed by a report id, a write-then-read bounded by a timeout,
 * and closing.
 */
namespace Evnolio.Rheos.Driver.Hid
{
    using System;

    internal interface IDevice
    {
        UInt16 VendorId { get; }
        UInt16 ProductId { get; }
        UInt16 VersionNumber { get; }
        String ManufacturerName { get; }
        String ProductName { get; }
        String SerialNumber { get; }

        void Write(
            Byte reportId,
            Byte[] data
            );

        Int32 Read(
            Byte reportId,
            ref Byte[] data
            );

        Byte[] WriteRead(
            Byte reportId,
            Byte[] data,
            Int32 timeout
            );

        void Close();
    }
}
