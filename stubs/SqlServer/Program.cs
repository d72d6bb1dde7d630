// Stand-in for SQL Server, for the tests of SqlClientHelper: a plain TDS server on 127.0.0.1
// that answers PRELOGIN (no encryption) and LOGIN7 (no password check), and runs each SQL batch
// on SQLite through Mono.Data.Sqlite, in one database file per database name. Nothing more: no
// TLS, RPC, transactions, MARS or attention.
// Usage: mono SqlServer.exe FOLDER [PORT]   (the port defaults to 1433)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;

namespace Ixmebex.EnterpriseLibrary.Common.Stubs
{
    /// <summary>
    /// SQL Server的替代品：在SQLite上执行TDS批处理
    /// </summary>
    static class SqlServer
    {
        const byte SqlBatch = 0x01, TabularResult = 0x04, Login7 = 0x10, PreLogin = 0x12;
        const byte IntN = 0x26, FloatN = 0x6D, NVarChar = 0xE7;
        const ushort DoneFinal = 0x00, DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, SelectCommand = 0xC1;
        // SQL_Latin1_General_CP1_CI_AS
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        static string _Folder;

        static void Main(string[] args)
        {
            _Folder = args[0];
            Directory.CreateDirectory(_Folder);
            int port = args.Length > 1 ? int.Parse(args[1]) : 1433;
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + port + ", databases in " + _Folder);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                string database = "master";
                byte type;
                byte[] message;
                while ((message = Receive(stream, out type)) != null)
                {
                    if (type == PreLogin)
                    {
                        Send(stream, PreLoginResponse());
                    }
                    else if (type == Login7)
                    {
                        int offset = BitConverter.ToUInt16(message, 68), length = BitConverter.ToUInt16(message, 70);
                        if (length > 0)
                        {
                            database = Encoding.Unicode.GetString(message, offset, length * 2);
                        }
                        // Only LOGINACK and DONE go back after login, without the ENVCHANGE tokens
                        // (database, language, packet size) that SQL Server sends at this point.
                        Send(stream, LoginResponse(BitConverter.ToUInt32(message, 4)));
                    }
                    else if (type == SqlBatch)
                    {
                        Send(stream, RunBatch(database, message));
                    }
                    else
                    {
                        MemoryStream result = new MemoryStream();
                        BinaryWriter writer = new BinaryWriter(result);
                        WriteError(writer, "The SQL Server stand-in serves SQL batches only.");
                        WriteDone(writer, DoneError, 0, 0);
                        Send(stream, result.ToArray());
                    }
                }
            }
        }

        /// <summary>Reads one message, joining its packets; null when the client has gone.</summary>
        static byte[] Receive(Stream stream, out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!ReadFully(stream, header))
                {
                    return null;
                }
                byte[] data = new byte[((header[2] << 8) | header[3]) - header.Length];
                if (!ReadFully(stream, data))
                {
                    return null;
                }
                message.Write(data, 0, data.Length);
            }
            while ((header[1] & 0x01) == 0);
            type = header[0];
            return message.ToArray();
        }

        static bool ReadFully(Stream stream, byte[] buffer)
        {
            try
            {
                for (int read = 0, count; read < buffer.Length; read += count)
                {
                    if ((count = stream.Read(buffer, read, buffer.Length - read)) <= 0)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>Sends a tabular result in packets of at most 4096 bytes, the last marked end of message.</summary>
        static void Send(Stream stream, byte[] message)
        {
            // Packets are always cut at 4096 bytes, whatever packet size the client asked for in
            // LOGIN7, whereas SQL Server uses the size it agrees on with the client.
            const int size = 4096 - 8;
            byte packet = 1;
            int offset = 0;
            do
            {
                int length = Math.Min(size, message.Length - offset);
                byte last = (byte)(offset + length >= message.Length ? 0x01 : 0x00);
                stream.Write(new byte[] { TabularResult, last, (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packet++, 0 }, 0, 8);
                stream.Write(message, offset, length);
                offset += length;
            }
            while (offset < message.Length);
        }

        static byte[] PreLoginResponse()
        {
            // Options: VERSION (6 bytes), ENCRYPTION = not supported, INSTOPT = 0, MARS = off.
            return new byte[]
            {
                0x00, 0, 21, 0, 6,
                0x01, 0, 27, 0, 1,
                0x02, 0, 28, 0, 1,
                0x04, 0, 29, 0, 1,
                0xFF,
                11, 0, 0, 0, 0, 0,
                0x02,
                0x00,
                0x00
            };
        }

        static byte[] LoginResponse(uint version)
        {
            MemoryStream result = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(result);
            MemoryStream ack = new MemoryStream();
            BinaryWriter body = new BinaryWriter(ack);
            body.Write((byte)1);
            // The client's TDS version comes little-endian in LOGIN7 and goes back big-endian.
            body.Write(new[] { (byte)(version >> 24), (byte)(version >> 16), (byte)(version >> 8), (byte)version });
            WriteBVarChar(body, "SQL Server stand-in");
            body.Write(new byte[] { 11, 0, 0, 0 });
            writer.Write((byte)0xAD);
            writer.Write((ushort)ack.Length);
            writer.Write(ack.ToArray());
            WriteDone(writer, DoneFinal, 0, 0);
            return result.ToArray();
        }

        static byte[] RunBatch(string database, byte[] message)
        {
            // The batch starts with ALL_HEADERS, whose first DWORD is its own total length.
            int headers = BitConverter.ToInt32(message, 0);
            string sql = Encoding.Unicode.GetString(message, headers, message.Length - headers);
            MemoryStream result = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(result);
            try
            {
                // Any database name works here, because SQLite creates a missing file when it
                // opens it; SQL Server refuses a login to a database that does not exist.
                using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(_Folder, database + ".db")))
                {
                    connection.Open();
                    using (SqliteCommand command = new SqliteCommand(sql, connection))
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount > 0)
                            {
                                WriteResultSet(writer, reader);
                            }
                        }
                        while (reader.NextResult());
                        int changed = reader.RecordsAffected;
                        // Statements that return no rows get no DONE of their own; one final DONE
                        // carries the count for the whole batch, whereas SQL Server sends a DONE
                        // for each statement.
                        WriteDone(writer, changed < 0 ? DoneFinal : DoneCount, 0, Math.Max(changed, 0));
                    }
                }
            }
            catch (SqliteException e)
            {
                WriteError(writer, e.Message);
                WriteDone(writer, DoneError, 0, 0);
            }
            return result.ToArray();
        }

        static void WriteResultSet(BinaryWriter writer, SqliteDataReader reader)
        {
            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                object[] row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            byte[] types = new byte[reader.FieldCount];
            writer.Write((byte)0x81);
            writer.Write((ushort)types.Length);
            for (int i = 0; i < types.Length; i++)
            {
                // Column types are guessed from the returned values and every column is flagged
                // nullable, whereas SQL Server reports each column's declared type.
                types[i] = ColumnType(rows, i);
                writer.Write(0u);
                // Flags: nullable.
                writer.Write((ushort)0x0001);
                writer.Write(types[i]);
                if (types[i] == NVarChar)
                {
                    writer.Write((ushort)8000);
                    writer.Write(Collation);
                }
                else
                {
                    writer.Write((byte)8);
                }
                WriteBVarChar(writer, reader.GetName(i));
            }
            foreach (object[] row in rows)
            {
                writer.Write((byte)0xD1);
                for (int i = 0; i < row.Length; i++)
                {
                    WriteValue(writer, types[i], row[i]);
                }
            }
            WriteDone(writer, DoneMore | DoneCount, SelectCommand, rows.Count);
        }

        /// <summary>bigint where every value is an integer, float where every value is a number, else nvarchar.</summary>
        static byte ColumnType(List<object[]> rows, int column)
        {
            byte type = 0;
            foreach (object[] row in rows)
            {
                object value = row[column];
                if (value is DBNull)
                {
                    continue;
                }
                bool integer = value is long || value is int || value is short || value is byte;
                bool real = value is double || value is float || value is decimal;
                if (!integer && !real)
                {
                    return NVarChar;
                }
                type = real || type == FloatN ? FloatN : IntN;
            }
            return type == 0 ? NVarChar : type;
        }

        static void WriteValue(BinaryWriter writer, byte type, object value)
        {
            if (type == NVarChar)
            {
                byte[] text = value is DBNull ? null : Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                writer.Write(text == null ? (ushort)0xFFFF : (ushort)Math.Min(text.Length, 8000));
                if (text != null)
                {
                    writer.Write(text, 0, Math.Min(text.Length, 8000));
                }
            }
            else if (value is DBNull)
            {
                writer.Write((byte)0);
            }
            else
            {
                writer.Write((byte)8);
                if (type == IntN)
                {
                    writer.Write(Convert.ToInt64(value));
                }
                else
                {
                    writer.Write(Convert.ToDouble(value));
                }
            }
        }

        static void WriteError(BinaryWriter writer, string text)
        {
            MemoryStream error = new MemoryStream();
            BinaryWriter body = new BinaryWriter(error);
            body.Write(50000);
            body.Write((byte)1);
            body.Write((byte)16);
            body.Write((ushort)text.Length);
            body.Write(Encoding.Unicode.GetBytes(text));
            WriteBVarChar(body, "SQL Server stand-in");
            WriteBVarChar(body, "");
            body.Write(1);
            writer.Write((byte)0xAA);
            writer.Write((ushort)error.Length);
            writer.Write(error.ToArray());
        }

        static void WriteDone(BinaryWriter writer, ushort status, ushort command, long count)
        {
            writer.Write((byte)0xFD);
            writer.Write(status);
            writer.Write(command);
            writer.Write(count);
        }

        static void WriteBVarChar(BinaryWriter writer, string text)
        {
            writer.Write((byte)text.Length);
            writer.Write(Encoding.Unicode.GetBytes(text));
        }
    }
}
