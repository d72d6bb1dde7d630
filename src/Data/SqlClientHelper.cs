using System.Data;
using System.Data.SqlClient;

namespace Ixmebex.EnterpriseLibrary.Common.Data
{
	/// <summary>
	/// 对SqlClient进行封装的数据库访问类
	/// </summary>
	public class SqlClientHelper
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
		/// 构造数据库访问对象
		/// </summary>
		/// <param name="connectionString">访问数据库所需要的连接字符串</param>
		public SqlClientHelper(string connectionString)
		{
			this._ConnectionString=connectionString;
		}

		/// <summary>
		/// 打开与数据库的连接并获取数据库连接对象
		/// </summary>
		/// <returns>数据库连接对象</returns>
		public SqlConnection GetConnection()
		{
			// The connection is returned unopened. Pooling is governed by the connection string.
			return new SqlConnection(this._ConnectionString);
		}

		/// <summary>
		/// 关闭数据库连接并执行Transact-SQL命令。不返回任何结果集。返回结果集中的第一行第一列。
		/// </summary>
		/// <param name="cmdText">要执行的Transact-SQL命令或连接数据源的命令</param>
		/// <returns>结果集中的第一行第一列</returns>
		public object ExecuteScalar(string cmdText)
		{		
			SqlConnection cn=GetConnection();
			// A separate pooled connection is used per call, so session settings do not survive
			// between calls.
			cn.Open();
			try
			{
				SqlCommand cmd=new SqlCommand(cmdText,cn);
				return cmd.ExecuteScalar();
			}
			finally
			{
				// Close runs also when ExecuteScalar throws.
				cn.Close();
			}
		}
		
        /// <summary>
		/// 关闭数据库连接并执行Transact-SQL命令。返回受影响行的数目
		/// </summary>
		/// <param name="cmdText">要执行的Transact-SQL命令或连接数据源的命令</param>
		/// <returns>受影响的行数</returns>
		public int ExecuteNonQuery(string cmdText)
		{
			SqlConnection cn=GetConnection();
			cn.Open();
			try
			{
				SqlCommand cmd=new SqlCommand(cmdText,cn);
				// SET NOCOUNT ON in the batch makes this return -1.
				return cmd.ExecuteNonQuery();
			}
			finally
			{
				cn.Close();
			}
		}

		/// <summary>
		/// 打开数据库连接并执行Transact-SQL命令。将 CommandBehavior 值指定为 CloseConnection。返回一个 SqlDataReader 对象
		/// </summary>
		/// <param name="cmdText">要执行的Transact-SQL命令或连接数据源的命令</param>
		/// <returns>SqlDataReader 对象</returns>
		public SqlDataReader ExecuteReader(string cmdText)
		{
			SqlConnection cn=GetConnection();
			cn.Open();
			try
			{
				SqlCommand cmd=new SqlCommand(cmdText,cn);
				// The reader owns the connection via CloseConnection. Leaving the reader unclosed
				// holds a pooled connection.
				return cmd.ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch
			{
				cn.Close();
				throw;
			}
		}
		
		/// <summary>
		/// 打开数据库连接并执行Transact-SQL命令。返回填充后的DataSet
		/// </summary>
		/// <param name="cmdText">要执行的Transact-SQL命令或连接数据源的命令</param>
		/// <returns>填充后的DataSet</returns>
		public DataSet ExecuteDataSet(string cmdText)
		{
			SqlConnection cn=GetConnection();
			// Because the connection is pre-opened, Fill leaves it open and Close is required
			// afterwards.
			cn.Open();
			try
			{
				SqlDataAdapter adapter=new SqlDataAdapter(cmdText,cn);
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
