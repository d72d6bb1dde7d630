using System.Data;
using System.Data.Odbc;

namespace Ixmebex.EnterpriseLibrary.Common.Data
{
	/// <summary>
	/// 对Odbc进行封装的数据库访问类
	/// </summary>
	public class OdbcHelper
	{
        private string _ConnectionString;

        /// <summary>
        /// 访问数据库所需要的连接字符串
        /// </summary>
        public string ConnectionString
        {
            get { return _ConnectionString; }
            set { _ConnectionString = value; }
        }
		
		/// <summary>
		/// 构造数据库访问对象。
		/// </summary>
		/// <param name="connectionString">访问数据库所需要的连接字符串</param>
		public OdbcHelper(string connectionString)
		{
			this._ConnectionString=connectionString;
		}

		/// <summary>
		/// 打开与数据库的连接并获取数据库连接对象。
		/// </summary>
		/// <returns>数据库连接对象</returns>
		public OdbcConnection GetConnection()
		{
			// The connection is returned unopened. The caller owns opening and disposing it.
			return new OdbcConnection(this._ConnectionString);
		}

		/// <summary>
		/// 关闭数据库连接并执行Transact-SQL命令。不返回任何结果集。返回结果集中的第一行第一列。
		/// </summary>
		/// <param name="cmdText">要执行的Transact-SQL命令或连接数据源的命令</param>
		/// <returns>结果集中的第一行第一列</returns>
		public object ExecuteScalar(string cmdText)
		{		
			OdbcConnection cn=GetConnection();
			// Each call opens its own connection, so separate calls never share a transaction.
			cn.Open();
			try
			{
				OdbcCommand cmd=new OdbcCommand(cmdText,cn);
				return cmd.ExecuteScalar();
			}
			finally
			{
				// Close runs also when the command throws.
				cn.Close();
			}
		}

		/// <summary>
		/// 关闭数据库连接并执行Transact-SQL命令。返回受影响行的数目。
		/// </summary>
		/// <param name="cmdText">要执行的Transact-SQL命令或连接数据源的命令</param>
		/// <returns>受影响的行数</returns>
		public int ExecuteNonQuery(string cmdText)
		{
			OdbcConnection cn=GetConnection();
			cn.Open();
			try
			{
				OdbcCommand cmd=new OdbcCommand(cmdText,cn);
				// The result is the driver's affected-row count. For statements that report none this
				// can be -1.
				return cmd.ExecuteNonQuery();
			}
			finally
			{
				cn.Close();
			}
		}

		/// <summary>
		/// 打开数据库连接并执行Transact-SQL命令。将 CommandBehavior 值指定为 CloseConnection。返回一个 OdbcDataReader 对象。
		/// </summary>
		/// <param name="cmdText">要执行的Transact-SQL命令或连接数据源的命令</param>
		/// <returns>OdbcDataReader 对象</returns>
		public OdbcDataReader ExecuteReader(string cmdText)
		{
			OdbcConnection cn=GetConnection();
			cn.Open();
			try
			{
				OdbcCommand cmd=new OdbcCommand(cmdText,cn);
				// The connection stays open for the reader's lifetime. Closing the reader closes it,
				// so the caller must close the reader.
				return cmd.ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch
			{
				cn.Close();
				throw;
			}
		}

		/// <summary>
		/// 打开数据库连接并执行Transact-SQL命令。返回填充后的DataSet。
		/// </summary>
		/// <param name="cmdText">要执行的Transact-SQL命令或连接数据源的命令</param>
		/// <returns>填充后的DataSet</returns>
		public DataSet ExecuteDataSet(string cmdText)
		{
			OdbcConnection cn=GetConnection();
			// Fill would open and close the connection itself. Opening it first means it stays
			// open until the Close below, which runs also if Fill throws.
			cn.Open();
			try
			{
				OdbcDataAdapter adapter=new OdbcDataAdapter(cmdText,cn);
				DataSet result=new DataSet();
				adapter.Fill(result);
				return result;
			}
			finally
			{
				cn.Close();
			}
		}
	}
}
