// Stand-in for the Corona Veo detector driver (not in the repository) where it answers the browse
// for hardware of its configuration (part 004) through the configuration program:
// <BrowseForHardware state="begin|poll|end"/>. The detectors on the USB bus are the setting
// CORONAVEO_DETECTORS: "address|serial number|type" separated by ';' (default two detectors).
// A search ("begin") finds them one after another: the answer to begin and to each poll lists the
// detectors found so far, one more each time; "end" stops the search. A detector given without
// serial number or type is listed without it. Answer:
// <HardwareList><Hardware><Address/><SerialNumber/><DetectorType/></Hardware>...</HardwareList>;
// a poll or end without a search, or any other request, answers <Error>text</Error>.
using System;
using System.Linq;
using System.Xml.Linq;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.DDK.InProcess;

namespace CoronaVeoDriverStandIn
{
    [DriverStandIn("Mivotor.CoronaVeo")]
    public class BrowseAnswers : IDriverSendReceive
    {
        static string[][] Detectors() =>
            (Environment.GetEnvironmentVariable("CORONAVEO_DETECTORS") ?? "USB0::VEO::2001|VEO2001|CoronaVeoRS;USB0::VEO::2002|VEO2002|CoronaVeoSD")
            .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(d => d.Split('|')).ToArray();

        /// <summary>Detectors found by the running search; -1 while no search runs.</summary>
        int m_Found = -1;

        public void OnSendReceive(IDDK cmDDK, string inputString, out string outputString)
        {
            XElement request = XElement.Parse(inputString);
            string state = (string)request.Attribute("state");
            if (request.Name != "BrowseForHardware" || (state != "begin" && m_Found < 0))
            {
                outputString = new XElement("Error", "No search runs, or unknown request: " + inputString).ToString(SaveOptions.DisableFormatting);
                return;
            }
            if (state == "end")
            {
                m_Found = -1;
                outputString = new XElement("HardwareList").ToString(SaveOptions.DisableFormatting);
                return;
            }
            string[][] detectors = Detectors();
            m_Found = Math.Min(state == "begin" ? 1 : m_Found + 1, detectors.Length);
            outputString = new XElement("HardwareList", detectors.Take(m_Found).Select(d => new XElement("Hardware",
                new XElement("Address", d[0]), d.Length > 1 ? new XElement("SerialNumber", d[1]) : null, d.Length > 2 ? new XElement("DetectorType", d[2]) : null)))
                .ToString(SaveOptions.DisableFormatting);
        }
    }
}
