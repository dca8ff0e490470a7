// Stand-in for the LC200 series gradient pump that part 038 drives over RS-232 (2400 8N1). It reads
// commands ended by LF and answers each with one line ended by LF; "0" means accepted, "3" refused,
// "9" unknown command:
//   I  identification -> a,<vendor>,<model>,<options>,<firmware>      r  release control -> 0
//   P  clear the next method                          t  next method complete
//   A,<min>,<ml/min>,<%A>,<%B>,<%C>,<%D>,<curve>     add a step to the next method: the first step
//      holds the start conditions, every further one ramps (curve 10) or jumps (curve 0) to its
//      values over <min> minutes; flow 0..10 ml/min, parts 0..100 % adding up to 100
//   B,<low psi>,<high psi>,<max run min>   pressure limits of the next method
//   O,<low psi>,<high psi>,<max run min>   pressure limits of the active method
//   l  the complete next method becomes the active method (a pump at step 0 takes its conditions)
//   M,S,<n>,<min>,<flow>,...,<curve>      replace step n of the active method
//   H  go to step 0: a running pump equilibrates at the first step of the active method
//   S  start the pump (equilibrates at step 0, ready after 2 s)      s  stop the pump
//   j  run the gradient (pump must be ready)          k  hold the running step    J  continue
//   K  advance to the next step
//   b  pressure limits -> 0,<low psi, 5 digits><high psi, 4 digits>
//   e  status -> 0,<status>,<run min>,<step min>,<ml/min>,<%A>,<%B>,<%C>,<%D>,<psi>,<ready 0|1>
//      status 0 shut down, 2 equilibrating, 3 ready, 4.. running step 1.., 23.. holding step 1..,
//      61 pressure above the high limit (the pump stops)
// The pressure is the flow times a back pressure that grows with the organic part (%B..%D).
// A pump switched off (stdin "off", "on" again) reads commands and answers none.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace LC200PumpSim
{
    public class PumpSimulator
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>A method step: duration in minutes, flow, parts A..D, curve.</summary>
        public class Step
        {
            public double Minutes, Flow;
            public double[] Parts = new double[4];
            public int Curve;
        }

        class Method
        {
            public List<Step> Steps = new List<Step>();
            public double LowPsi, HighPsi = 6000, MaxMinutes = 999.9;
            public bool Complete;
        }

        readonly object m_Lock = new object();
        Method m_Next = new Method();
        Method m_Active = new Method();
        int m_Status;
        double m_Flow;
        double[] m_Parts = { 100, 0, 0, 0 };
        DateTime m_StatusSince = DateTime.UtcNow;   // start of equilibration / run
        DateTime m_StepSince = DateTime.UtcNow;     // start of the current run step
        int m_Step;                                  // current run step (1-based index into the active method)
        double[] m_StepStart = new double[5];        // flow and parts when the current step began
        double m_HeldRunMinutes;

        public TextWriter Log { get; set; }

        /// <summary>While set, commands are read and left unanswered (the pump is switched off).</summary>
        public bool SwitchedOff { get; set; }

        /// <summary>Back pressure in psi per ml/min for a mix (water 800, organic up to 1400).</summary>
        public static double PsiPerFlow(double[] parts) => 800 + 6 * (parts[1] + parts[2] + parts[3]);

        bool Running => m_Status >= 4 && m_Status <= 22;
        bool Holding => m_Status >= 23 && m_Status <= 41;
        double Pressure => m_Flow * PsiPerFlow(m_Parts);

        /// <summary>Brings flow, mix and status up to now.</summary>
        void Advance()
        {
            DateTime now = DateTime.UtcNow;
            if (m_Status == 2 && (now - m_StatusSince).TotalSeconds >= 2)
                m_Status = 3;
            while (Running)
            {
                if (m_Step >= m_Active.Steps.Count)
                    break;
                Step step = m_Active.Steps[m_Step];
                double done = step.Minutes <= 0 ? 1 : (now - m_StepSince).TotalMinutes / step.Minutes;
                double f = step.Curve == 0 ? 1 : Math.Min(1, done);
                m_Flow = m_StepStart[0] + (step.Flow - m_StepStart[0]) * f;
                for (int i = 0; i < 4; i++)
                    m_Parts[i] = m_StepStart[i + 1] + (step.Parts[i] - m_StepStart[i + 1]) * f;
                if (done < 1 || m_Step == m_Active.Steps.Count - 1)
                    break;
                m_StepSince = m_StepSince.AddMinutes(step.Minutes);
                BeginStep(m_Step + 1);
            }
            if ((Running || m_Status == 2 || m_Status == 3) && Pressure > m_Active.HighPsi)
            {
                Log?.WriteLine("pressure {0:F0} psi above {1:F0} psi: pump stopped", Pressure, m_Active.HighPsi);
                m_Status = 61;
                m_Flow = 0;
            }
        }

        void BeginStep(int index)
        {
            m_Step = index;
            m_Status = Math.Min(22, 3 + index);
            m_StepStart[0] = m_Flow;
            Array.Copy(m_Parts, 0, m_StepStart, 1, 4);
        }

        /// <summary>The pump at the conditions of step 0 of the active method (equilibrating).</summary>
        void Equilibrate()
        {
            if (m_Active.Steps.Count > 0)
            {
                m_Flow = m_Active.Steps[0].Flow;
                m_Parts = (double[])m_Active.Steps[0].Parts.Clone();
            }
            m_Status = 2;
            m_StatusSince = DateTime.UtcNow;
        }

        static Step ParseStep(string[] f, int at)
        {
            if (f.Length != at + 7)
                return null;
            double[] v = new double[6];
            for (int i = 0; i < 6; i++)
                if (!double.TryParse(f[at + i], NumberStyles.Float, Inv, out v[i]))
                    return null;
            int curve;
            if (!int.TryParse(f[at + 6], NumberStyles.Integer, Inv, out curve) || (curve != 0 && curve != 10))
                return null;
            Step step = new Step { Minutes = v[0], Flow = v[1], Curve = curve };
            Array.Copy(v, 2, step.Parts, 0, 4);
            if (step.Minutes < 0 || step.Minutes > 999.9 || step.Flow < 0 || step.Flow > 10
                || step.Parts.Any(p => p < 0 || p > 100) || Math.Abs(step.Parts.Sum() - 100) > 0.15)
                return null;
            return step;
        }

        static bool ParseLimits(string[] f, Method method)
        {
            double low, high, max;
            if (f.Length != 4 || !double.TryParse(f[1], NumberStyles.Float, Inv, out low)
                || !double.TryParse(f[2], NumberStyles.Float, Inv, out high) || !double.TryParse(f[3], NumberStyles.Float, Inv, out max)
                || low < 0 || high > 9999 || low >= high)
                return false;
            method.LowPsi = low;
            method.HighPsi = high;
            method.MaxMinutes = max;
            return true;
        }

        /// <summary>The text answering one command line (without LF).</summary>
        public string Answer(string command)
        {
            string[] f = command.Split(',');
            lock (m_Lock)
            {
                Advance();
                switch (f[0])
                {
                    case "I":
                        return "a,GalleVan,LC200 Pump,Q,2.31";
                    case "r":
                        return "0";
                    case "P":
                        m_Next = new Method();
                        return "0";
                    case "A":
                        Step step = ParseStep(f, 1);
                        if (step == null || m_Next.Complete || m_Next.Steps.Count >= 21)
                            return "3";
                        m_Next.Steps.Add(step);
                        return "0";
                    case "B":
                        return ParseLimits(f, m_Next) ? "0" : "3";
                    case "O":
                        return ParseLimits(f, m_Active) ? "0" : "3";
                    case "t":
                        if (m_Next.Steps.Count == 0)
                            return "3";
                        m_Next.Complete = true;
                        return "0";
                    case "l":
                        if (!m_Next.Complete)
                            return "3";
                        Method old = m_Active;
                        m_Active = m_Next;
                        m_Next = old;
                        m_Next.Complete = false;
                        if (m_Status == 2 || m_Status == 3)
                            Equilibrate();
                        return "0";
                    case "M":
                        int n;
                        Step change = f.Length > 2 && f[1] == "S" ? ParseStep(f, 3) : null;
                        if (change == null || !int.TryParse(f[2], NumberStyles.Integer, Inv, out n) || n < 0 || n >= m_Active.Steps.Count)
                            return "3";
                        m_Active.Steps[n] = change;
                        return "0";
                    case "H":
                        if (m_Status != 0)
                            Equilibrate();
                        return "0";
                    case "S":
                        if (m_Status == 0 || m_Status == 61)
                            Equilibrate();
                        return "0";
                    case "s":
                        m_Status = 0;
                        m_Flow = 0;
                        return "0";
                    case "j":
                        if (m_Status != 3 || m_Active.Steps.Count < 2)
                            return "3";
                        m_StatusSince = m_StepSince = DateTime.UtcNow;
                        BeginStep(1);
                        return "0";
                    case "k":
                        if (!Running)
                            return "3";
                        m_HeldRunMinutes = (DateTime.UtcNow - m_StepSince).TotalMinutes;
                        m_Status += 19;
                        return "0";
                    case "J":
                        if (!Holding)
                            return "3";
                        m_Status -= 19;
                        m_StepSince = DateTime.UtcNow.AddMinutes(-m_HeldRunMinutes);
                        return "0";
                    case "K":
                        if (!Running || m_Step + 1 >= m_Active.Steps.Count)
                            return "3";
                        m_StepSince = DateTime.UtcNow;
                        BeginStep(m_Step + 1);
                        return "0";
                    case "b":
                        return string.Format(Inv, "0,{0,5:00000}{1,4:0000}", Math.Round(m_Active.LowPsi), Math.Round(m_Active.HighPsi));
                    case "e":
                        double run = Running ? (DateTime.UtcNow - m_StatusSince).TotalMinutes : 0;
                        double stepMin = Running ? (DateTime.UtcNow - m_StepSince).TotalMinutes : 0;
                        return string.Format(Inv, "0,{0},{1:F2},{2:F2},{3:F3},{4:F1},{5:F1},{6:F1},{7:F1},{8:F0},{9}", m_Status, run, stepMin,
                            m_Flow, m_Parts[0], m_Parts[1], m_Parts[2], m_Parts[3], Pressure, m_Status == 3 ? 1 : 0);
                    default:
                        return "9";
                }
            }
        }

        /// <summary>Reads LF-ended commands from the port until it ends, answering each with a line ended by LF.</summary>
        public void Run(Stream port) => SerialLines.Serve(port, '\n', command => SwitchedOff ? null : Answer(command), (command, reply) =>
        {
            if (command != "e")
                Log?.WriteLine("{0} -> {1}", command, reply);
        });
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: LC200PumpSim.exe <pty>   (serves until killed or 'quit' on stdin; 'off' / 'on' switch it off / on, any other line prints the status)");
                return 1;
            }
            PumpSimulator pump = new PumpSimulator { Log = Console.Out };
            FileStream port = new FileStream(args[0], FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            Thread serve = new Thread(() => pump.Run(port)) { IsBackground = true };
            serve.Start();
            Console.WriteLine("LC200 pump on {0}", args[0]);
            string input;
            while ((input = Console.ReadLine()) != null && input.Trim() != "quit")
            {
                if (input.Trim() == "off" || input.Trim() == "on")
                    pump.SwitchedOff = input.Trim() == "off";
                Console.WriteLine(pump.SwitchedOff ? "switched off" : pump.Answer("e"));
            }
            if (input == null)
                serve.Join();
            return 0;
        }
    }
}
