/*
 * Ordered list of gradient lines that also carries the mode used to finalize the table.
 */
using System;
using System.Collections.Generic;

namespace Evnolio.Rheos.Driver
{
    /// <summary />
    [Serializable]
    public class GradientTable : List<GradientLine>
    {
        /// <summary />
        public GradientTable()
        {
            // New tables start with FinalizingMode.LastLine until a caller sets another mode.
            FinalizingMode = FinalizingMode.LastLine;
        }

        /// <summary />
        public FinalizingMode FinalizingMode { get; set; }
    }
}
