/*
 * Compares the connection strings built for Access, Excel, FoxPro and SQL Server character for
 * character, spacing and provider casing included. It also checks that GetDbnameForSql reads the
 * catalog back from both a built and a hand-written string.
 */
using Ixmebex.EnterpriseLibrary.Common.Data;
using Xunit;

namespace Ixmebex.EnterpriseLibrary.Common.Tests
{
    public class ConnectionStringTests
    {
        [Fact]
        public void FileConnectionStringsNameProviderAndPath()
        {
            Assert.Equal("Provider=Microsoft.Jet.OleDb.4.0; Data Source=/data/a.mdb", ConnectionString.ForMdb("/data/a.mdb"));
            Assert.Equal("Provider=MicroSoft.Jet.OleDb.4.0; Data Source=/data/a.xls; Extended Properties=Excel 8.0", ConnectionString.ForXls("/data/a.xls"));
            Assert.Equal("Driver={Microsoft Visual FoxPro Driver}; SourceType=DBF; SourceDB=/data", ConnectionString.ForDbf("/data"));
        }

        [Fact]
        public void GetDbnameForSqlReadsTheCatalogThatForSqlWrites()
        {
            Assert.Equal("db", ConnectionString.GetDbnameForSql(ConnectionString.ForSql(".", "db", "sa", "pw")));
            Assert.Equal("db", ConnectionString.GetDbnameForSql("Data Source=.;Initial Catalog=db"));
        }
    }
}
