/*
 * Immutable record of one device from a browse reply; two instances are equal when their addresses
 * match, whatever their other fields.
 */
using System;

namespace Mivotor.CoronaVeo.Config
{
    public class Hardware
    {
        private readonly string m_Address;
        private readonly string m_SerialNumber;
        private readonly string m_DetectorType;

        public Hardware(string address, string serialNumber, string detectorType)
        {
            m_Address = address;
            m_SerialNumber = serialNumber;
            m_DetectorType = detectorType;
        }

        public string Address
        {
            get
            {
                return m_Address;
            }
        }

        public string SerialNumber
        {
            get
            {
                return m_SerialNumber;
            }
        }

        public string DetectorType
        {
            get
            {
                return m_DetectorType;
            }
        }

        public override bool Equals(object obj)
        {
            var status = false;

            var hardware = obj as Hardware;

            if (hardware == null)
            {
                return false;
            }

            // Ordinal comparison: "usb1" and "USB1" are different devices, while equal addresses
            // with different serial numbers compare equal, which the Contains checks in
            // BrowseForHardware rely on.
            if (String.Compare(Address, hardware.Address, StringComparison.Ordinal) == 0)
            {
                status = true;
            }

            return status;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
