// Stand-in for SNMPLib (see SNMPAgent.cs): the SNMP v1 trap message (RFC 1157) and its BER encoding.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace SNMPLib
{
    /// <summary>One variable binding: an object identifier and its value (an OCTET STRING, as text).</summary>
    public class Vb
    {
        public Vb(string oid, string value)
        {
            Oid = oid;
            Value = value;
        }

        public string Oid { get; private set; }

        public string Value { get; private set; }
    }

    public class VbCollection
    {
        private readonly List<Vb> _list = new List<Vb>();

        public void Add(string oid, string value)
        {
            _list.Add(new Vb(oid, value));
        }

        public int Count { get { return _list.Count; } }

        public Vb this[int index] { get { return _list[index]; } }
    }

    public class SnmpV1TrapPacket
    {
        private const byte TagInteger = 0x02;
        private const byte TagOctetString = 0x04;
        private const byte TagNull = 0x05;
        private const byte TagOid = 0x06;
        private const byte TagSequence = 0x30;
        private const byte TagIpAddress = 0x40;
        private const byte TagCounter = 0x41;
        private const byte TagGauge = 0x42;
        private const byte TagTimeTicks = 0x43;
        private const byte TagTrapPdu = 0xA4;

        internal SnmpV1TrapPacket(string community, string enterprise, IPAddress agentAddress, int genericTrap, int specificTrap,
            uint timeStamp, VbCollection vbList)
        {
            Community = community;
            Enterprise = enterprise;
            AgentAddress = agentAddress;
            GenericTrap = genericTrap;
            SpecificTrap = specificTrap;
            TimeStamp = timeStamp;
            VbList = vbList;
        }

        public string Community { get; private set; }

        public string Enterprise { get; private set; }

        public IPAddress AgentAddress { get; private set; }

        public int GenericTrap { get; private set; }

        public int SpecificTrap { get; private set; }

        public uint TimeStamp { get; private set; }

        public VbCollection VbList { get; private set; }

        public int VbCount { get { return VbList.Count; } }

        #region Encode
        internal byte[] Encode()
        {
            MemoryStream vbs = new MemoryStream();
            for (int i = 0; i < VbList.Count; i++)
            {
                byte[] vb = Concat(Tlv(TagOid, EncodeOid(VbList[i].Oid)),
                    Tlv(TagOctetString, Encoding.UTF8.GetBytes(VbList[i].Value ?? String.Empty)));
                byte[] seq = Tlv(TagSequence, vb);
                vbs.Write(seq, 0, seq.Length);
            }

            byte[] pdu = Tlv(TagTrapPdu, Concat(
                Tlv(TagOid, EncodeOid(Enterprise)),
                Tlv(TagIpAddress, AgentAddress.GetAddressBytes()),
                Tlv(TagInteger, EncodeInteger(GenericTrap)),
                Tlv(TagInteger, EncodeInteger(SpecificTrap)),
                Tlv(TagTimeTicks, EncodeInteger(TimeStamp)),
                Tlv(TagSequence, vbs.ToArray())));

            return Tlv(TagSequence, Concat(
                Tlv(TagInteger, EncodeInteger(0)),   // version-1
                Tlv(TagOctetString, Encoding.ASCII.GetBytes(Community)),
                pdu));
        }

        private static byte[] Tlv(byte tag, byte[] value)
        {
            MemoryStream ms = new MemoryStream();
            ms.WriteByte(tag);
            int len = value.Length;
            if (len < 0x80)
            {
                ms.WriteByte((byte)len);
            }
            else
            {
                List<byte> lenBytes = new List<byte>();
                while (len > 0)
                {
                    lenBytes.Insert(0, (byte)(len & 0xFF));
                    len >>= 8;
                }
                ms.WriteByte((byte)(0x80 | lenBytes.Count));
                ms.Write(lenBytes.ToArray(), 0, lenBytes.Count);
            }
            ms.Write(value, 0, value.Length);
            return ms.ToArray();
        }

        private static byte[] Concat(params byte[][] parts)
        {
            MemoryStream ms = new MemoryStream();
            foreach (byte[] p in parts)
            {
                ms.Write(p, 0, p.Length);
            }
            return ms.ToArray();
        }

        private static byte[] EncodeInteger(long value)
        {
            List<byte> bytes = new List<byte>();
            do
            {
                bytes.Insert(0, (byte)(value & 0xFF));
                value >>= 8;
            } while (value != 0 && value != -1);
            // keep the sign bit right
            if (value == 0 && (bytes[0] & 0x80) != 0)
            {
                bytes.Insert(0, 0x00);
            }
            else if (value == -1 && (bytes[0] & 0x80) == 0)
            {
                bytes.Insert(0, 0xFF);
            }
            return bytes.ToArray();
        }

        private static byte[] EncodeOid(string oid)
        {
            string[] parts = oid.Trim('.').Split('.');
            if (parts.Length < 2)
            {
                throw new ArgumentException("An object identifier needs two arcs at least: " + oid);
            }
            List<byte> bytes = new List<byte>();
            bytes.Add((byte)(40 * uint.Parse(parts[0]) + uint.Parse(parts[1])));
            for (int i = 2; i < parts.Length; i++)
            {
                uint arc = uint.Parse(parts[i]);
                List<byte> b = new List<byte>();
                b.Insert(0, (byte)(arc & 0x7F));
                arc >>= 7;
                while (arc > 0)
                {
                    b.Insert(0, (byte)(0x80 | (arc & 0x7F)));
                    arc >>= 7;
                }
                bytes.AddRange(b);
            }
            return bytes.ToArray();
        }
        #endregion Encode

        #region Decode
        /// <summary>Decodes an SNMP v1 trap message; throws FormatException for anything else.</summary>
        internal static SnmpV1TrapPacket Decode(byte[] data)
        {
            int pos = 0;
            byte[] message = Read(data, ref pos, TagSequence);

            pos = 0;
            long version = DecodeInteger(Read(message, ref pos, TagInteger));
            if (version != 0)
            {
                throw new FormatException("Not an SNMP v1 message.");
            }
            string community = Encoding.ASCII.GetString(Read(message, ref pos, TagOctetString));
            byte[] pdu = Read(message, ref pos, TagTrapPdu);

            pos = 0;
            string enterprise = DecodeOid(Read(pdu, ref pos, TagOid));
            IPAddress agentAddress = new IPAddress(Read(pdu, ref pos, TagIpAddress));
            int generic = (int)DecodeInteger(Read(pdu, ref pos, TagInteger));
            int specific = (int)DecodeInteger(Read(pdu, ref pos, TagInteger));
            uint timeStamp = (uint)DecodeInteger(Read(pdu, ref pos, TagTimeTicks));
            byte[] vbs = Read(pdu, ref pos, TagSequence);

            VbCollection vbList = new VbCollection();
            pos = 0;
            while (pos < vbs.Length)
            {
                byte[] vb = Read(vbs, ref pos, TagSequence);
                int vpos = 0;
                string oid = DecodeOid(Read(vb, ref vpos, TagOid));
                byte tag;
                byte[] value = ReadAny(vb, ref vpos, out tag);
                vbList.Add(oid, DecodeValue(tag, value));
            }

            return new SnmpV1TrapPacket(community, enterprise, agentAddress, generic, specific, timeStamp, vbList);
        }

        private static byte[] Read(byte[] data, ref int pos, byte expectedTag)
        {
            byte tag;
            byte[] value = ReadAny(data, ref pos, out tag);
            if (tag != expectedTag)
            {
                throw new FormatException(string.Format("Tag 0x{0:X2} where 0x{1:X2} was expected.", tag, expectedTag));
            }
            return value;
        }

        private static byte[] ReadAny(byte[] data, ref int pos, out byte tag)
        {
            if (pos + 2 > data.Length)
            {
                throw new FormatException("Truncated message.");
            }
            tag = data[pos++];
            int len = data[pos++];
            if ((len & 0x80) != 0)
            {
                int n = len & 0x7F;
                if (n == 0 || n > 4 || pos + n > data.Length)
                {
                    throw new FormatException("Bad length.");
                }
                len = 0;
                for (int i = 0; i < n; i++)
                {
                    len = (len << 8) | data[pos++];
                }
            }
            if (len < 0 || pos + len > data.Length)
            {
                throw new FormatException("Truncated message.");
            }
            byte[] value = new byte[len];
            Array.Copy(data, pos, value, 0, len);
            pos += len;
            return value;
        }

        private static long DecodeInteger(byte[] value)
        {
            if (value.Length == 0 || value.Length > 8)
            {
                throw new FormatException("Bad integer.");
            }
            long result = (value[0] & 0x80) != 0 ? -1 : 0;
            foreach (byte b in value)
            {
                result = (result << 8) | b;
            }
            return result;
        }

        private static string DecodeOid(byte[] value)
        {
            if (value.Length == 0)
            {
                throw new FormatException("Empty object identifier.");
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(value[0] / 40).Append('.').Append(value[0] % 40);
            ulong arc = 0;
            for (int i = 1; i < value.Length; i++)
            {
                arc = (arc << 7) | (uint)(value[i] & 0x7F);
                if ((value[i] & 0x80) == 0)
                {
                    sb.Append('.').Append(arc);
                    arc = 0;
                }
            }
            return sb.ToString();
        }

        private static string DecodeValue(byte tag, byte[] value)
        {
            switch (tag)
            {
                case TagOctetString:
                    return Encoding.UTF8.GetString(value);
                case TagInteger:
                    return DecodeInteger(value).ToString();
                case TagCounter:
                case TagGauge:
                case TagTimeTicks:
                    return ((ulong)DecodeInteger(value) & 0xFFFFFFFF).ToString();
                case TagOid:
                    return DecodeOid(value);
                case TagIpAddress:
                    return new IPAddress(value).ToString();
                case TagNull:
                    return String.Empty;
                default:
                    return BitConverter.ToString(value);
            }
        }
        #endregion Decode
    }
}
