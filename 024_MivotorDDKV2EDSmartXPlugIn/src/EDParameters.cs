/*
 * Defines the data contract for waveform files. EDWaveform holds the header fields and an ordered
 * list of WaveformStep points, and the enums give each point's options. WaveformHelper
 * deserializes a .wfm file into these types, and WaveformTask turns each point, in list order,
 * into one Waveform command.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Mivotor.DDK.V2.ED.SmartXPlugIn
{
  public enum ElectrodeType
  {
    AgCl = 0,
    pH = 1,
    PdH = 2
  }

  public enum RampStep
  {
    /// <summary>
    /// WaveformTask writes Ramp as "On" and Step as "Off" into the command's ramp parameter.
    /// </summary>
    Ramp = 0,
    Step = 1
  }

  public enum Gain
  {
    /// <summary>
    /// The member names matter because WaveformTask passes Gain.ToString() and
    /// Integrate.ToString(), which give "Off" or "On", as parameter text.
    /// </summary>
    Off = 0,
    On = 1
  }

  public enum Integrate
  {
    Off = 0,
    On = 1
  }

  [DataContract(Name = "Mivotor.DDK.V2.ED3000.EditorPlugIn", Namespace = "http://www.mivotor.com/namespaces/chromeleon")]
  [KnownType(typeof(WaveformStep))]
  public class EDWaveform
  {
    [DataMember]
    public string RetentionTime { get; set; }
    [DataMember]
    public string FileName { get; set; }
    [DataMember]
    public ElectrodeType Electrode { get; set; }
    [DataMember]
    public string Description { get; set; }
    [DataMember]
    private List<WaveformStep> m_Coordinates = new List<WaveformStep>();
    public List<WaveformStep> Coordinates 
    { 
      get
      {
        return m_Coordinates;
      } 
    }
  }

  [DataContract(Name = "Mivotor.DDK.V2.ED3000.EditorPlugIn", Namespace = "http://www.mivotor.com/namespaces/chromeleon")]
  public class WaveformStep
  {
    public WaveformStep()
    {
    }

    public WaveformStep(double time, double voltage, Gain gain, RampStep rampStep, Integrate integrate)
    {
      Time = time;
      Voltage = voltage;
      Gain = gain;
      RampStep = rampStep;
      Integrate = integrate;
    }
    [DataMember]
    public double Time { get; set; }
    [DataMember]
    public double Voltage { get; set; }
    [DataMember]
    public Gain Gain { get; set; }
    [DataMember]
    public RampStep RampStep { get; set; }
    [DataMember]
    public Integrate Integrate { get; set; }
  }
}
