using System;
using System.Data;
using System.Data.OleDb;

namespace Ixmebex.EnterpriseLibrary.Common.Data
{
	/// <summary>
	/// 对OleDb进行封装的数据库访问类
	/// </summary>
	public class OleDbHelper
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
		public OleDbHelper(string connectionString)
		{
			this._ConnectionString=connectionString;
		}

		/// <summary>
		/// 打开与数据库的连接并获取数据库连接对象
		/// </summary>
		/// <returns>数据库连接对象</returns>
		public OleDbConnection GetConnection()
		{
			// The connection is returned unopened. Callers using the Execute methods never see it.
			return new OleDbConnection(this._ConnectionString);
		}

		/// <summary>
		/// 关闭数据库连接并执行Transact-SQL命令。不返回任何结果集。返回结果集中的第一行第一列。
		/// </summary>
		/// <param name="cmdText">要执行的Transact-SQL命令或连接数据源的命令</param>
		/// <returns>结果集中的第一行第一列</returns>
		public object ExecuteScalar(string cmdText)
		{		
			OleDbConnection cn=GetConnection();
			// A new connection per call means no state or transaction carries between calls.
			cn.Open();
			try
			{
				OleDbCommand cmd=new OleDbCommand(cmdText,cn);
				return cmd.ExecuteScalar();
			}
			finally
			{
				// The connection is closed also when the command throws.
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
			OleDbConnection cn=GetConnection();
			cn.Open();
			try
			{
				OleDbCommand cmd=new OleDbCommand(cmdText,cn);
				// The count can be -1 for commands the provider does not count.
				return cmd.ExecuteNonQuery();
			}
			finally
			{
				cn.Close();
			}
		}

		/// <summary>
		/// 打开数据库连接并执行Transact-SQL命令。将 CommandBehavior 值指定为 CloseConnection。返回一个 OleDbDataReader 对象
		/// </summary>
		/// <param name="cmdText">要执行的Transact-SQL命令或连接数据源的命令</param>
		/// <returns>OleDbDataReader 对象</returns>
		public OleDbDataReader ExecuteReader(string cmdText)
		{
			OleDbConnection cn=GetConnection();
			cn.Open();
			try
			{
				OleDbCommand cmd=new OleDbCommand(cmdText,cn);
				// CloseConnection ties the connection to the reader. The caller must close or dispose
				// the reader to release it.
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
			OleDbConnection cn=GetConnection();
			// The adapter leaves an already-open connection open, so this method's Close is what
			// releases it.
			cn.Open();
			try
			{
				OleDbDataAdapter adapter=new OleDbDataAdapter(cmdText,cn);
				DataSet result=new DataSet();
				adapter.Fill(result);
				return result;
			}
			finally
			{
				cn.Close();
			}
		}

		/// <summary>
		/// 得到excel文件的第一工作表名字
		/// </summary>
		/// <param name="excelConnection">要查找名字的excel文件连接</param>
		/// <returns>工作表的名字</returns>
		public string GetExcelFirstSheetName(OleDbConnection excelConnection)
		{
			// Open fails if the caller passes an already-open connection. The connection is closed
			// again before returning.
			excelConnection.Open();
			// In the Tables schema, column 2 is TABLE_NAME. Sheets come back with a "$" suffix,
			// for example "Sheet1$".
			DataTable schemaTable=excelConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables,null);
			// Row 0 is the first name in the order the provider lists it. An empty workbook throws
			// here.
			string firstSheetName=schemaTable.Rows[0][2].ToString().Trim();
			excelConnection.Close();
			return firstSheetName;
		}
	}
}
