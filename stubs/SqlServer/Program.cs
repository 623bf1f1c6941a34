// SQL Server stand-in for the tests and the example (no SQL Server can be had on these machines):
// `dotnet SqlServer.dll FOLDER` speaks enough TDS 7.4 on 127.0.0.1:1433 for System.Data.SqlClient
// and hands each SQL batch on to SQLite, in FOLDER/<Initial Catalog>.db.
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

var listener = new TcpListener(IPAddress.Loopback, 1433);
listener.Start();
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() => Serve(client, args[0])).Start();
}

static void Serve(TcpClient client, string folder)
{
    using var stream = client.GetStream();
    SqliteConnection? db = null;
    try
    {
        while (true)
        {
            var (type, msg) = Read(stream);
            var w = new BinaryWriter(new MemoryStream());
            if (type == 0x12) // PRELOGIN: VERSION, ENCRYPTION = not supported
                w.Write([0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 2]);
            else if (type == 0x10) // LOGIN7
            {
                // Only the database name is read from LOGIN7, and the user name and password are
                // ignored, so any login succeeds; SQL Server checks them.
                var name = Encoding.Unicode.GetString(msg, BitConverter.ToUInt16(msg, 68), 2 * BitConverter.ToUInt16(msg, 70));
                db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Path.Combine(folder, name + ".db") }.ToString());
                db.Open();
                Token(w, 0xAD, [1, 0x74, 0, 0, 4, .. Text("SqlServer stand-in"), 1, 0, 0, 0]);
                Token(w, 0xE3, [1, .. Text(name), .. Text("")]);
                Done(w, 0, 0, 0);
            }
            else if (type == 0x01 && db != null) // SQL batch
                Batch(w, db, Encoding.Unicode.GetString(msg.AsSpan(BitConverter.ToInt32(msg, 0))));
            else
                Done(w, 0, 0, 0);
            Send(stream, ((MemoryStream)w.BaseStream).ToArray());
        }
    }
    catch (IOException) { }
    finally { db?.Dispose(); }
}

// Statements run as SQLite SQL, not as SQL Server's T-SQL.
static void Batch(BinaryWriter w, SqliteConnection db, string sql)
{
    try
    {
        using var cmd = db.CreateCommand();
        cmd.CommandText = sql;
        using var r = cmd.ExecuteReader();
        do
        {
            if (r.FieldCount == 0) continue;
            var rows = new List<object[]>();
            while (r.Read()) { var row = new object[r.FieldCount]; r.GetValues(row); rows.Add(row); }
            var types = new byte[r.FieldCount];
            w.Write((byte)0x81); w.Write((short)r.FieldCount); // COLMETADATA
            for (int i = 0; i < types.Length; i++)
            {
                var values = rows.Select(row => row[i]).Where(v => v is not DBNull).ToList();
                // Column types come from the returned values, not from the declared column types
                // that SQL Server would send. Columns that hold only integers go out as 8-byte
                // integers and columns that hold only reals go out as 8-byte floats. All other
                // columns, empty ones included, go out as nvarchar.
                types[i] = (byte)(values.Count == 0 ? 0xE7 : values.All(v => v is long) ? 0x26 : values.All(v => v is double) ? 0x6D : 0xE7);
                w.Write(0); w.Write((short)1); w.Write(types[i]);
                if (types[i] == 0xE7) w.Write([0x40, 0x1F, 0x09, 0x04, 0xD0, 0x00, 0x34]); else w.Write((byte)8);
                w.Write(Text(r.GetName(i)));
            }
            foreach (var row in rows)
            {
                w.Write((byte)0xD1); // ROW
                for (int i = 0; i < row.Length; i++)
                    if (row[i] is DBNull) { if (types[i] == 0xE7) w.Write((ushort)0xFFFF); else w.Write((byte)0); }
                    else if (types[i] == 0x26) { w.Write((byte)8); w.Write((long)row[i]); }
                    else if (types[i] == 0x6D) { w.Write((byte)8); w.Write((double)row[i]); }
                    else { var b = Encoding.Unicode.GetBytes(row[i].ToString()!); w.Write((ushort)b.Length); w.Write(b); }
            }
            Done(w, 0x11, 0xC1, rows.Count);
        } while (r.NextResult());
        Done(w, (short)(r.RecordsAffected < 0 ? 0 : 0x10), 0, r.RecordsAffected);
    }
    catch (SqliteException e)
    {
        Token(w, 0xAA, [.. BitConverter.GetBytes(e.SqliteErrorCode), 1, 16, .. BitConverter.GetBytes((short)e.Message.Length),
            .. Encoding.Unicode.GetBytes(e.Message), .. Text("SqlServer stand-in"), .. Text(""), 1, 0, 0, 0]);
        Done(w, 2, 0, 0);
    }
}

static byte[] Text(string s) => [(byte)s.Length, .. Encoding.Unicode.GetBytes(s)];

static void Token(BinaryWriter w, byte token, byte[] data)
{
    w.Write(token); w.Write((short)data.Length); w.Write(data);
}

static void Done(BinaryWriter w, short status, short curCmd, long count)
{
    w.Write((byte)0xFD); w.Write(status); w.Write(curCmd); w.Write(count);
}

static (byte, byte[]) Read(Stream s)
{
    var msg = new MemoryStream();
    var header = new byte[8];
    do
    {
        s.ReadExactly(header);
        var payload = new byte[(header[2] << 8 | header[3]) - 8];
        s.ReadExactly(payload);
        msg.Write(payload);
    } while ((header[1] & 1) == 0);
    return (header[0], msg.ToArray());
}

static void Send(Stream s, byte[] reply)
{
    for (int i = 0; ; i += 4088)
    {
        int n = Math.Min(4088, reply.Length - i);
        s.Write([4, (byte)(i + n == reply.Length ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, 1, 0]);
        s.Write(reply, i, n);
        if (i + n == reply.Length) return;
    }
}
