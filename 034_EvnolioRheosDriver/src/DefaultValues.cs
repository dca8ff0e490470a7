/*
 * Fixed fallback values for pump parameters and for the USB string lookup, exposed as read-only
 * static properties so every caller gets the same constant.
 */
namespace Evnolio.Rheos.Driver
{
    internal static class DefaultValues
    {
        #region General

        /// <summary>
        /// Returned as a ushort, unlike the double-valued factors below, so arithmetic with it
        /// stays integral unless the caller converts it.
        /// </summary>
        public static ushort PressureFactor
        {
            get { return 100; }
        }

        public static double PressureSensorElectronicOffsetFactor
        {
            get { return 1; }
        }

        public static double MaxSupportedPressure
        {
            get { return 400; }
        }

        public static ushort DigInCount
        {
            get { return 6; }
        }

        public static ushort DigOutCount
        {
            get { return 8; }
        }

        public static ushort GradientLineCount
        {
            get { return 400; }
        }

        public static double PCA
        {
            get { return 100; }
        }

        public static double CCF
        {
            get { return 100; }
        }

        /// <summary>
        /// Two separate counts: 10 ordinary host parameters here and 128 extended ones below.
        /// </summary>
        public static int HostParameterCount
        {
            get { return 10; }
        }

        public static int ExtendedHostParameterCount
        {
            get { return 128; }
        }

        /// <summary>
        /// A fixed 32-bit token returned unchanged; it is not derived from any other setting.
        /// </summary>
        public static uint ResetSystemParametersToken
        {
            get { return (uint)0x7A65726F; }
        }

        #endregion

        #region USB General

        /// <summary>
        /// The manufacturer, product and serial number strings use the consecutive indexes 0x2631,
        /// 0x2632 and 0x2633, each paired with sub-index 0.
        /// </summary>
        public static ushort ManufacturerStringIndex
        {
            get { return 0x2631; }
        }

        public static byte ManufacturerStringSubIndex
        {
            get { return 0x00; }
        }

        public static ushort ProductStringIndex
        {
            get { return 0x2632; }
        }

        public static byte ProductStringSubIndex
        {
            get { return 0x00; }
        }

        public static ushort SerialNumberStringIndex
        {
            get { return 0x2633; }
        }

        public static byte SerialNumberStringSubIndex
        {
            get { return 0x00; }
        }

        public static byte UsbStringToken
        {
            get { return 0x03; }
        }

        #endregion
    }
}
