/*
 * Runs SQL for the data layer against the database named by the ConnectionString setting, using
 * the provider that the setting's providerName selects. Each call opens its own connection through
 * OpenCommand, runs one command, then disposes the command and the connection. StringToMD5Hash is
 * a separate hashing helper.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Security.Cryptography;
using System.Text;

namespace cpl
{
    public class Veldavio
    {
        //配置文件的 ConnectionString,由 providerName 选数据库
        private static ConnectionStringSettings Setting
        {
            get { return ConfigurationManager.ConnectionStrings["ConnectionString"]; }
        }

        /// <summary>
        /// The factory is resolved on first use and then kept; a failure in GetFactory is cached by
        /// Lazy and rethrown on every later use.
        /// </summary>
        private static readonly Lazy<DbProviderFactory> factory = new Lazy<DbProviderFactory>(() => DbProviderFactories.GetFactory(Setting.ProviderName));

        private static DbProviderFactory Factory
        {
            get { return factory.Value; }
        }

        public static string StringToMD5Hash(string inputString)
        {
            StringBuilder sb = new StringBuilder();
            using (MD5 md5 = MD5.Create())
            {
                // Each byte of the hash of the UTF-8 input becomes two lowercase hex digits,
                // giving 32 characters.
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(inputString)))
                    sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        public static DbParameter MakeParam(string name, object value)
        {
            DbParameter p = Factory.CreateParameter();
            p.ParameterName = name;
            // A null value is sent as SQL NULL.
            p.Value = value ?? DBNull.Value;
            return p;
        }

        private static DbCommand OpenCommand(string sql, DbParameter[] cmdParms)
        {
            DbConnection conn = Factory.CreateConnection();
            conn.ConnectionString = Setting.ConnectionString;
            DbCommand cmd = Factory.CreateCommand();
            cmd.Connection = conn;
            cmd.CommandText = sql;
            cmd.Parameters.AddRange(cmdParms);
            // The connection is left open; the caller owns it and disposes it through
            // cmd.Connection.
            conn.Open();
            return cmd;
        }

        public static object GetSqlObject(string sql, params DbParameter[] cmdParms)
        {
            using (DbCommand cmd = OpenCommand(sql, cmdParms))
            using (cmd.Connection)
            {
                object obj = cmd.ExecuteScalar();
                // No row and a NULL result both come back as null.
                return obj == DBNull.Value ? null : obj;
            }
        }

        public static int ExecuteSql(string sql, params DbParameter[] cmdParms)
        {
            using (DbCommand cmd = OpenCommand(sql, cmdParms))
            using (cmd.Connection)
            {
                return cmd.ExecuteNonQuery();
            }
        }

        public static DataSet GetDataSetSql(string sql, params DbParameter[] cmdParms)
        {
            using (DbCommand cmd = OpenCommand(sql, cmdParms))
            using (cmd.Connection)
            {
                DbDataAdapter da = Factory.CreateDataAdapter();
                da.SelectCommand = cmd;
                DataSet ds = new DataSet();
                da.Fill(ds);
                return ds;
            }
        }
    }
}
