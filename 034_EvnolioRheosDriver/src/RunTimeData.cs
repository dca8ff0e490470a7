/*
 * Holds one read-only snapshot of run-time values: status, flow rate, pressure, elapsed run time,
 * solvent proportions, and the digital input and output states, each stored as a byte. Only driver
 * code can construct it, and every setter is private, so the values never change after
 * construction.
 */
using System;

namespace Evnolio.Rheos.Driver
{
	[Serializable]
	public class RunTimeData
	{
		//
		// Constructors
		//

		internal RunTimeData(Status status, double flowRate, double pressure, TimeSpan runTime, SolventProportions solventProportions, byte digInStates, byte digOutStates)
		{
			Status = status;
			FlowRate = flowRate;
			Pressure = pressure;
			RunTime = runTime;
			SolventProportions = solventProportions;
			DigInStates = digInStates;
			DigOutStates = digOutStates;
		}

		//
		// Properties
		//

		public Status Status { get; private set; }

		public double FlowRate { get; private set; }

		public double Pressure { get; private set; }

		public TimeSpan RunTime { get; private set; }

		public SolventProportions SolventProportions { get; private set; }

		public byte DigInStates { get; private set; }

		public byte DigOutStates { get; private set; }
	}
}
