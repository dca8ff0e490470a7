using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Xml.Serialization;
using Brimerel.Automation.Motion.Devices.ThermotorTransportLayer;

namespace Brimerel.Automation.Motion.Devices.ChargerCommon
{
    /// <summary>Calibration backup file: the mover's calibration values by name (XML).</summary>
    public class CalibrationBackupData
    {
        /// <summary>
        /// Each value is written as a "Value" element carrying Name and Value attributes.
        /// </summary>
        [XmlElement("Value")]
        public List<NamedValue> Values = new List<NamedValue>();
    }

    public class NamedValue
    {
        [XmlAttribute] public string Name;
        [XmlAttribute] public float Value;
    }

    /// <summary>Location database backup file: the taught positions (XML).</summary>
    public class LocationDatabase
    {
        [XmlElement("Location")]
        public List<Location> Locations = new List<Location>();
    }

    public class Location
    {
        [XmlAttribute] public string Name;
        [XmlAttribute] public float X;
        [XmlAttribute] public float Y;
        [XmlAttribute] public float Z;
    }

    /// <summary>
    /// Finds Chargers on the serial ports and holds the connection to one: its mover, and backup
    /// and restore of the mover's calibration and location database.
    /// </summary>
    public class ChargerController
    {
        private const string ChargerId = "CHARGER";
        private Transport transport;

        /// <summary>Probes every serial port of the machine for a Charger (in parallel).</summary>
        public ChargerController()
        {
            List<string> found = new List<string>();
            List<Thread> probes = new List<Thread>();
            foreach (string name in SerialPort.GetPortNames())
            {
                // Each probe thread captures its own port name.
                string port = name;
                Thread probe = new Thread(() =>
                {
                    if (Probe(port))
                        lock (found) found.Add(port);
                }) { IsBackground = true };
                probe.Start();
                probes.Add(probe);
            }
            foreach (Thread probe in probes)
                probe.Join(3 * Transport.ReplyTimeout);
            // A probe that has outlived its wait may still add to found; the lock keeps that from
            // overlapping the sort.
            lock (found)
            {
                // Ordinal sort, so the list order does not depend on which probe finished first.
                found.Sort(StringComparer.Ordinal);
                PortList = found.AsReadOnly();
            }
        }

        /// <summary>Ports where a Charger answered.</summary>
        public IList<string> PortList { get; private set; }

        public Mover Mover { get; private set; }

        private static bool Probe(string port)
        {
            try
            {
                // using disposes the transport on every path; any exception counts as no Charger
                // on that port.
                using (Transport t = new Transport(new SerialPort(port)))
                {
                    t.Open();
                    return new Mover(t).Id().StartsWith(ChargerId, StringComparison.Ordinal);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Opens the port and checks that a Charger's mover answers.</summary>
        public bool Connect(string port)
        {
            // The previous connection is dropped first, so a failed Connect leaves the controller
            // disconnected.
            Disconnect();
            Transport t = null;
            try
            {
                t = new Transport(new SerialPort(port));
                t.Open();
                Mover m = new Mover(t);
                if (!m.Id().StartsWith(ChargerId, StringComparison.Ordinal))
                {
                    t.Dispose();
                    return false;
                }
                // transport and Mover are only set once the Id check has passed.
                transport = t;
                Mover = m;
                return true;
            }
            catch (Exception)
            {
                if (t != null) t.Dispose();
                return false;
            }
        }

        public void Disconnect()
        {
            if (transport != null)
                transport.Dispose();
            transport = null;
            Mover = null;
        }

        public void CalibrationBackup(Stream stream)
        {
            CalibrationBackupData data = new CalibrationBackupData();
            // Connected throws InvalidOperationException when not connected; the later Mover calls
            // rely on that check.
            int count = Connected.CalibrationCount();
            for (int i = 0; i < count; i++)
            {
                NamedValue v = new NamedValue();
                Mover.CalibrationGet(i, out v.Name, out v.Value);
                data.Values.Add(v);
            }
            // Values are written in the mover's index order.
            new XmlSerializer(typeof(CalibrationBackupData)).Serialize(stream, data);
        }

        public void CalibrationBackup(string fileName)
        {
            // FileMode.Create overwrites an existing file.
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                CalibrationBackup(stream);
        }

        /// <summary>Writes the values to the mover (not yet saved). A file that is not a
        /// calibration backup throws InvalidOperationException.</summary>
        public void CalibrationRestore(Stream stream)
        {
            // The whole file is parsed before any value is sent to the mover.
            CalibrationBackupData data = (CalibrationBackupData)new XmlSerializer(typeof(CalibrationBackupData)).Deserialize(stream);
            foreach (NamedValue v in data.Values)
                Connected.CalibrationSet(v.Name, v.Value);
        }

        public void CalibrationRestore(string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                CalibrationRestore(stream);
        }

        public void LocDBBackup(Stream stream)
        {
            LocationDatabase db = new LocationDatabase();
            int count = Connected.LocationCount();
            for (int i = 0; i < count; i++)
            {
                Location l = new Location();
                Mover.LocationGet(i, out l.Name, out l.X, out l.Y, out l.Z);
                db.Locations.Add(l);
            }
            new XmlSerializer(typeof(LocationDatabase)).Serialize(stream, db);
        }

        public void LocDBBackup(string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                LocDBBackup(stream);
        }

        /// <summary>Replaces the mover's location table (not yet saved). A file that is not a
        /// location backup throws InvalidOperationException before anything is changed.</summary>
        public void LocDBRestore(Stream stream)
        {
            LocationDatabase db = (LocationDatabase)new XmlSerializer(typeof(LocationDatabase)).Deserialize(stream);
            // Cleared only after parsing succeeded; a failing LocationAdd leaves the table partly
            // filled.
            Connected.LocationClear();
            foreach (Location l in db.Locations)
                Mover.LocationAdd(l.Name, l.X, l.Y, l.Z);
        }

        public void LocDBRestore(string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                LocDBRestore(stream);
        }

        private Mover Connected
        {
            get
            {
                if (Mover == null)
                    throw new InvalidOperationException("Not connected to a Charger.");
                return Mover;
            }
        }
    }
}
