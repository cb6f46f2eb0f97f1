using System;
using System.Data;
using System.Data.Odbc;

namespace NorleRio
{
    /// <summary>
    /// A command and its data reader on a SqlConn. The statement registers itself with the
    /// connection, which closes it when the connection closes.
    /// </summary>
    public class SqlStmt
    {
        private SqlConn conn;
        private OdbcCommand cmd = null;
        private OdbcDataReader reader = null;

        public SqlStmt(SqlConn conn)
        {
            this.conn = conn;
            conn.AddStmt(this);
        }

        /// <summary>
        /// The open data reader of the last command.
        /// </summary>
        public OdbcDataReader Reader
        {
            get { return reader; }
        }

        /// <summary>
        /// Runs the SQL and returns whether a first row is there.
        /// </summary>
        public bool DoSQL(string sql)
        {
            DoSQLnr(sql);
            return reader.Read();
        }

        public bool DoSQLFormat(string format, params object[] args)
        {
            return DoSQL(string.Format(format, args));
        }

        /// <summary>
        /// Runs the SQL and reads no row. The command joins the connection's open transaction.
        /// </summary>
        public void DoSQLnr(string sql)
        {
            CloseCommand();
            cmd = new OdbcCommand(sql, conn.dbConnection, conn.GetTransaction());
            cmd.CommandTimeout = conn.defTimeOut;
            reader = cmd.ExecuteReader();
        }

        public string fetch(string column)
        {
            return myConvert.ToString(reader[column]);
        }

        public int ifetch(string column)
        {
            return myConvert.ToInt32(reader[column]);
        }

        public long lfetch(string column)
        {
            return myConvert.ToInt64(reader[column]);
        }

        public DateTime dtfetch(string column)
        {
            return myConvert.ToDateTime(reader[column]);
        }

        /// <summary>
        /// Moves to the next row and says whether there is one.
        /// </summary>
        public bool dbSkip()
        {
            return reader.Read();
        }

        public void Close()
        {
            Close(true);
        }

        /// <summary>
        /// With removeFromConn false the connection's list of statements is left alone.
        /// </summary>
        public void Close(bool removeFromConn)
        {
            CloseCommand();
            if (removeFromConn)
                conn.RemoveStmt(this);
        }

        private void CloseCommand()
        {
            if (reader != null)
            {
                reader.Close();
                reader = null;
            }
            if (cmd != null)
            {
                cmd.Dispose();
                cmd = null;
            }
        }
    }
}
