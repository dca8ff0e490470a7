/*
 * Provides static helpers that read GC-specific attributes from Chromeleon symbols. One parses the
 * "Side" attribute into an integer. The others find the device's structure children that carry a
 * non-empty MaxRampNo parameter attribute, which marks them as ramp (gradient) structures.
 */
#region Using directives

using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using System.Collections.Generic;

#endregion Using directives

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents
{
    public class GcPageHelper
    {
        private const string GcSideAttribute = "Side";
        private const string GcMaxRampNoAttribute = "MaxRampNo";

        /// <summary>
        /// Returns null for a null symbol, an empty or missing attribute, or text that int.TryParse
        /// rejects; for example "2" yields 2, while "A" yields null.
        /// </summary>
        public static int? GetGcSideAttributeValue(ISymbol symbol)
        {
            if (symbol != null)
            {
                string gcSideString = symbol.GetAttribute(GcSideAttribute);
                int gcSideInt;
                if (!string.IsNullOrEmpty(gcSideString) && int.TryParse(gcSideString, out gcSideInt))
                {
                    return gcSideInt;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first matching structure in the device's child enumeration order, or null
        /// when the device is null or no structure carries MaxRampNo.
        /// </summary>
        public static IStruct GetGradientStruct(ISymbol device)
        {
            if (device != null)
            {
                foreach (IStruct gradientStruct in device.ChildrenOfType(SymbolType.Structure))
                {
                    if (!string.IsNullOrEmpty(gradientStruct.GetAttribute(AttributeCategory.Param, GcMaxRampNoAttribute)))
                    {
                        return gradientStruct;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Runs as a lazy iterator, so the null check and the attribute tests happen only when the
        /// caller enumerates the result. A null device produces an empty sequence, not null.
        /// </summary>
        public static IEnumerable<IStruct> GetGradientStructs(ISymbol device)
        {
            if (device != null)
            {
                IEnumerable<ISymbol> symbolStructs = device.ChildrenOfType(SymbolType.Structure);
                foreach (IStruct gradientStruct in symbolStructs)
                {
                    if (!string.IsNullOrEmpty(gradientStruct.GetAttribute(AttributeCategory.Param, GcMaxRampNoAttribute)))
                    {
                        yield return gradientStruct;
                    }
                }
            }
        }
    }
}
