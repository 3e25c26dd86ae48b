/*
 * Each call opens its own SQLite connection to TagTool.db in the current working directory, makes
 * sure table kc_inform exists, and disposes the connection before returning. openDateBase only
 * checks that the file can be opened. ExecuteSqlite runs a statement without parameters.
 * GetDataTable runs a parameterized command and copies every row into a DataTable. No connection
 * outlives a call, so the methods can be called in any order.
 */
using System.Data;
using System.IO;
using Microsoft.Data.Sqlite;

namespace DB
{
    /// <summary>
    /// SQLite数据库：程序目录下的TagTool.db，表kc_inform(id, index_img, word, url)
    /// </summary>
    public static class DataBase
    {
        /// <summary>
        /// Returns an open connection that the caller owns and must dispose. Running CREATE TABLE
        /// IF NOT EXISTS on every connect means a new or missing file never makes a later query
        /// fail for lack of the table.
        /// </summary>
        private static SqliteConnection Connect()
        {
            // SQLite is native code and sees no MONO_IOMAP mapping, so it gets a real path.
            SqliteConnection conn = new SqliteConnection("Data Source=" + Path.Combine(Directory.GetCurrentDirectory(), "TagTool.db"));
            conn.Open();
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                // id is not declared as a key, so nothing in the schema stops two rows from
                // sharing an id.
                cmd.CommandText = "CREATE TABLE IF NOT EXISTS kc_inform(id INTEGER, index_img INTEGER, word TEXT, url TEXT)";
                cmd.ExecuteNonQuery();
            }
            return conn;
        }

        /// <summary>
        /// 打开数据库，失败时抛出异常
        /// </summary>
        public static void openDateBase()
        {
            // The connection is disposed as soon as it opens. Success means the file opened and
            // the table exists; on failure the exception reaches the caller, for example when
            // TagTool.db is a directory.
            using (Connect())
            {
            }
        }

        /// <summary>
        /// 执行SQL，返回受影响的行数
        /// </summary>
        public static int ExecuteSqlite(string sql)
        {
            using (SqliteConnection conn = Connect())
            using (SqliteCommand cmd = new SqliteCommand(sql, conn))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 查询，返回结果表
        /// </summary>
        public static DataTable GetDataTable(CommandType type, string sql, params SqliteParameter[] parameters)
        {
            using (SqliteConnection conn = Connect())
            using (SqliteCommand cmd = new SqliteCommand(sql, conn))
            {
                cmd.CommandType = type;
                // With no parameters passed, the params array is empty and nothing is added.
                cmd.Parameters.AddRange(parameters);
                DataTable table = new DataTable();
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    // Load reads every row before the reader and the connection are disposed, so
                    // the returned table stays usable after the call.
                    table.Load(reader);
                }
                return table;
            }
        }
    }
}
