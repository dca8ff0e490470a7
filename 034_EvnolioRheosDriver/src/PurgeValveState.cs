/*
 * Wraps a byte code for the purge valve state: Closed, Open, Closing, Opening, Unknown, and a
 * separate None value 0xFF, each with a localized name.
 */
using System;

namespace Evnolio.Rheos.Driver
{
    /// <summary />
    [Serializable]
    public class PurgeValveState : CodeWrapper<byte>
    {
        /// <summary />
        public const byte Closed = 0;
        /// <summary />
        public const byte Open = 1;
        /// <summary />
        public const byte Closing = 2;
        /// <summary />
        public const byte Opening = 3;
        /// <summary />
        public const byte Unknown = 4;
        /// <summary />
        public const byte None = 0xFF;

        /// <summary />
        public PurgeValveState (byte code)
            : base (code)
        {
        }

        /// <summary />
        public override string ToString()
        {
            switch (Code)
            {
                case Closed: return Resources.PurgeValveState_Closed;
                case Open: return Resources.PurgeValveState_Open;
                case Closing: return Resources.PurgeValveState_Closing;
                case Opening: return Resources.PurgeValveState_Opening;
                case Unknown: return Resources.PurgeValveState_Unknown;
                // None sits at 0xFF, apart from 0 to 4. Codes 5 to 254 have no constant and fall
                // to the base formatting.
                case None: return Resources.PurgeValveState_None;
                default: return base.ToString();
            }
        }
    }
}
