// Stand-in for SQL Server: a small TDS 7.4 server that System.Data.SqlClient talks to unchanged.
// It listens on 127.0.0.1:1433 and hands every request on to PostgreSQL: a SQL batch runs as it is,
// sp_executesql runs its statement with its named parameters, and a procedure call becomes
// SELECT * FROM name(param => @param, ...). Result sets, row counts, return status and errors go
// back as TDS tokens. It knows nothing of the project's tables; those live in the schema.
// Usage: TdsStandIn "<Npgsql connection string>" (or the environment variable TDS_PG_CONNECTION).
using System.Net;
using System.Net.Sockets;
using System.Text;
using Npgsql;
using NpgsqlTypes;

// Reads the PostgreSQL connection string, then serves each accepted connection on its own
// background thread, where a Session opens its own PostgreSQL connection at login and builds each
// whole reply in memory before sending it.
string pg = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("TDS_PG_CONNECTION");
if (string.IsNullOrEmpty(pg))
{
    Console.Error.WriteLine("usage: TdsStandIn <PostgreSQL connection string>");
    return 2;
}

var listener = new TcpListener(IPAddress.Loopback, 1433);
listener.Start();
Console.WriteLine("TDS stand-in listening on 127.0.0.1:1433");
while (true)
{
    TcpClient client = listener.AcceptTcpClient();
    new Thread(() => new Session(client, pg).Run()) { IsBackground = true }.Start();
}

sealed class Session
{
    const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
    const ushort More = 0x01, Failed = 0x02, Count = 0x10;

    readonly TcpClient client;
    readonly NetworkStream stream;
    readonly string pg;
    NpgsqlConnection db;
    byte packetId;

    public Session(TcpClient client, string pg)
    {
        this.client = client;
        this.pg = pg;
        stream = client.GetStream();
    }

    public void Run()
    {
        try
        {
            byte type;
            byte[] message;
            while ((message = ReadMessage(out type)) != null)
            {
                var w = new BinaryWriter(new MemoryStream());
                try
                {
                    switch (type)
                    {
                        case 0x12: PreLogin(w); break;
                        case 0x10: Login(w); break;
                        case 0x01: Execute(w, Encoding.Unicode.GetString(message, Headers(message), message.Length - Headers(message)), new List<NpgsqlParameter>(), false, true); break;
                        case 0x03: Rpc(w, message); break;
                        // Any other message type, such as an attention sent to cancel a running
                        // request, gets an error reply here, where SQL Server would act on it.
                        default: throw new NotSupportedException("TDS message type " + type + " is not supported");
                    }
                }
                catch (Exception e) when (e is NotSupportedException || e is NpgsqlException || e is InvalidOperationException)
                {
                    w = new BinaryWriter(new MemoryStream());
                    Error(w, e is PostgresException pe ? pe.MessageText : e.Message);
                    DoneToken(w, Done, Failed, 0, 0);
                }
                Send(((MemoryStream)w.BaseStream).ToArray());
            }
        }
        catch (IOException)
        {
        }
        finally
        {
            db?.Dispose();
            client.Dispose();
        }
    }

    byte[] ReadMessage(out byte type)
    {
        var body = new MemoryStream();
        var header = new byte[8];
        type = 0;
        byte status;
        do
        {
            if (!ReadExactly(header)) return null;
            type = header[0];
            status = header[1];
            var data = new byte[(header[2] << 8 | header[3]) - 8];
            if (!ReadExactly(data)) return null;
            body.Write(data);
        } while ((status & 0x01) == 0);
        return body.ToArray();
    }

