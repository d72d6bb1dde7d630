using System;

namespace Ixmebex.EnterpriseLibrary.Common.Data
{
    /// <summary>
    /// 连接字符串帮助类
    /// </summary>
    public static class ConnectionString
    {
        /// <summary>
        /// 用于SqlClient的连接字符串
        /// </summary>
        /// <param name="server">服务器，本机以"."表示</param>
        /// <param name="databaseName">数据库名</param>
        /// <param name="userId">用户账户</param>
        /// <param name="userPwd">用户密码</param>
        public static string ForSql(string server,string databaseName,string userId,string userPwd)
        {
            // Values are joined as given, with no quoting. A value that contains ';' would split
            // into extra keywords.
            return "Server=" + server + "; Initial Catalog=" + databaseName + "; User Id=" + userId + "; Password=" + userPwd;
        }

        /// <summary>
        /// 用于OleDb的连接字符串(Access数据库)
        /// </summary>
        /// <param name="path">MDB文件路径</param>
        public static string ForMdb(string path)
        {
            // The Jet 4.0 provider opens .mdb files. No password or mode keywords are added.
            return "Provider=Microsoft.Jet.OleDb.4.0; Data Source=" + path;
        }

        /// <summary>
        /// 用于OleDb的连接字符串(Excel文件)
        /// </summary>
        /// <param name="path">XLS文件路径</param>
        public static string ForXls(string path)
        {
            // "Excel 8.0" selects the .xls format for the Jet provider. The first row's treatment
            // is left to provider defaults.
            return "Provider=MicroSoft.Jet.OleDb.4.0; Data Source=" + path + "; Extended Properties=Excel 8.0";
        }

        /// <summary>
        /// 用于Odbc的连接字符串(Dbf数据库文件)
        /// </summary>
        /// <param name="path">DBF文件所在路径</param>
        public static string ForDbf(string path)
        {
            // SourceDB is a folder. Each .dbf file inside it is addressed as a table.
            return "Driver={Microsoft Visual FoxPro Driver}; SourceType=DBF; SourceDB=" + path;
        }

        /// <summary>
        /// 从用于SqlClient的连接字符串中获取数数据据名
        /// </summary>
        /// <param name="connectionString">用于SqlClient的连接字符串</param>
        public static string GetDbnameForSql(string connectionString)
        {
            // This expects an "Initial Catalog=" style key. If "Catalog=" is absent, IndexOf
            // returns -1 and parsing starts at index 7.
            string tmp = connectionString.Substring(connectionString.IndexOf("Catalog=") + "Catalog=".Length);
            // The value ends at the next ';', or at the end of the string.
            int end = tmp.IndexOf(";");
            return end < 0 ? tmp : tmp.Substring(0, end);
        }
    }
}
