// ERP database stand-in: TDS packet framing, and SMP (MARS) framing once the client starts it.
using System;
using System.Collections.Generic;
using System.IO;

namespace SqlServerStandIn
{
    /// <summary>A whole client message: its SMP session (0 without MARS), packet type, first packet's status and data.</summary>
    public sealed class TdsMessage
    {
        public ushort Session;
        public byte Type;
        public byte Status;
        public byte[] Data;
    }

    public sealed class TdsTransport
    {
        const byte SmpId = 0x53, Syn = 1, Ack = 2, Fin = 4, DataFlag = 8;
        const uint Window = 4;

        sealed class SmpSession
        {
            public MemoryStream Buffer;
            public byte Type, Status;
            public uint LastSeq, SendSeq;
        }

        readonly Stream _stream;
        readonly Dictionary<ushort, SmpSession> _sessions = new Dictionary<ushort, SmpSession>();
        readonly SmpSession _plain = new SmpSession();   // the message being read without MARS
        byte _packetId;
        public int PacketSize = 4096;
        public ushort Spid;
        /// <summary>Set after login: from then on a frame starting with 0x53 is an SMP header.</summary>
        public bool AllowSmp;

        public TdsTransport(Stream stream) { _stream = stream; }

        /// <summary>Reads the next whole message; an EndOfStreamException when the client has gone.</summary>
        public TdsMessage Read()
        {
            while (true)
            {
                byte[] first = ReadExact(1);
                if (AllowSmp && first[0] == SmpId)
                {
                    byte[] h = ReadExact(15);
                    byte flags = h[0];
                    ushort sid = BitConverter.ToUInt16(h, 1);
                    int length = BitConverter.ToInt32(h, 3);
                    uint seq = BitConverter.ToUInt32(h, 7);
                    if (flags == Syn) _sessions[sid] = new SmpSession();
                    else if (flags == Fin) _sessions.Remove(sid);
                    else if (flags == DataFlag)
                    {
                        byte[] payload = ReadExact(length - 16);
                        if (!_sessions.TryGetValue(sid, out SmpSession s)) _sessions[sid] = s = new SmpSession();
                        s.LastSeq = seq;
                        for (int at = 0; at + 8 <= payload.Length;)
                        {
                            int plen = payload[at + 2] << 8 | payload[at + 3];
                            var m = Append(s, sid, payload[at], payload[at + 1], payload, at + 8, plen - 8);
                            at += plen;
                            if (m != null) return m;
                        }
                        SendAck(sid, s);   // open the client's window for the rest of the message
                    }
                    continue;
                }
                byte[] rest = ReadExact(7);
                byte[] body = ReadExact((rest[1] << 8 | rest[2]) - 8);
                var plain = Append(_plain, 0, first[0], rest[0], body, 0, body.Length);
                if (plain != null) return plain;
            }
        }

        /// <summary>Adds a packet's data to the session's message; the whole message once the packet ends it (status bit 1).</summary>
        static TdsMessage Append(SmpSession s, ushort sid, byte type, byte status, byte[] data, int at, int count)
        {
            if (s.Buffer == null) { s.Buffer = new MemoryStream(); s.Type = type; s.Status = status; }
            s.Buffer.Write(data, at, count);
            if ((status & 1) == 0) return null;
            var m = new TdsMessage { Session = sid, Type = s.Type, Status = s.Status, Data = s.Buffer.ToArray() };
            s.Buffer = null;
            return m;
        }

        /// <summary>Sends a message as TDS packets of at most PacketSize bytes, each in an SMP DATA frame for a MARS session.</summary>
        public void Write(TdsMessage to, byte type, byte[] data)
        {
            var output = new MemoryStream();
            _sessions.TryGetValue(to.Session, out SmpSession s);
            int chunk = PacketSize - 8, at = 0;
            do
            {
                int n = Math.Min(chunk, data.Length - at);
                bool last = at + n >= data.Length;
                var packet = new byte[n + 8];
                packet[0] = type;
                packet[1] = (byte)(last ? 1 : 0);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                packet[4] = (byte)(Spid >> 8);
                packet[5] = (byte)Spid;
                packet[6] = ++_packetId;
                Array.Copy(data, at, packet, 8, n);
                if (s != null) output.Write(SmpHeader(to.Session, s, DataFlag, packet.Length));
                output.Write(packet);
                at += n;
            } while (at < data.Length);
            _stream.Write(output.GetBuffer(), 0, (int)output.Length);
            _stream.Flush();
        }

        void SendAck(ushort sid, SmpSession s)
        {
            _stream.Write(SmpHeader(sid, s, Ack, 0));
            _stream.Flush();
        }

        static byte[] SmpHeader(ushort sid, SmpSession s, byte flags, int payloadLength)
        {
            var h = new byte[16];
            h[0] = SmpId;
            h[1] = flags;
            BitConverter.GetBytes(sid).CopyTo(h, 2);
            BitConverter.GetBytes((uint)(16 + payloadLength)).CopyTo(h, 4);
            BitConverter.GetBytes(flags == DataFlag ? ++s.SendSeq : s.SendSeq).CopyTo(h, 8);
            BitConverter.GetBytes(s.LastSeq + Window).CopyTo(h, 12);
            return h;
        }

        byte[] ReadExact(int n)
        {
            var b = new byte[n];
            _stream.ReadExactly(b);
            return b;
        }
    }
}
