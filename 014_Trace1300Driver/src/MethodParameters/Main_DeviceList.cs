/*
 * Decodes a device list byte array into inlet and detector types. Bytes 2 and 3 hold the front and
 * back inlets, and bytes 4 and 5 hold the front and back detectors; each byte is cast to a GroupID
 * and switched on to pick the type. This layout has no auxiliary detectors, so both aux properties
 * report None. A subclass with a longer array overrides them, and it reuses the decoding through
 * the protected constructor with its own parameter ID and byte count.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Main_DeviceList : ByteArrayParam
    {
        /// <summary>
        /// The default layout is 10 bytes under Main_DeviceList.
        /// </summary>
        internal Main_DeviceList()
            : this(Trace1300.Driver.Utils.GroupID.Main, Trace1300.Driver.Utils.ParamID.Main_DeviceList, 10)
        {
        }
        protected Main_DeviceList(Trace1300.Driver.Utils.GroupID groupId, Trace1300.Driver.Utils.ParamID paramId, byte count)
            : base(groupId, paramId, count)
        {
        }


        internal GcUtils.Defines.InletType InletTypeFront
        {
            // These four properties index InnerValue directly, so InnerValue must hold at least
            // six bytes.
            get { return GetInletType(InnerValue[2]); }
        }


        internal GcUtils.Defines.InletType InletTypeBack
        {
            get { return GetInletType(InnerValue[3]); }
        }


        internal GcUtils.Defines.DetectorType DetectorTypeFront
        {
            get { return GetDetectorType(InnerValue[4]); }
        }


        internal GcUtils.Defines.DetectorType DetectorTypeBack
        {
            get { return GetDetectorType(InnerValue[5]); }
        }


        internal virtual GcUtils.Defines.DetectorType DetectorTypeAuxLeft
        {
            // This is always None here; only an override can report an auxiliary detector.
            get { return GcUtils.Defines.DetectorType.None; }
        }


        internal virtual GcUtils.Defines.DetectorType DetectorTypeAuxRight
        {
            get { return GcUtils.Defines.DetectorType.None; }
        }

        private GcUtils.Defines.InletType GetInletType(byte id)
        {
            // Front and back group IDs give the same inlet type, so the result does not carry the
            // position.
            switch ((Trace1300.Driver.Utils.GroupID)id)
            {
                case Trace1300.Driver.Utils.GroupID.Empty:
                    return GcUtils.Defines.InletType.None;
                case Trace1300.Driver.Utils.GroupID.SSL_Front:
                case Trace1300.Driver.Utils.GroupID.SSL_Back:
                    return GcUtils.Defines.InletType.SSL;
                case Trace1300.Driver.Utils.GroupID.PTV_Front:
                case Trace1300.Driver.Utils.GroupID.PTV_Back:
                    return GcUtils.Defines.InletType.PTV;
                // Empty and every unlisted ID both give None, so an unrecognised inlet looks the
                // same as no inlet.
                default:
                    return GcUtils.Defines.InletType.None;
            }
        }

        protected GcUtils.Defines.DetectorType GetDetectorType(byte address)
        {
            // Bits 0x80 and 0x20 are cleared first, so an address with either or both of them set
            // matches the same case as the bare group ID.
            switch ((Trace1300.Driver.Utils.GroupID)(address & ~0xA0))
            {
                case Trace1300.Driver.Utils.GroupID.Empty:
                    return GcUtils.Defines.DetectorType.None;
                case Trace1300.Driver.Utils.GroupID.FID_Front:
                case Trace1300.Driver.Utils.GroupID.FID_Back:
                    return GcUtils.Defines.DetectorType.FID;
                case Trace1300.Driver.Utils.GroupID.ECD_Front:
                case Trace1300.Driver.Utils.GroupID.ECD_Back:
                    return GcUtils.Defines.DetectorType.ECD;
                case Trace1300.Driver.Utils.GroupID.NPD_Front:
                case Trace1300.Driver.Utils.GroupID.NPD_Back:
                    return GcUtils.Defines.DetectorType.NPD;
                case Trace1300.Driver.Utils.GroupID.TCD_Front:
                case Trace1300.Driver.Utils.GroupID.TCD_Back:
                    return GcUtils.Defines.DetectorType.TCD;
                case Trace1300.Driver.Utils.GroupID.FPD_Front:
                case Trace1300.Driver.Utils.GroupID.FPD_Back:
                    return GcUtils.Defines.DetectorType.FPD;
                case Trace1300.Driver.Utils.GroupID.PDD_Front:
                case Trace1300.Driver.Utils.GroupID.PDD_Back:
                    return GcUtils.Defines.DetectorType.PDD;
                case Trace1300.Driver.Utils.GroupID.GDI_Front:
                case Trace1300.Driver.Utils.GroupID.GDI_Back:
                    return GcUtils.Defines.DetectorType.GDI;
                // Unlike inlets, an unlisted detector ID gives Unknown rather than None, which
                // keeps it apart from an empty slot.
                default:
                    return GcUtils.Defines.DetectorType.Unknown;
            }
        }

    }
}
