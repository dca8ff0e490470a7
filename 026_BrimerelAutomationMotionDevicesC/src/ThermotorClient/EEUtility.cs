using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;

namespace Brimerel.Automation.Motion.Devices.ThermotorClient
{
    /// <summary>A named blob kept in a module's data EEPROM.</summary>
    public class DataFile
    {
        /// <summary>Takes the stream's buffer as it is: Data may be longer than Length.</summary>
        public DataFile(string name, MemoryStream data)
        {
            if (name == null) throw new ArgumentNullException("name");
            if (data == null) throw new ArgumentNullException("data");
            Name = name;
            // GetBuffer shares the stream's array instead of copying it, so later writes to the
            // stream can change Data.
            Data = data.GetBuffer();
            Length = (int)data.Length;
        }

        public string Name { get; private set; }
        public byte[] Data { get; private set; }
        public int Length { get; private set; }
    }

    /// <summary>
    /// Stores a set of data files in a module's EEPROM from address 0:
    /// "TMDF", file count (u16), then per file its name (20 bytes) and length (u32) and its bytes,
    /// and at the end a 16-bit sum of everything before it.
    /// </summary>
    public static class EEUtility
    {
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("TMDF");

        public static void PutDataFiles(Thermotor module, Collection<DataFile> files)
        {
            if (module == null) throw new ArgumentNullException("module");
            if (files == null) throw new ArgumentNullException("files");
            MemoryStream image = new MemoryStream();
            image.Write(Magic, 0, Magic.Length);
            // The count is cast to ushort; more than 65535 files would wrap.
            image.Write(BitConverter.GetBytes((ushort)files.Count), 0, 2);
            foreach (DataFile file in files)
            {
                // Names longer than 20 bytes are cut.
                image.Write(ThermotorModule.Name(file.Name), 0, ThermotorModule.NameLength);
                image.Write(BitConverter.GetBytes((uint)file.Length), 0, 4);
                image.Write(file.Data, 0, file.Length);
            }
            // The sum covers magic, count, headers and data; bytes 1, 2, 3 give 6, and the total
            // wraps modulo 65536.
            image.Write(BitConverter.GetBytes(Sum(image.GetBuffer(), (int)image.Length)), 0, 2);
            byte[] bytes = image.ToArray();
            // EEPROM addresses are 16-bit, so the whole image must fit below 65536 bytes.
            if (bytes.Length > ushort.MaxValue)
                throw new InvalidOperationException("The data files do not fit in the module EEPROM.");
            for (int offset = 0; offset < bytes.Length; offset += Thermotor.EEChunk)
                module.EEWrite((ushort)offset, bytes, offset, (byte)Math.Min(Thermotor.EEChunk, bytes.Length - offset));
        }

        /// <summary>The files stored on the module; empty when it holds none (or they are damaged).</summary>
        public static Collection<DataFile> GetDataFiles(Thermotor module)
        {
            if (module == null) throw new ArgumentNullException("module");
            Collection<DataFile> files = new Collection<DataFile>();
            MemoryStream image = new MemoryStream();
            // The 6 header bytes are the magic and the file count.
            Append(module, image, 6);
            byte[] head = image.ToArray();
            for (int i = 0; i < Magic.Length; i++)
                if (head[i] != Magic[i]) return files;
            int count = BitConverter.ToUInt16(head, 4);
            Collection<string> names = new Collection<string>();
            Collection<int> starts = new Collection<int>(), lengths = new Collection<int>();
            for (int f = 0; f < count; f++)
            {
                Append(module, image, ThermotorModule.NameLength + 4);
                byte[] buffer = image.GetBuffer();
                // Offset of the name and length header just read.
                int at = (int)image.Length - ThermotorModule.NameLength - 4;
                uint length = BitConverter.ToUInt32(buffer, at + ThermotorModule.NameLength);
                // Lengths above 65535 cannot fit the EEPROM and are treated as damage.
                if (length > ushort.MaxValue) return files;
                names.Add(ThermotorModule.Name(buffer, at));
                starts.Add((int)image.Length);
                lengths.Add((int)length);
                Append(module, image, (int)length);
            }
            // total is the number of bytes the stored sum covers, which is also where the sum
            // starts.
            int total = (int)image.Length;
            Append(module, image, 2);
            // A sum mismatch returns an empty set instead of throwing.
            if (BitConverter.ToUInt16(image.GetBuffer(), total) != Sum(image.GetBuffer(), total))
                return files;
            for (int f = 0; f < count; f++)
            {
                MemoryStream data = new MemoryStream();
                data.Write(image.GetBuffer(), starts[f], lengths[f]);
                files.Add(new DataFile(names[f], data));
            }
            return files;
        }

        private static void Append(Thermotor module, MemoryStream image, int count)
        {
            while (count > 0)
            {
                byte n = (byte)Math.Min(Thermotor.EEChunk, count);
                // Reading past address 65535 throws, so GetDataFiles can also throw and not only
                // come back empty.
                if (image.Length + n > ushort.MaxValue + 1)
                    throw new InvalidOperationException("Data file image runs past the module EEPROM.");
                byte[] chunk = module.EERead((ushort)image.Length, n);
                image.Write(chunk, 0, n);
                count -= n;
            }
        }

        private static ushort Sum(byte[] buffer, int count)
        {
            ushort sum = 0;
            // The ushort addition wraps on overflow.
            for (int i = 0; i < count; i++) sum += buffer[i];
            return sum;
        }
    }
}
