// Stand-in for the workbook COM data layer's reader (DATAHELPLib: DataReader, DataReaderClass,
// InstrumentIdSourceType), as the Atlas data readers call it. A workbook is a folder:
//   tables/<tableId>_<sam>_<inj>_<chan>.xml   one CFSML table (falls back to tables/<tableId>.xml)
//   instrument.txt                            line 1 instrument id, line 2 id source (enum name)
//   instmethods/<sam>_<inj>_<snapshotType>.xml instrument method CFSML; methodId = root attribute "id"
//   raw/<sam>_<inj>_<chan>.csv                "time,value" lines, read by NEORIOLib.AtlasRawData
// An open workbook holds access.lck in its folder; a workbook that holds one already is refused
// (COMException), as a workbook that another user has open.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace DATAHELPLib
{
    public enum InstrumentIdSourceType
    {
        IdSourceUnknown = 0,
        IdSourceWorkbook = 1,
        IdSourceInstrument = 2,
        IdSourceMethod = 3
    }

    public interface DataReader
    {
        void OpenWorkbook(string dataId, string workbookPath, out int isOpened);
        void CloseWorkbook();
        void GetCFSML(int tableId, int sam, int inj, int chan, out string cfsml);
        string GetInstrID(ref InstrumentIdSourceType idSource);
        string GetInstrMethodCFSML(string instrId, int sam, int inj, uint snapshotType, out string methodId);
    }

    public class DataReaderClass : DataReader
    {
        public const string LockFileName = "access.lck";
        const int E_FAIL = unchecked((int)0x80004005);

        /// <summary>Open workbooks by data ID, so that the raw data object finds a trace's workbook.</summary>
        internal static readonly Dictionary<string, string> OpenWorkbooks = new Dictionary<string, string>();

        string m_DataId;
        string m_Path;

        public void OpenWorkbook(string dataId, string workbookPath, out int isOpened)
        {
            isOpened = 0;
            if (!Directory.Exists(workbookPath))
                return;
            var lockPath = Path.Combine(workbookPath, LockFileName);
            if (File.Exists(lockPath))
                throw new COMException("Workbook is locked by another user: " + workbookPath, E_FAIL);
            File.WriteAllText(lockPath, Environment.UserName);
            m_DataId = dataId;
            m_Path = workbookPath;
            lock (OpenWorkbooks)
                OpenWorkbooks[dataId] = workbookPath;
            isOpened = 1;
        }

        public void CloseWorkbook()
        {
            if (m_Path == null)
                return;
            File.Delete(Path.Combine(m_Path, LockFileName));
            lock (OpenWorkbooks)
                OpenWorkbooks.Remove(m_DataId);
            m_Path = null;
        }

        string WorkbookPath
        {
            get
            {
                if (m_Path == null)
                    throw new COMException("No workbook is open.", E_FAIL);
                return m_Path;
            }
        }

        public void GetCFSML(int tableId, int sam, int inj, int chan, out string cfsml)
        {
            var folder = Path.Combine(WorkbookPath, "tables");
            var file = Path.Combine(folder, tableId + "_" + sam + "_" + inj + "_" + chan + ".xml");
            if (!File.Exists(file))
                file = Path.Combine(folder, tableId + ".xml");
            cfsml = File.Exists(file) ? File.ReadAllText(file) : string.Empty;
        }

        public string GetInstrID(ref InstrumentIdSourceType idSource)
        {
            var file = Path.Combine(WorkbookPath, "instrument.txt");
            if (!File.Exists(file))
            {
                idSource = InstrumentIdSourceType.IdSourceUnknown;
                return string.Empty;
            }
            var lines = File.ReadAllLines(file);
            idSource = lines.Length > 1
                ? (InstrumentIdSourceType)Enum.Parse(typeof(InstrumentIdSourceType), lines[1].Trim(), true)
                : InstrumentIdSourceType.IdSourceWorkbook;
            return lines.Length > 0 ? lines[0].Trim() : string.Empty;
        }

        public string GetInstrMethodCFSML(string instrId, int sam, int inj, uint snapshotType, out string methodId)
        {
            methodId = string.Empty;
            var idSource = InstrumentIdSourceType.IdSourceUnknown;
            if (!string.Equals(GetInstrID(ref idSource), instrId, StringComparison.OrdinalIgnoreCase))
                throw new COMException("Unknown instrument: " + instrId, E_FAIL);
            var file = Path.Combine(WorkbookPath, "instmethods", sam + "_" + inj + "_" + snapshotType + ".xml");
            if (!File.Exists(file))
                return string.Empty;
            var text = File.ReadAllText(file);
            var doc = new XmlDocument();
            doc.LoadXml(text);
            methodId = doc.DocumentElement.GetAttribute("id");
            return text;
        }
    }
}
