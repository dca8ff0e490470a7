/*
 * Wraps a PumpTypeCode, gives each known code a localized name, and sorts codes into families by
 * numeric range.
 */
using System;

namespace Evnolio.Rheos.Driver
{
    /// <summary>Controller platform.</summary>
    [Serializable]
    public class PumpType : EnumWrapper<PumpTypeCode>
    {
        #region Constructor
        /// <summary />
        public PumpType (PumpTypeCode code)
            : base (code)
        {
        }
        #endregion

        /// <summary />
        public override string ToString()
        {
            // Codes without a resource case use the base formatting.
            switch (Code)
            {
                case PumpTypeCode.Rheos2000: return Resources.PumpType_Rheos2000;
                case PumpTypeCode.Generic: return Resources.PumpType_Generic;
                case PumpTypeCode.Rheos2200: return Resources.PumpType_Rheos2200;
                case PumpTypeCode.Surveyor: return Resources.PumpType_Surveyor;
                case PumpTypeCode.Allegro: return Resources.PumpType_Allegro;
                case PumpTypeCode.Accela: return Resources.PumpType_Accela;
                case PumpTypeCode.Accela600: return Resources.PumpType_Accela600;
                case PumpTypeCode.GenericNpg: return Resources.PumpType_GenericNpg;
                case PumpTypeCode.Accela1250: return Resources.PumpType_Accela1250;
                case PumpTypeCode.Lpg3400Xrs: return Resources.PumpType_Lpg3400Xrs;
                default: return base.ToString();
            }
        }

        /// <summary />
        public static bool IsUhp (PumpType pumpType)
        {
            // True only for codes 100 to 199 inclusive: 150 qualifies, 200 does not.
            return (ushort)pumpType.Code >= 100 && 
                (ushort)pumpType.Code < 200;
        }

        /// <summary />
        public static bool IsNpg(PumpType pumpType)
        {
            // Any code of 200 or more passes, so every code that IsXrs accepts also passes here.
            // Code 250 is NPG but not XRS.
            return (ushort)pumpType.Code >= 200;
        }

        /// <summary />
        public static bool IsXrs(PumpType pumpType)
        {
            // True for codes of 300 or more; code 300 makes both IsNpg and IsXrs true.
            return (ushort)pumpType.Code >= 300;
        }
    }
}
