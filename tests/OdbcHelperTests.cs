/*
 * Runs OdbcHelper against a SQLite database file through ODBC. Each test instance gets its own
 * temporary folder and creates an empty person table through the helper, and Dispose deletes the
 * folder afterwards. The tests check the row counts from ExecuteNonQuery and the values from
 * ExecuteScalar. They also check that ExecuteReader's connection stays open until the reader is
 * closed, and that ExecuteDataSet returns a table with the query's columns and rows.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Reflection;
using Ixmebex.EnterpriseLibrary.Common.Data;
using Xunit;

namespace Ixmebex.EnterpriseLibrary.Common.Tests
{
    /// <summary>
    /// Runs OdbcHelper through unixODBC and Debian's SQLite3 ODBC driver (libsqliteodbc).
    /// </summary>
    public class OdbcHelperTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" form (32 hex digits, no dashes) gives every test instance a folder of its
        /// own, so tests never share a database file.
        /// </summary>
        readonly string _Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        readonly OdbcHelper _Helper;

        public OdbcHelperTests()
        {
            Directory.CreateDirectory(_Folder);
            // The folder is brand new, so every test starts from an empty person table created on
            // the next line.
            _Helper = new OdbcHelper("Driver=SQLite3;Database=" + Path.Combine(_Folder, "test.db"));
            _Helper.ExecuteNonQuery("CREATE TABLE person (id INTEGER, name TEXT)");
        }

        public void Dispose()
        {
            // xUnit calls Dispose after each test, and the recursive delete removes the database
            // file along with the folder.
            Directory.Delete(_Folder, true);
        }

        [Fact]
        public void ExecuteNonQueryAndScalar()
        {
            Assert.Equal(2, _Helper.ExecuteNonQuery("INSERT INTO person VALUES (1, '张三'), (2, 'Li')"));
            // Only row 2 matches, so one row is reported changed even though the table holds two.
            Assert.Equal(1, _Helper.ExecuteNonQuery("UPDATE person SET name = '李四' WHERE id = 2"));
            Assert.Equal("李四", _Helper.ExecuteScalar("SELECT name FROM person WHERE id = 2"));
            // The boxed type of SUM depends on the driver, so Convert.ToInt64 normalises it before
            // the comparison with 3 (1 + 2).
            Assert.Equal(3L, Convert.ToInt64(_Helper.ExecuteScalar("SELECT SUM(id) FROM person")));
        }

        [Fact]
        public void ExecuteReaderClosesItsConnectionWithTheReader()
        {
            _Helper.ExecuteNonQuery("INSERT INTO person VALUES (1, '张三'), (2, '李四')");
            OdbcDataReader reader = _Helper.ExecuteReader("SELECT id, name FROM person ORDER BY id");
            // The reader's command is private; its connection is the one ExecuteReader opened.
            OdbcConnection connection = ((OdbcCommand)typeof(OdbcDataReader).GetField("_command", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(reader)).Connection;
            Assert.Equal(ConnectionState.Open, connection.State);
            Assert.True(reader.Read());
            Assert.Equal("张三", reader.GetString(1));
            Assert.True(reader.Read());
            Assert.Equal("李四", reader.GetString(1));
            Assert.False(reader.Read());
            reader.Close();
            // The reader closed the connection when it was closed itself, which shows
            // ExecuteReader hands ownership of the connection to the reader.
            Assert.Equal(ConnectionState.Closed, connection.State);
        }

        [Fact]
        public void ExecuteDataSetFillsRowsAndColumns()
        {
            _Helper.ExecuteNonQuery("INSERT INTO person VALUES (1, '张三'), (2, '李四')");
            DataTable table = _Helper.ExecuteDataSet("SELECT id, name FROM person ORDER BY id").Tables[0];
            // Column names come from the SELECT list in order, not from the table definition.
            Assert.Equal(new[] { "id", "name" }, new[] { table.Columns[0].ColumnName, table.Columns[1].ColumnName });
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("李四", table.Rows[1]["name"]);
        }
    }
}
