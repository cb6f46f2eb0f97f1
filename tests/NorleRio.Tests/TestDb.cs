using System;
using System.Data.Odbc;
using NorleRio;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorleRio.Tests
{
    /// <summary>
    /// The test database that stubs/db.sh sets up; LOTREPORT_TEST_CONN or the DB_* variables
    /// point elsewhere.
    /// </summary>
    static class TestDb
    {
        public static readonly string ConnectionString = Environment.GetEnvironmentVariable("LOTREPORT_TEST_CONN") ??
            string.Format("Driver={{PostgreSQL Unicode}};Server={0};Database={1};UID={2};PWD={3}",
                Setting("DB_HOST", "localhost"), Setting("DB_NAME", "lotreport"), Setting("DB_USER", "lotreport"), Setting("DB_PASS", "Lot4Report"));

        static string Setting(string name, string def)
        {
            return Environment.GetEnvironmentVariable(name) ?? def;
        }

        public static SqlConn Connect()
        {
            SqlConn conn = new SqlConn(ConnectionString);
            Assert.True(conn.dbConnect(), conn.LastError);
            return conn;
        }

        /// <summary>
        /// Runs SQL with ? parameters inside the connection's open transaction, if any.
        /// </summary>
        public static void Exec(SqlConn conn, string sql, params object[] args)
        {
            using (OdbcCommand cmd = new OdbcCommand(sql, conn.dbConnection, conn.GetTransaction()))
            {
                foreach (object a in args)
                    cmd.Parameters.AddWithValue("p" + cmd.Parameters.Count, a);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
