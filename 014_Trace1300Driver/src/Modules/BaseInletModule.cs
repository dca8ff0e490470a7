/*
 * Base class for inlet modules that passes its configuration to TraceModule and also keeps it
 * typed as TraceInletConfig for the derived inlet modules.
 */
namespace Trace1300.Driver.Modules
{
    using System;
    using Mivotor.Chromeleon.Symbols;
    using GcUtils.ConfigurationHelper;
    using Trace1300.Driver.MethodParameters;
    using Trace1300.Driver.Utils;
    using Trace1300Utils;

    internal abstract class BaseInletModule : TraceModule
    {
        #region Fields

        private readonly TraceInletConfig m_InletConfig;

        #endregion

        #region Constructors

        internal BaseInletModule(InletConfig cfg, Trace1300Config gcCfg, string helpText)
            : base(cfg, gcCfg, helpText)
        {
            // A null config is accepted and leaves InletConfig null, but a non-null config of any
            // other InletConfig subtype throws ArgumentException.
            if (cfg != null)
            {
                m_InletConfig = cfg as TraceInletConfig;
                if (m_InletConfig == null)
                    throw new ArgumentException("InletConfig should be of type TraceInletConfig");
            }
        }

        #endregion

        #region Properties

        internal TraceInletConfig InletConfig
        {
            get { return m_InletConfig; }
        }

        #endregion
    }
}
