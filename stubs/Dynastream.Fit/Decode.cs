// Stand-in for the FIT SDK's decoder: reads a FIT file's header, its definition and data
// messages (normal and compressed-timestamp headers, either byte order, developer fields
// skipped) and its CRC, and raises MesgEvent for each data message.
using System;
using System.Collections.Generic;
using System.IO;

namespace Dynastream.Fit
{
    public enum DecodeMode
    {
        Normal,
        InvalidHeader,
        DataOnly
    }

    public class FitException : Exception
    {
        public FitException(string message) : base(message) { }
    }

    public delegate void MesgEventHandler(object sender, MesgEventArgs e);

    public class MesgEventArgs : EventArgs
    {
        public Mesg mesg;

        public MesgEventArgs(Mesg mesg)
        {
            this.mesg = mesg;
        }
    }

    public class Decode
    {
        private class Definition
        {
            public bool BigEndian;
            public ushort Number;
            public List<byte[]> Fields = new List<byte[]>();
            public int DeveloperBytes;
        }

        public event MesgEventHandler MesgEvent;

        /// <summary>
        /// True when the header's data size does not fit the file's length.
        /// </summary>
        public bool InvalidDataSize { get; private set; }

        /// <summary>
        /// True when the stream starts with a FIT header (12 or 14 bytes, ".FIT" at byte 8); the
        /// position is kept.
        /// </summary>
        public bool IsFIT(Stream stream)
        {
            long position = stream.Position;
            try
            {
                var header = new byte[12];
                stream.Position = 0;
                if (stream.Read(header, 0, 12) != 12 || (header[0] != 12 && header[0] != 14))
                    return false;
                InvalidDataSize = header[0] + BitConverter.ToUInt32(header, 4) + 2 != stream.Length;
                return header[8] == '.' && header[9] == 'F' && header[10] == 'I' && header[11] == 'T';
            }
            finally
            {
                stream.Position = position;
            }
        }

        /// <summary>
        /// True when the header's data size fits the file and the CRC over the whole file is
        /// zero; the position is kept.
        /// </summary>
        public bool CheckIntegrity(Stream stream)
        {
            long position = stream.Position;
            try
            {
                if (!IsFIT(stream) || InvalidDataSize)
                    return false;
                stream.Position = 0;
                ushort crc = 0;
                int value;
                while ((value = stream.ReadByte()) >= 0)
                    crc = Crc(crc, (byte)value);
                return crc == 0;
            }
            finally
            {
                stream.Position = position;
            }
        }

        public void Read(Stream stream)
        {
            Read(stream, DecodeMode.Normal);
        }

        /// <summary>
        /// Returns nothing, where the FIT SDK's Read returns a bool. It raises no event other than
        /// MesgEvent, so no definition or developer field description events. It stops at the first
        /// header's data size, so a chained stream gives only its first file.
        /// </summary>
        public void Read(Stream stream, DecodeMode mode)
        {
            stream.Position = 0;
            long end = stream.Length - 2;
            if (mode != DecodeMode.DataOnly)
            {
                int headerSize = stream.ReadByte();
                if (mode == DecodeMode.Normal)
                {
                    if (!IsFIT(stream))
                        throw new FitException("Not a FIT file");
                    var size = new byte[4];
                    stream.Position = 4;
                    stream.Read(size, 0, 4);
                    end = Math.Min(end, headerSize + BitConverter.ToUInt32(size, 0));
                }
                stream.Position = headerSize;
            }

            var definitions = new Definition[16];
            uint lastTimestamp = 0;
            var reader = new BinaryReader(stream);
            while (stream.Position < end)
            {
                byte header = reader.ReadByte();
                int local;
                uint? timestamp = null;
                if ((header & 0x80) != 0)
                {
                    // Compressed timestamp header: a 5-bit offset from the last timestamp.
                    local = (header >> 5) & 0x3;
                    uint offset = (uint)(header & 0x1F);
                    timestamp = (lastTimestamp & 0xFFFFFFE0) + offset + (offset < (lastTimestamp & 0x1F) ? 0x20u : 0u);
                    lastTimestamp = timestamp.Value;
                }
                else if ((header & 0x40) != 0)
                {
                    var definition = new Definition();
                    reader.ReadByte();
                    definition.BigEndian = reader.ReadByte() == 1;
                    var number = reader.ReadBytes(2);
                    definition.Number = definition.BigEndian ? (ushort)(number[0] << 8 | number[1]) : BitConverter.ToUInt16(number, 0);
                    int count = reader.ReadByte();
                    for (int i = 0; i < count; i++)
                        definition.Fields.Add(reader.ReadBytes(3));
                    if ((header & 0x20) != 0)
                    {
                        int developerCount = reader.ReadByte();
                        for (int i = 0; i < developerCount; i++)
                            definition.DeveloperBytes += reader.ReadBytes(3)[1];
                    }
                    definitions[header & 0x0F] = definition;
                    continue;
                }
                else
                    local = header & 0x0F;

                var current = definitions[local];
                if (current == null)
                    throw new FitException("Data message without a definition for local type " + local);
                var mesg = new Mesg(current.Number);
                foreach (var field in current.Fields)
                {
                    var value = Field.Decode(reader.ReadBytes(field[1]), field[2], current.BigEndian);
                    if (field[0] == 253 && value is uint)
                        lastTimestamp = (uint)value;
                    mesg.Add(field[0], value);
                }
                reader.ReadBytes(current.DeveloperBytes);
                if (timestamp.HasValue)
                    mesg.Add(253, timestamp.Value);
                MesgEvent?.Invoke(this, new MesgEventArgs(mesg));
            }
        }

        /// <summary>
        /// The FIT CRC-16 (polynomial 0xA001, reflected), four bits at a time.
        /// </summary>
        internal static ushort Crc(ushort crc, byte value)
        {
            ushort[] table = { 0x0000, 0xCC01, 0xD801, 0x1400, 0xF001, 0x3C00, 0x2800, 0xE401, 0xA001, 0x6C00, 0x7800, 0xB401, 0x5000, 0x9C01, 0x8801, 0x4400 };
            ushort tmp = table[crc & 0xF];
            crc = (ushort)((crc >> 4) & 0x0FFF);
            crc = (ushort)(crc ^ tmp ^ table[value & 0xF]);
            tmp = table[crc & 0xF];
            crc = (ushort)((crc >> 4) & 0x0FFF);
            return (ushort)(crc ^ tmp ^ table[(value >> 4) & 0xF]);
        }
    }

    public class MesgBroadcaster
    {
        public event MesgEventHandler MesgEvent;

        public void OnMesg(object sender, MesgEventArgs e)
        {
            MesgEvent?.Invoke(sender, e);
        }
    }
}
