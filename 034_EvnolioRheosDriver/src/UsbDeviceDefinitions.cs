namespace Evnolio.Rheos.Driver
{
    using System;

    /// <summary>
    /// Defines all the constant for the HID protocol on EVNOLIO device
    /// </summary>
    internal struct UsbDeviceDefinitions
    {
        /// <summary>
        /// These two identifiers name the pump on the USB bus, so both must equal what the device
        /// reports.
        /// </summary>
        public const UInt16 VendorID = 0x0471;

        public const UInt16 ProductID = 0xA0FB;

        /// <summary>
        /// ReportID is the id of all the constant byte Evnolio will send to the pump.
        /// It reference the direction of the HID communication;
        /// </summary>
        public const Byte ReportID = 0x00;

        /// <summary>
        /// Packet size is a lenght limited as defined in the HID specifications
        /// </summary>
        public const Byte PacketSize = 0x40;
    }
}
