/*
 * Immutable holder for three cam index values, two of them in quadcounts. The setters are private,
 * so the values are fixed once the constructor has run.
 */
using System;

namespace Evnolio.Rheos.Driver
{
    /// <summary />
    [Serializable]
    public class CamIndexInfo
    {
        /// <summary />
        public double CamLoopQuadcounts { get; private set; }
        /// <summary />
        public double CamIndexMarkWidthQuadcounts { get; private set; }
        /// <summary />
        public double CamIndexOffset { get; private set; }

        /// <summary />
        public CamIndexInfo(double camLoopQuadcounts, 
            double camIndexMarkWidthQuadcounts,
            double camIndexOffset)
        {
            // Values are stored as given, with no range or consistency check.
            CamLoopQuadcounts = camLoopQuadcounts;
            CamIndexMarkWidthQuadcounts = camIndexMarkWidthQuadcounts;
            CamIndexOffset = camIndexOffset;
        }
    }
}
