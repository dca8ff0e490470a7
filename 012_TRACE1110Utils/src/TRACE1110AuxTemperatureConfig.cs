/*
 * Adds an integer index and an AuxHeater kind to the auxiliary temperature configuration.
 */
using System;
using GcUtils.ConfigurationHelper;
using GcUtils.Defines;

namespace TRACE1110Utils {
    [Serializable]
    public class TRACE1110AuxTemperatureConfig : AuxTemperatureConfig {
	    public int Index { get; set; }
        public AuxHeater AuxHeaterType { get; set; }
    }
}
