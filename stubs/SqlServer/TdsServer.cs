// Stand-in for SQL Server: a TDS 7.4 server on 127.0.0.1 that the app's System.Data.SqlClient talks to
// unchanged. It answers the pre-login that it does not support encryption (so the client sends none),
// takes any login, and hands each SQL batch and each sp_executesql call to Engine, which stores and runs
// the T-SQL in SQLite. Results go back with their declared types: INT, NUMERIC, DATETIME, FLOAT, NVARCHAR.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServer
{
    public sealed class TdsServer : IDisposable
    {
        const int PacketSize = 4096;
        readonly TcpListener listener;
        readonly Engine engine = new Engine();

        public int Port { get; }

        // Listens on 127.0.0.1 at the port (0: any free one) with the schema and sample data loaded.
        public TdsServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Stop();
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    while (true)
                    {
                        byte[] message = Read(stream, out byte type);
                        var reply = new Tokens();
                        if (type == 0x12)
                            PreLogin(reply);
                        else if (type == 0x10)
                            Login(reply);
                        else if (type == 0x01)
                        {
                            int headers = BitConverter.ToInt32(message, 0);
                            Send(reply, engine.Execute(Encoding.Unicode.GetString(message, headers, message.Length - headers), new Dictionary<string, object>()), false);
                        }
                        else if (type == 0x03)
                            Rpc(new Reader(message), reply);
                        else
                            reply.Done(0xFD, 0x20, 0, 0);       // attention: acknowledged
                        Write(stream, reply.ToArray());
                    }
                }
                catch (IOException) { }
            }
        }

        static byte[] Read(Stream stream, out byte type)
        {
            var message = new MemoryStream();
            var header = new byte[8];
            do
            {
                stream.ReadExactly(header);
                type = header[0];
                var payload = new byte[(header[2] << 8 | header[3]) - 8];
                stream.ReadExactly(payload);
                message.Write(payload);
            } while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        static void Write(Stream stream, byte[] message)
        {
            byte id = 1;
            int offset = 0;
            do
            {
                int length = Math.Min(PacketSize - 8, message.Length - offset);
                byte status = (byte)(offset + length == message.Length ? 1 : 0);
                stream.Write(new byte[] { 0x04, status, (byte)((length + 8) >> 8), (byte)(length + 8), 0, 51, id++, 0 });
                stream.Write(message, offset, length);
                offset += length;
            } while (offset < message.Length);
        }

        /// <summary>
        /// Reports encryption as not supported, so the whole session goes unencrypted, login
        /// included; a real SQL Server offers at least login encryption at this step.
        /// </summary>
        static void PreLogin(Tokens reply)
        {
            // VERSION 15.0.2000, ENCRYPTION not supported, INSTOPT ok, MARS off.
            reply.Bytes(0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF,
                15, 0, 0x07, 0xD0, 0, 0, 2, 0, 0);
        }

        /// <summary>
        /// Accepts every login without checking the user name, password or database; a real SQL
        /// Server authenticates first and answers a failed login with an error.
        /// </summary>
        static void Login(Tokens reply)
        {
            reply.Token(0xE3, t => { t.Bytes(1); t.BVarChar("HR"); t.BVarChar("master"); });
            reply.Token(0xE3, t => t.Bytes(7, 5, 0x09, 0x04, 0xD0, 0x00, 0x34, 0));   // Latin1_General_CI_AS
            reply.Token(0xAD, t => { t.Bytes(1, 0x74, 0, 0, 4); t.BVarChar("SQL Server stand-in"); t.Bytes(15, 0, 0x07, 0xD0); });
            // Announces a packet size of 4096 whatever the client asked for; a real SQL Server
            // takes the size the client requests, within its limits.
            reply.Token(0xE3, t => { t.Bytes(4); t.BVarChar(PacketSize.ToString()); t.BVarChar(PacketSize.ToString()); });
            reply.Done(0xFD, 0, 0, 0);
        }

        void Rpc(Reader request, Tokens reply)
        {
            request.Skip(request.Int32() - 4);                      // ALL_HEADERS, its length included
            ushort name = request.UInt16();                         // 0xFFFF: a procedure's number follows
            int procedure = name == 0xFFFF ? request.UInt16() : -1;
            if (name != 0xFFFF)
                request.Skip(name * 2);
            request.UInt16();                                       // option flags
            var values = new List<KeyValuePair<string, object>>();
            while (request.More && request.Peek() < 0x80)
            {
                string parameter = request.Text(request.Byte());
                byte status = request.Byte();
                object value;
                try
                {
                    value = request.Value();
                }
                catch (NotSupportedException ex)
                {
                    Send(reply, new List<Result> { new Result { Error = ex.Message } }, true);
                    return;
                }
                if ((status & 0x02) == 0)                           // a parameter sent as default has no value
                    values.Add(new KeyValuePair<string, object>(parameter, value));
            }
            // Only sp_executesql, sent by procedure number, is run; any other procedure, by name
            // or number, gets an error here, while a real SQL Server runs any procedure that
            // exists.
            if (procedure != 10 || values.Count == 0)                // 10: sp_executesql
            {
                Send(reply, new List<Result> { new Result { Error = "Only sp_executesql calls are taken by this server." } }, true);
                return;
            }
            var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, object> value in values.Skip(2))
                parameters[value.Key] = value.Value;
            Send(reply, engine.Execute((string)values[0].Value, parameters), true);
        }

        static void Send(Tokens reply, List<Result> results, bool rpc)
        {
            foreach (Result result in results)
            {
                if (result.Error != null)
                {
                    reply.Token(0xAA, t =>
                    {
                        t.Int32(50000);
                        t.Bytes(1, 16);
                        t.UInt16(result.Error.Length);
                        t.Text(result.Error);
                        t.BVarChar("SQLSTANDIN");
                        t.BVarChar("");
                        t.Int32(1);
                    });
                    reply.Done(rpc ? (byte)0xFE : (byte)0xFD, 0x02, 0, 0);
                    // Stops at the first error and drops the later results; a real SQL Server goes
                    // on with the batch after most statement errors.
                    return;
                }
                if (result.Names != null)
                    reply.Rows(result);
                reply.Done(rpc || result.InProcedure ? (byte)0xFF : (byte)0xFD, (ushort)(result.Command == 0 ? 0x01 : 0x11), result.Command, result.Count);
            }
            if (rpc)
            {
                reply.Bytes(0x79, 0, 0, 0, 0);                      // RETURNSTATUS 0
                reply.Done(0xFE, 0, 0, 0);
            }
            else
                reply.Done(0xFD, 0, 0, 0);
        }
    }

    // A request's payload, read as TDS lays it out (little-endian).
    class Reader
    {
        readonly byte[] data;
        int position;

        public Reader(byte[] data) { this.data = data; }

        public bool More => position < data.Length;
        public byte Peek() => data[position];
        public byte Byte() => data[position++];
        public void Skip(int count) => position += count;
        public ushort UInt16() { position += 2; return BitConverter.ToUInt16(data, position - 2); }
        public int Int32() { position += 4; return BitConverter.ToInt32(data, position - 4); }
        public byte[] Bytes(int count) { position += count; return data.AsSpan(position - count, count).ToArray(); }
        public string Text(int characters) => Encoding.Unicode.GetString(Bytes(characters * 2));

        // TYPE_INFO, then the value (null for SQL NULL).
        public object Value()
        {
            byte type = Byte();
            switch (type)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F:   // INTN BITN FLTN MONEYN DATETIMN
                    Byte();
                    byte length = Byte();
                    if (length == 0)
                        return null;
                    byte[] b = Bytes(length);
                    if (type == 0x26)
                        return length == 1 ? b[0] : length == 2 ? BitConverter.ToInt16(b) : length == 4 ? BitConverter.ToInt32(b) : (object)BitConverter.ToInt64(b);
                    if (type == 0x68)
                        return b[0] != 0;
                    if (type == 0x6D)
                        return length == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
                    if (type == 0x6E)
                        return (length == 4 ? BitConverter.ToInt32(b) : (long)BitConverter.ToInt32(b) << 32 | BitConverter.ToUInt32(b, 4)) / 10000m;
                    return length == 4
                        ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2))
                        : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) * 10 / 3.0));
                case 0x6A: case 0x6C:                                    // DECIMALN NUMERICN
                    Byte();
                    Byte();
                    byte scale = Byte();
                    byte size = Byte();
                    if (size == 0)
                        return null;
                    bool positive = Byte() == 1;
                    byte[] magnitude = Bytes(size - 1).Concat(new byte[16]).ToArray();
                    return new decimal(BitConverter.ToInt32(magnitude), BitConverter.ToInt32(magnitude, 4), BitConverter.ToInt32(magnitude, 8), !positive, scale);
                case 0xE7: case 0xEF: case 0xA7: case 0xAF:              // NVARCHAR NCHAR VARCHAR CHAR
                    ushort max = UInt16();
                    Skip(5);                                             // collation
                    Encoding encoding = type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.Latin1;
                    if (max != 0xFFFF)
                    {
                        ushort count = UInt16();
                        return count == 0xFFFF ? null : encoding.GetString(Bytes(count));
                    }
                    long total = BitConverter.ToInt64(Bytes(8));         // PLP: chunks until an empty one
                    if (total == -1)
                        return null;
                    var text = new MemoryStream();
                    for (int chunk = Int32(); chunk > 0; chunk = Int32())
                        text.Write(Bytes(chunk));
                    return encoding.GetString(text.ToArray());
                case 0x63:                                               // NTEXT
                    Skip(4 + 5);
                    int textLength = Int32();
                    return textLength == -1 ? null : Encoding.Unicode.GetString(Bytes(textLength));
                default:
                    // Parameter types not listed above, such as binary, uniqueidentifier or date,
                    // are refused here; a real SQL Server accepts them.
                    throw new NotSupportedException("parameter type 0x" + type.ToString("X2") + " is not taken by this server");
            }
        }
    }

    // A reply being written: tokens as TDS lays them out (little-endian).
    class Tokens
    {
        readonly MemoryStream data = new MemoryStream();

        public byte[] ToArray() => data.ToArray();
        public void Bytes(params byte[] bytes) => data.Write(bytes);
        public void UInt16(int value) => Bytes((byte)value, (byte)(value >> 8));
        public void Int32(int value) => Bytes(BitConverter.GetBytes(value));
        public void Text(string text) => Bytes(Encoding.Unicode.GetBytes(text));

        public void BVarChar(string text)
        {
            Bytes((byte)text.Length);
            Text(text);
        }

        // A token whose USHORT length precedes its body.
        public void Token(byte type, Action<Tokens> body)
        {
            var inner = new Tokens();
            body(inner);
            Bytes(type);
            UInt16((int)inner.data.Length);
            Bytes(inner.ToArray());
        }

        public void Done(byte token, ushort status, byte command, long count)
        {
            Bytes(token);
            UInt16(status);
            UInt16(command);
            Bytes(BitConverter.GetBytes(count));
        }

        // COLMETADATA, then a ROW per row.
        public void Rows(Result result)
        {
            Bytes(0x81);
            UInt16(result.Names.Length);
            for (int c = 0; c < result.Names.Length; c++)
            {
                Bytes(0, 0, 0, 0, 0x01, 0);                              // user type, nullable
                switch (result.Types[c])
                {
                    case SqlType.Int: Bytes(0x26, 4); break;
                    case SqlType.BigInt: Bytes(0x26, 8); break;
                    case SqlType.Float: Bytes(0x6D, 8); break;
                    case SqlType.DateTime: Bytes(0x6F, 8); break;
                    case SqlType.Numeric: Bytes(0x6C, 17, 38, result.Scales[c]); break;
                    // Every column that is not one of the types above is described as
                    // NVARCHAR(MAX); a real SQL Server describes each column by its declared type
                    // and length.
                    default: Bytes(0xE7, 0xFF, 0xFF, 0x09, 0x04, 0xD0, 0x00, 0x34); break;   // NVARCHAR(MAX)
                }
                BVarChar(result.Names[c]);
            }
            foreach (object[] row in result.Rows)
            {
                Bytes(0xD1);
                for (int c = 0; c < row.Length; c++)
                    Value(result.Types[c], result.Scales[c], row[c]);
            }
        }

        void Value(SqlType type, byte scale, object value)
        {
            if (value == null)
            {
                if (type == SqlType.NVarChar)
                    Bytes(BitConverter.GetBytes(-1L));
                else
                    Bytes(0);
                return;
            }
            switch (type)
            {
                case SqlType.Int: Bytes(4); Int32((int)value); break;
                case SqlType.BigInt: Bytes(8); Bytes(BitConverter.GetBytes((long)value)); break;
                case SqlType.Float: Bytes(8); Bytes(BitConverter.GetBytes((double)value)); break;
                case SqlType.DateTime:
                    DateTime date = (DateTime)value;
                    long ticks = (long)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3);
                    Bytes(8);
                    Int32((date.Date - new DateTime(1900, 1, 1)).Days + (int)(ticks / 25920000));
                    Int32((int)(ticks % 25920000));
                    break;
                case SqlType.Numeric:
                    decimal number = (decimal)value;
                    int[] bits = decimal.GetBits(decimal.Truncate(Math.Abs(number) * (decimal)Math.Pow(10, scale)));
                    Bytes(17, (byte)(number < 0 ? 0 : 1));
                    foreach (int part in new[] { bits[0], bits[1], bits[2], 0 })
                        Int32(part);
                    break;
                default:
                    byte[] text = Encoding.Unicode.GetBytes((string)value);
                    Bytes(BitConverter.GetBytes((long)text.Length));
                    if (text.Length > 0)
                    {
                        Int32(text.Length);
                        Bytes(text);
                    }
                    Int32(0);
                    break;
            }
        }
    }
}