    bool ReadExactly(byte[] buffer)
    {
        for (int read = 0, n; read < buffer.Length; read += n)
        {
            if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0) return false;
        }
        return true;
    }

    void Send(byte[] payload)
    {
        const int size = 4096 - 8;
        for (int offset = 0; offset < payload.Length || offset == 0; offset += size)
        {
            int length = Math.Min(size, payload.Length - offset);
            bool last = offset + length >= payload.Length;
            byte[] header = { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, ++packetId, 0 };
            stream.Write(header);
            stream.Write(payload, offset, length);
            if (last) break;
        }
    }

    static int Headers(byte[] message) => BitConverter.ToInt32(message, 0);

    static void PreLogin(BinaryWriter w)
    {
        // VERSION at offset 11 (6 bytes), ENCRYPTION at 17 (1 byte: not supported, so no TLS).
        w.Write(new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 15, 0, 0x07, 0xD0, 0, 0, 0x02 });
    }

    /// <summary>
    /// Any login is accepted and its packet is never read, unlike SQL Server, which checks the
    /// credentials.
    /// </summary>
    void Login(BinaryWriter w)
    {
        db = new NpgsqlConnection(pg);
        db.Open();
        w.Write(new byte[] { 0xE3, 0x08, 0x00, 0x07, 0x05, 0x09, 0x04, 0xD0, 0x00, 0x34, 0x00 });
        w.Write((byte)0xE3);
        w.Write((ushort)(1 + 1 + 8 + 1 + 8));
        w.Write((byte)4);
        BVarChar(w, "4096");
        BVarChar(w, "4096");
        const string name = "TdsStandIn";
        w.Write((byte)0xAD);
        w.Write((ushort)(1 + 4 + 1 + name.Length * 2 + 4));
        w.Write((byte)1);
        w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        BVarChar(w, name);
        w.Write(new byte[] { 1, 0, 0, 0 });
        DoneToken(w, Done, 0, 0, 0);
    }

    void Rpc(BinaryWriter w, byte[] message)
    {
        var r = new BinaryReader(new MemoryStream(message));
        r.BaseStream.Position = Headers(message);
        ushort nameLength = r.ReadUInt16();
        string procedure = null;
        if (nameLength == 0xFFFF)
        {
            ushort id = r.ReadUInt16();
            // Only one of the procedures SQL Server knows by number is served; a call to any other
            // gives an error.
            if (id != 10) throw new NotSupportedException("procedure id " + id + " is not supported");
        }
        else
        {
            procedure = Encoding.Unicode.GetString(r.ReadBytes(nameLength * 2));
        }
        r.ReadUInt16();

        var parameters = new List<NpgsqlParameter>();
        while (r.BaseStream.Position < message.Length)
        {
            string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
            r.ReadByte();
            parameters.Add(ReadParameter(r, name));
        }

        if (procedure == null)
        {
            string statement = (string)parameters[0].Value;
            Execute(w, statement, parameters.Skip(2).ToList(), true, true);
        }
        else
        {
            string call = string.Join(", ", parameters.Select(p => p.ParameterName.TrimStart('@') + " => " + p.ParameterName));
            // A procedure call is a SELECT on this side, so like SET NOCOUNT ON it reports no count.
            Execute(w, "SELECT * FROM " + procedure + "(" + call + ")", parameters, true, false);
        }
    }

    static NpgsqlParameter ReadParameter(BinaryReader r, string name)
    {
        byte type = r.ReadByte();
        if (type == 0xE7)
        {
            ushort max = r.ReadUInt16();
            r.ReadBytes(5);
            object value;
            if (max == 0xFFFF)
            {
                ulong total = r.ReadUInt64();
                var data = new MemoryStream();
                for (uint chunk; total != ulong.MaxValue && (chunk = r.ReadUInt32()) != 0;) data.Write(r.ReadBytes((int)chunk));
                value = total == ulong.MaxValue ? DBNull.Value : Encoding.Unicode.GetString(data.ToArray());
            }
            else
            {
                ushort length = r.ReadUInt16();
                value = length == 0xFFFF ? DBNull.Value : Encoding.Unicode.GetString(r.ReadBytes(length));
            }
            return new NpgsqlParameter(name, NpgsqlDbType.Text) { Value = value };
        }
        if (type == 0x26)
        {
            r.ReadByte();
            byte length = r.ReadByte();
            object value = length switch { 0 => DBNull.Value, 1 => r.ReadByte(), 2 => r.ReadInt16(), 4 => r.ReadInt32(), _ => r.ReadInt64() };
            return new NpgsqlParameter(name, length == 8 ? NpgsqlDbType.Bigint : NpgsqlDbType.Integer) { Value = value };
        }
        // Only text and integer parameters are read, while SQL Server takes parameters of every
        // type; a call with any other type fails here.
        throw new NotSupportedException("parameter type 0x" + type.ToString("X2") + " is not supported");
    }

    void Execute(BinaryWriter w, string sql, List<NpgsqlParameter> parameters, bool rpc, bool count)
    {
        byte inner = rpc ? DoneInProc : Done;
        long affected;
        try
        {
            using var cmd = new NpgsqlCommand(sql, db);
            cmd.Parameters.AddRange(parameters.ToArray());
            using (var reader = cmd.ExecuteReader())
            {
                do
                {
                    // A void function's single empty column is not a result set.
                    if (reader.FieldCount > 0 && !(reader.FieldCount == 1 && reader.GetDataTypeName(0) == "void"))
                    {
                        long rows = ResultSet(w, reader);
                        DoneToken(w, inner, More | Count, 0xC1, rows);
                    }
                } while (reader.NextResult());
                reader.Close();
                affected = reader.RecordsAffected;
            }
        }
        catch (NpgsqlException e)
        {
            Error(w, e is PostgresException pe ? pe.MessageText : e.Message);
            if (rpc) w.Write(new byte[] { 0x79, 0xFF, 0xFF, 0xFF, 0xFF });
            DoneToken(w, rpc ? DoneProc : Done, Failed, 0, 0);
            return;
        }

        bool counted = count && affected >= 0;
        if (rpc)
        {
            w.Write((byte)0x79);
            // The return status is always 0 on success and -1 on failure, where SQL Server sends
            // the procedure's own RETURN value.
            w.Write(0);
        }
        DoneToken(w, rpc ? DoneProc : Done, counted ? Count : (ushort)0, 0, counted ? affected : 0);
    }

    static long ResultSet(BinaryWriter w, NpgsqlDataReader reader)
    {
        int columns = reader.FieldCount;
        var types = new Type[columns];
        w.Write((byte)0x81);
        w.Write((ushort)columns);
        for (int i = 0; i < columns; i++)
        {
            types[i] = reader.GetFieldType(i);
            w.Write(0);
            w.Write((ushort)0x0009);
            if (types[i] == typeof(int) || types[i] == typeof(short)) w.Write(new byte[] { 0x26, 4 });
            else if (types[i] == typeof(long)) w.Write(new byte[] { 0x26, 8 });
            else if (types[i] == typeof(bool)) w.Write(new byte[] { 0x68, 1 });
            else if (types[i] == typeof(DateTime)) w.Write(new byte[] { 0x6F, 8 });
            else
            {
                // Every other column type goes out as text cut to 4000 characters, where SQL
                // Server keeps the column's type and sends long values whole.
                types[i] = typeof(string);
                w.Write(new byte[] { 0xE7, 0x40, 0x1F, 0x09, 0x04, 0xD0, 0x00, 0x34 });
            }
            BVarChar(w, reader.GetName(i));
        }

        long rows = 0;
        while (reader.Read())
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < columns; i++)
            {
                bool isNull = reader.IsDBNull(i);
                if (types[i] == typeof(string))
                {
                    if (isNull)
                    {
                        w.Write((ushort)0xFFFF);
                        continue;
                    }
                    string text = Convert.ToString(reader.GetValue(i), System.Globalization.CultureInfo.InvariantCulture);
                    byte[] bytes = Encoding.Unicode.GetBytes(text.Length > 4000 ? text.Substring(0, 4000) : text);
                    w.Write((ushort)bytes.Length);
                    w.Write(bytes);
                }
                else if (isNull) w.Write((byte)0);
                else if (types[i] == typeof(long)) { w.Write((byte)8); w.Write(reader.GetInt64(i)); }
                else if (types[i] == typeof(bool)) { w.Write((byte)1); w.Write(reader.GetBoolean(i)); }
                else if (types[i] == typeof(DateTime))
                {
                    DateTime value = reader.GetDateTime(i);
                    w.Write((byte)8);
                    w.Write((int)(value.Date - new DateTime(1900, 1, 1)).TotalDays);
                    w.Write((uint)Math.Round(value.TimeOfDay.TotalMilliseconds * 0.3));
                }
                else { w.Write((byte)4); w.Write(reader.GetInt32(i)); }
            }
            rows++;
        }
        return rows;
    }

    static void DoneToken(BinaryWriter w, byte token, ushort status, ushort command, long rows)
    {
        w.Write(token);
        w.Write(status);
        w.Write(command);
        w.Write(rows);
    }

    static void Error(BinaryWriter w, string message)
    {
        const string server = "TdsStandIn";
        w.Write((byte)0xAA);
        w.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4));
        // Every error carries number 50000, state 1 and severity 16, where SQL Server gives each
        // error its own number, state and severity.
        w.Write(50000);
        w.Write((byte)1);
        w.Write((byte)16);
        w.Write((ushort)message.Length);
        w.Write(Encoding.Unicode.GetBytes(message));
        BVarChar(w, server);
        w.Write((byte)0);
        w.Write(0);
    }

    static void BVarChar(BinaryWriter w, string text)
    {
        w.Write((byte)text.Length);
        w.Write(Encoding.Unicode.GetBytes(text));
    }
}
