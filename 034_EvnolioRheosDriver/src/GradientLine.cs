/*
 * A mutable record of one gradient step: a time, solvent proportions, flow rate, PCA and CCF
 * values, and input and output states each held in one byte.
 */
using System;

namespace Evnolio.Rheos.Driver
{
    [Serializable]
    public class GradientLine
    {
        public GradientLine(UInt16 time, SolventProportions solventProportions, Double flowRate, Double pca, Double ccf, Byte digInStates, Byte digOutStates)
        {
            this.Time = time;
            this.FlowRate = flowRate;
            this.SolventProportions = solventProportions;
            this.PCA = pca;
            this.CCF = ccf;
            this.DigInStates = digInStates;
            this.DigOutStates = digOutStates;
        }

        /// <summary>
        /// The copy takes the SolventProportions reference, not a new object, so changing A to D
        /// through the copy also changes them in the original.
        /// </summary>
        public GradientLine(GradientLine other)
        {
            this.Time = other.Time;
            this.FlowRate = other.FlowRate;
            this.PCA = other.PCA;
            this.CCF = other.CCF;
            this.SolventProportions = other.SolventProportions;
            this.DigInStates = other.DigInStates;
            this.DigOutStates = other.DigOutStates;
        }
        
        public UInt16 Time
        {
            get;
            set;
        }

        public SolventProportions SolventProportions
        {
            get;
            set;
        }

        public Double FlowRate
        {
            get;
            set;
        }

        public Double PCA
        {
            get;
            set;
        }

        public Double CCF
        {
            get;
            set;
        }

        /// <summary>
        /// Kept as a raw byte; this class gives no meaning to individual bits.
        /// </summary>
        public Byte DigInStates
        {
            get;
            set;
        }

        public Byte DigOutStates
        {
            get;
            set;
        }
    }
}
