/*
 * Immutable snapshot of one degasser reading: three status values, plus the pressure both as the
 * raw 16-bit reading and as a converted double. The setters are private, so each new reading needs
 * a new instance.
 */
using System;

namespace Evnolio.Rheos.Driver
{
    /// <summary />
    [Serializable]
    public class DegasserInfo
    {
        /// <summary />
        public DegasserStatus DegasserStatus { get; private set; }
        /// <summary />
        public DegasserLedStatus DegasserLedStatus { get; private set; }
        /// <summary />
        public DegasserMotorStatus DegasserMotorStatus { get; private set; }
        /// <summary />
        public short RawPressure { get; private set; }
        /// <summary />
        public double Pressure { get; private set; }

        /// <summary />
        public DegasserInfo(
            DegasserStatus degasserStatus,
            DegasserLedStatus degasserLedStatus,
            DegasserMotorStatus degasserMotorStatus,
            short rawPressure,
            double pressure)
        {
            // Raw and converted pressure are stored independently. The constructor does not derive
            // one from the other or check that they agree.
            DegasserStatus = degasserStatus;
            DegasserLedStatus = degasserLedStatus;
            DegasserMotorStatus = degasserMotorStatus;
            RawPressure = rawPressure;
            Pressure = pressure;
        }
    }
}
