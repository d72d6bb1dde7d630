/*
 * Runs SqlClientHelper over SqlClient against a server at 127.0.0.1. Each test instance connects
 * to a freshly named database built with ConnectionString.ForSql and creates a goods table there.
 * The tests check row counts, scalar values and their CLR types, and that a SqlException
 * propagates from a bad query. They also check that the reader owns and closes its connection, and
 * that ExecuteDataSet fills columns and rows. One test shrinks the connection pool to a single
 * connection, so any call that kept its connection after an error would make the final query fail.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using Ixmebex.EnterpriseLibrary.Common.Data;
using Xunit;

namespace Ixmebex.EnterpriseLibrary.Common.Tests
{
    /// <summary>
    /// Runs SqlClientHelper against the SQL Server stand-in (stubs/SqlServer) that test.sh starts
    /// on 127.0.0.1:1433; each test has a database of its own.
    /// </summary>
    public class SqlClientHelperTests
    {
        readonly SqlClientHelper _Helper;

        public SqlClientHelperTests()
        {
            // The database name is "db" followed by 32 hex digits, so repeated or parallel runs
            // never see each other's rows.
            _Helper = new SqlClientHelper(ConnectionString.ForSql("127.0.0.1", "db" + Guid.NewGuid().ToString("N"), "sa", "secret"));
            _Helper.ExecuteNonQuery("CREATE TABLE goods (id INTEGER, name TEXT, price REAL)");
        }

        [Fact]
        public void ExecuteNonQueryAndScalar()
        {
            Assert.Equal(2, _Helper.ExecuteNonQuery("INSERT INTO goods VALUES (1, '苹果', 2.5), (2, 'pear', NULL)"));
            Assert.Equal(1, _Helper.ExecuteNonQuery("UPDATE goods SET price = 4 WHERE id = 2"));
            Assert.Equal("苹果", _Helper.ExecuteScalar("SELECT name FROM goods WHERE id = 1"));
            // The sum comes back boxed as a long, so the expected value has to be 3L; a boxed int
            // 3 would not compare equal as object.
            Assert.Equal(3L, _Helper.ExecuteScalar("SELECT SUM(id) FROM goods"));
            // Row 2's NULL price was set to 4 just above, so the sum is 2.5 + 4 = 6.5, returned as
            // a double.
            Assert.Equal(6.5, _Helper.ExecuteScalar("SELECT SUM(price) FROM goods"));
            // The error comes from the server and reaches the caller unchanged as a SqlException.
            Assert.Throws<SqlException>(() => _Helper.ExecuteScalar("SELECT * FROM missing"));
        }

        [Fact]
        public void FailingCommandsCloseTheirConnection()
        {
            // With a pool of one, a connection left open by a failing call makes the next call
            // time out waiting for the pool instead of reaching the server.
            SqlClientHelper helper = new SqlClientHelper(_Helper.ConnectionString + "; Max Pool Size=1; Connect Timeout=2");
            Assert.Throws<SqlException>(() => helper.ExecuteScalar("SELECT * FROM missing"));
            Assert.Throws<SqlException>(() => helper.ExecuteNonQuery("DELETE FROM missing"));
            Assert.Throws<SqlException>(() => helper.ExecuteReader("SELECT * FROM missing"));
            Assert.Throws<SqlException>(() => helper.ExecuteDataSet("SELECT * FROM missing"));
            // This query can succeed only if each of the four failing calls gave its connection
            // back to the pool; the table is still empty, so the count is 0 as a long.
            Assert.Equal(0L, helper.ExecuteScalar("SELECT COUNT(*) FROM goods"));
        }

        [Fact]
        public void ExecuteReaderClosesItsConnectionWithTheReader()
        {
            _Helper.ExecuteNonQuery("INSERT INTO goods VALUES (1, '苹果', 2.5), (2, NULL, 3)");
            SqlDataReader reader = _Helper.ExecuteReader("SELECT id, name, price FROM goods ORDER BY id");
            // The reader's connection is private; it is the one ExecuteReader opened.
            SqlConnection connection = (SqlConnection)typeof(SqlDataReader).GetField("_connection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(reader);
            Assert.Equal(ConnectionState.Open, connection.State);
            Assert.True(reader.Read());
            // The values arrive as long, string and double, matching the INTEGER, TEXT and REAL
            // columns.
            Assert.Equal(new object[] { 1L, "苹果", 2.5 }, new[] { reader[0], reader[1], reader[2] });
            Assert.True(reader.Read());
            // A NULL name reads back as DBNull.Value rather than null, and the integer price 3
            // stored in a REAL column reads back as 3.0.
            Assert.Equal(new object[] { 2L, DBNull.Value, 3.0 }, new[] { reader[0], reader[1], reader[2] });
            Assert.False(reader.Read());
            reader.Close();
            // Closing the reader closed the connection too, so the caller never has to dispose the
            // connection itself.
            Assert.Equal(ConnectionState.Closed, connection.State);
        }

        [Fact]
        public void ExecuteDataSetFillsRowsAndColumns()
        {
            _Helper.ExecuteNonQuery("INSERT INTO goods VALUES (1, '苹果', 2.5), (2, '梨', 3)");
            DataTable table = _Helper.ExecuteDataSet("SELECT id, name FROM goods ORDER BY id").Tables[0];
            Assert.Equal(new[] { "id", "name" }, new[] { table.Columns[0].ColumnName, table.Columns[1].ColumnName });
            Assert.Equal(2, table.Rows.Count);
            // Rows keep the ORDER BY order, so index 1 holds id 2.
            Assert.Equal("梨", table.Rows[1]["name"]);
        }
    }
}
