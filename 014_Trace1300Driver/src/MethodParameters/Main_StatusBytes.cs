/*
 * Reads main-group status bytes, where a cleared bit marks a wait condition. GetNotReadyCause
 * filters WaitConditions.List by byte index, and optionally by bit. It returns the first entry
 * whose bit is clear in InnerValue, or default(WaitCondition) if there is none.
 */
using System;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Main_StatusBytes : ByteArrayParam
    {
        protected Main_StatusBytes(ParamID id, byte count)
            : base(Trace1300.Driver.Utils.GroupID.Main, id, count)
        {
        }
        internal Main_StatusBytes()
            : this(ParamID.Main_StatusBytes, 10)
        {
        }

        internal Trace1300.Driver.Utils.WaitCondition GetNotReadyCause(byte index, byte bit)
        {
            if (InnerValue.Length > index)
            {
                foreach (WaitCondition wc in WaitConditions.List.FindAll(elem => elem.Index == index && elem.Bit == bit))
                {
                    // Index 3, bit 2 tests InnerValue[3] & 4, and a zero result returns that
                    // entry.
                    if (InnerValue.Length > wc.Index && (InnerValue[wc.Index] & (1 << wc.Bit)) == 0) return wc;
                }
            }
            return default(WaitCondition);
        }

        internal Trace1300.Driver.Utils.WaitCondition GetNotReadyCause(byte index)
        {
            if (InnerValue.Length > index)
            {
                foreach (WaitCondition wc in WaitConditions.List.FindAll(elem => elem.Index == index))
                {
                    // Entries are tried in list order, so the first cleared bit listed for that
                    // byte wins.
                    if (InnerValue.Length > wc.Index && (InnerValue[wc.Index] & (1 << wc.Bit)) == 0) return wc;
                }
            }
            return default(WaitCondition);
        }

        internal bool IsEntryLevelMode
        {
            // Both flags read byte 0, so InnerValue needs at least one byte. Entry level means bit
            // 0x08 is clear, and valid means bit 0x01 is set.
            get { return (InnerValue[0] & 0x08) == 0; }
        }

        internal bool IsValid
        {
            get { return (InnerValue[0] & 0x01) == 1; }
        }

    }
}
